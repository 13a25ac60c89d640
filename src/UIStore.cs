using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Store screen with one item per Store table row; buying asks billing for the row's market key
/// and shows a mask until billing answers.
/// </summary>
public class UIStore : UIBase
{
	private static UIStore _instance;

	public static UIStore Instance
	{
		get { return _instance; }
	}

	public UIStoreItem _itemPrefab;
	public UIGrid _uiGrid;
	public UILabel _uiGold;
	public GameObject _uiBuyMask;

	protected override void Awake()
	{
		_instance = this;

		base.Awake();
	}

	public void OnInitialize()
	{
		List<DataStore> list = DataStore.GetList();
		for (int i = 0; i < list.Count; i++)
		{
			UIStoreItem item = CreateObj(_itemPrefab.gameObject, _uiGrid.transform).GetComponent<UIStoreItem>();
			item.SetData(list[i]);
			item.onBuy = OnBuy;
		}

		_uiBuyMask.SetActive(false);
	}

	/// <summary>
	/// The mask stays until GameManager gets billing's answer and hides it.
	/// </summary>
	void OnBuy(UIStoreItem item)
	{
		_uiBuyMask.SetActive(true);
		UM_InAppPurchaseManager.Client.Purchase(item._data._Key_Market);
	}

	public void UpdateData()
	{
		_uiGold.text = CustomString.Format("{0}", SDataManager.Player.Gold);
		UIMainMenu.Instance.OnCheckUpgrade();
	}

	public void OnOpen()
	{
		UpdateData();
		Show();
	}

	public void OnClose()
	{
		Hide();
	}
}
