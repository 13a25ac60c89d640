using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

/// <summary>
/// Singleton that fetches and decrypts the master data tables and keeps them as lists and as
/// dictionaries keyed by ID.
/// </summary>
public class MasterDataManager
{
	public MonoBehaviour _parent = null;


	private static MasterDataManager _instance = null;

	public List<DataAchieve> _listAchieve = new List<DataAchieve>();
	public Dictionary<int, DataAchieve> _dicAchieve = new Dictionary<int, DataAchieve>();

	public List<DataCharacter> _listCharacter = new List<DataCharacter>();
	public Dictionary<int, DataCharacter> _dicCharacter = new Dictionary<int, DataCharacter>();

	public List<DataStore> _listStore = new List<DataStore>();
	public Dictionary<int, DataStore> _dicStore = new Dictionary<int, DataStore>();


	/// <summary>
	/// if this flag is true, the master data has already been loaded
	/// </summary>
	private bool _isLoadData = false;

	/// <summary>
	/// callback after load complete
	/// </summary>
	public Action _callbackComplete = null;

	/// <summary>
	/// saved data
	/// key is db name. it is defind in sheetList.lhj
	/// value is master data defined by .lhj file
	/// </summary>
	private Dictionary<string, MasterDataDB> _loadedList = new Dictionary<string, MasterDataDB>();

	/// <summary>
	/// 마스터 데이터 파일이 있는 위치를 지정한다.
	/// 우선은 StreamingAssets 폴더의 MasterData위치에 파일이 있다.
	/// </summary>
	private string loadPath = Application.streamingAssetsPath + "/MasterData/";


	public void LoadAchieve()
	{
		Instance._listAchieve.Clear();
		Instance._dicAchieve.Clear();
		// GetLoadDB returns null for a missing table, which leaves its list empty.
		MasterDataDB db = GetLoadDB("Achieve");
		if (db == null) return;

		for (int j = 0; j < db.count; j++)
		{
			DataAchieve p = new DataAchieve();
			p.ID = db.GetIntData("ID", j);
			p.Load(db, j);
			_listAchieve.Add(p);
			// Add throws on a repeated ID, so IDs must be unique within a table.
			Instance._dicAchieve.Add(p.ID, p);
		}
	}

	public void LoadCharacter()
	{
		Instance._listCharacter.Clear();
		Instance._dicCharacter.Clear();
		MasterDataDB db = GetLoadDB("Character");
		if (db == null) return;

		for (int j = 0; j < db.count; j++)
		{
			DataCharacter p = new DataCharacter();
			p.ID = db.GetIntData("ID", j);
			p.Load(db, j);
			_listCharacter.Add(p);
			Instance._dicCharacter.Add(p.ID, p);
		}
	}

	public void LoadStore()
	{
		Instance._listStore.Clear();
		Instance._dicStore.Clear();
		MasterDataDB db = GetLoadDB("Store");
		if (db == null) return;

		for (int j = 0; j < db.count; j++)
		{
			DataStore p = new DataStore();
			p.ID = db.GetIntData("ID", j);
			p.Load(db, j);
			_listStore.Add(p);
			Instance._dicStore.Add(p.ID, p);
		}
	}

	/// <summary>
	/// if this method called, game data was loaded finished
	/// so, you can use # game masterdata on game play
	/// </summary>
	private void LoadMasterData()
	{
		LoadCharacter();
		LoadStore();
		LoadAchieve();
	}


	/// <summary>
	/// singleton instance
	/// </summary>
	public static MasterDataManager Instance
	{
		get
		{
			if (_instance == null) _instance = new MasterDataManager();
			return _instance;
		}
	}

	/// <summary>
	/// make loaded data to usable game data
	/// </summary>
	private void LoadDBData()
	{
		LoadMasterData();
	}


	public bool IsLoaded
	{
		get { return _isLoadData; }
		set
		{
			_isLoadData = value;
		}
	}

	public void Load(Action callback = null)
	{
		DLog.Log("Master Data Load Start");
		_callbackComplete = callback;

		// _parent must be set before Load, because it hosts the coroutine.
		_parent.StartCoroutine(LoadDB());
	}

	public void Clear()
	{
		_isLoadData = false;
		_loadedList.Clear();
	}

	private IEnumerator LoadDB()
	{
		if (_isLoadData == true)
		{
			// Already loaded: nothing is fetched, but the callback below still runs.
			yield return null;
		}
		else
		{
			string[] _loadDataNames = null;

			using (WWW www = new WWW(loadPath + "sheetList.lhj"))
			{
				yield return www;

				char[] charData = null;

				string readData = string.Empty;
				{
					if (string.IsNullOrEmpty(www.error) == true)
					{
						// The sheet list is decoded as UTF-16 little-endian, not UTF-8.
						charData = System.Text.Encoding.Unicode.GetChars(www.bytes);
						readData = new string(charData, 0, charData.Length);
						// Names are split on line ends, and empty lines are skipped.
						_loadDataNames = readData.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
					}

					if (_loadDataNames != null)
					{
						for (int i = 0; i < _loadDataNames.Length; i++)
						{
							string dataPath = loadPath + _loadDataNames[i] + ".lhj";

							using (WWW wwwData = new WWW(dataPath))
							{
								yield return wwwData;

								if (string.IsNullOrEmpty(wwwData.error) == true)
								{
									// Each table file is decrypted with the toolkit's default key
									// before it is split into rows.
									var e = CodeStage.AntiCheat.ObscuredTypes.ObscuredString.EncryptDecrypt(wwwData.text);
									readData = e.ToString();

									string[] dataList = readData.Split(new char[] { '\n' });
									MasterDataDB loadedDB = new MasterDataDB(dataList);
									// Add throws on a repeated name, so names in sheetList must be
									// unique; Clear empties this before a reload.
									_loadedList.Add(_loadDataNames[i], loadedDB);
								}
								else
								{
									DLog.LogError("Master Data Load Error -> {0}", wwwData.error);
								}
							}
						}
					}
					else
					{
						DLog.LogError("Master Data Intialize Failed -> {0} [{1}]", www.error, loadPath);
					}
				}
			}
			DLog.Log("Loaded Master Data -> {0}", _loadedList.Count);
			LoadDBData();
		}


		_parent.StopCoroutine(LoadDB());
		// This is set even when the list or some tables failed to load, so later Load calls skip
		// fetching until Clear is called.
		_isLoadData = true;
		if (_callbackComplete != null)
		{
			_callbackComplete();
		}

		DLog.Log("Master Data Load end");
	}

	public MasterDataDB GetLoadDB(string key)
	{
		if (_loadedList.ContainsKey(key) == true)
		{
			return _loadedList[key];
		}
		else
		{
			DLog.LogWarning("No exist master data db ---> " + key);
		}

		return null;
	}
}
