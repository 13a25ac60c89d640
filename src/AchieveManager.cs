using System.Collections.Generic;

/// <summary>
/// Singleton that reports to the game service the achievements whose condition a status level
/// has reached.
/// </summary>
public class AchieveManager
{
	private static AchieveManager _instance = null;

	public static AchieveManager Instance
	{
		get
		{
			if (_instance == null) _instance = new AchieveManager();
			return _instance;
		}
	}

	/// <summary>
	/// Called on platform connection, so levels reached while offline are reported once the save
	/// is loaded.
	/// </summary>
	public void OnInitialize()
	{
		// A connection made before the save has loaded reports once it has.
		if (SDataManager.IsGameStart == false)
		{
			SDataManager.onInitialze += OnInitialize;
			return;
		}

		SDataManager.onInitialze -= OnInitialize;

		CheckAchieve(StatusType.Attack, SDataManager.Player._lvAttack);
		CheckAchieve(StatusType.Critical, SDataManager.Player._lvCritical);
		CheckAchieve(StatusType.Defense, SDataManager.Player._lvDefense);
		CheckAchieve(StatusType.health, SDataManager.Player._lvHealth);
	}

	public void CheckAchieve(StatusType status, int level)
	{
		if (!UM_GameServiceManager.Instance.IsConnected)
			return;

		List<DataAchieve> list = DataAchieve.GetListByStatus(status);
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i]._Condition <= level)
				UM_GameServiceManager.Instance.UnlockAchievement(list[i]._StoreKey);
		}
	}
}
