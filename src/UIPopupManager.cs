/*
 * Loads popup prefabs from bundles under the UI/Prefab/ root or from inspector templates, parents
 * them under one transform, and keeps them in PopupList, whose order is the stacking order. Each
 * Show moves a popup to the end of that list, and SortDepth gives the visible popups rising
 * depths, so the last visible entry is the top popup. Hide by type or key then picks what opens
 * next: the InitFirstPopup queue first, then ReservedPopup, then the HistoryPopup stack, each
 * reopened through Show by name. Player data is saved on pause and on quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class UIPopupManager : MonoBehaviour 
{
	/// <summary>
	/// A record for reopening a popup later: ID is passed to Show(string) as the key, and
	/// SaveParams as its arguments.
	/// </summary>
	public class HistoryInfo
	{
		public object[] SaveParams		= null;
		public string	ID				= string.Empty;
	}

	private const string			BUNDLEROOT = "UI/Prefab/";

	private static UIPopupManager _instance = null;
	public static UIPopupManager Instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// When set, each Show first hides every popup, so only one stays open.
	/// </summary>
	public bool				IsOnePopup				= false;
	public bool				IsImmediateLoad			= false;
	public bool				IsDisabledEscapeKey		= false;

	/// <summary>
	/// Lets CallGCCollect, which every hide path calls, run periodic asset unloading and garbage
	/// collection.
	/// </summary>
	public bool				IsGcEnable				= false;
	private int				GCCount					= 0;

	/// <summary>
	/// Parallel to MainBundlePaths by index, so this list needs at least as many entries.
	/// </summary>
	public List<Transform>	MainParents				= null;
	public List<string>		MainBundlePaths			= null;
	public Transform		Parent					= null;
	/// <summary>
	/// Called once, when ShowInitFirstPopup finds its queue empty, and then cleared.
	/// </summary>
	public Action			CallbackLastInitPopup	= null;

	public int				DEPTH_GAP				= 100;
	public int				InitDepth				= 100;
	public byte				GCEXECUTECOUNT			= 5;

	/// <summary>
	/// Templates that LoadListAll instantiates into PopupList before emptying this list;
	/// Load(string) also looks templates up here by ID.
	/// </summary>
	public List<UIBase>				LoadList		= new List<UIBase>();
	/// <summary>
	/// Bundle paths that LoadBundleAll instantiates; those instances are not added to PopupList.
	/// </summary>
	public List<string>				BundlePathList	= new List<string>();
	public List<UIBase>				PopupList		= new List<UIBase>();

	/// <summary>
	/// History is last in, first out. The reserved and init-first queues are first in, first out,
	/// and the init-first queue is served before the others.
	/// </summary>
	public Stack<HistoryInfo>		HistoryPopup		= new Stack<HistoryInfo>();
	public Queue<HistoryInfo>		ReservedPopup		= new Queue<HistoryInfo>();
	public Queue<HistoryInfo>		InitFirstPopup		= new Queue<HistoryInfo>();
	
	private Dictionary<string, UIAtlas>	_atlas = new Dictionary<string, UIAtlas>();
	
	private void Awake()
	{
		if (Parent == null)
		{
			Parent = transform;
		}

		_instance = this;
		
		OnInitialize();
	}

	private void OnDestroy()
	{
		if (LoadList.Count > 0)
		{
			for (int i = 0; i < LoadList.Count; i++)
			{
				if (LoadList[i] != null)
				{
					Destroy(LoadList[i].gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Escape hides the top visible popup, or quits when none is visible, unless
	/// IsDisabledEscapeKey is set.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape) && !IsDisabledEscapeKey)
		{
			if (IsShowPopup())
				HideTopPopup();
			else
				OnSystemQuit();
		}
	}

	private void OnSystemQuit()
	{
		Application.Quit();
	}

	private void OnApplicationQuit()
	{
		SDataManager.Instance.Save();
	}

	private void OnApplicationPause(bool isPause)
	{
		// 게임 중단, 재시작 체크.
		if (isPause)
		{
			SDataManager.Instance.Save();
		}
	}

	/// <summary>
	/// With GCEXECUTECOUNT at 5, the first four calls only count; the fifth unloads unused assets,
	/// forces a collection and resets the count.
	/// </summary>
	private void CallGCCollect()
	{
		if (!IsGcEnable)
		{
			return;
		}

		GCCount++;
		
		if (GCCount < GCEXECUTECOUNT)
		{
			return;
		}
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		GCCount = 0;
	}
	
	#region from menu

	/// <summary>
	/// Instantiates any LoadList templates first. It then loads each non-empty main bundle path and
	/// moves the result under the parent at the same index; these main instances are not added to
	/// PopupList.
	/// </summary>
	public void OnInitialize()
	{
		LoadListAll();

		if (MainBundlePaths != null && MainBundlePaths.Count > 0)
		{
			for (int i = 0; i < MainBundlePaths.Count; i++)
			{
				if (string.IsNullOrEmpty(MainBundlePaths[i]))
				{
					continue;
				}

				UIBase popup = LoadBundle(BUNDLEROOT + MainBundlePaths[i]);
				if (popup != null)
				{
					// Assigning Transform.parent keeps the world position, so the local position
					// is saved and restored to keep the prefab's offset under the new parent.
					Vector3 temp = popup.transform.localPosition;
					popup.transform.parent = MainParents[i];
					popup.transform.localPosition = temp;
				}
			}
		}
	}

	#endregion

	public void LoadBundleAll()
	{
		for (int i = 0; i < BundlePathList.Count; i++)
		{
			LoadBundle(BUNDLEROOT + BundlePathList[i]);
		}
	}
	
	/// <summary>
	/// Returns null when the bundle holds no UIBase prefab. Otherwise the instance is reparented
	/// with its local position kept and scale reset to one, and it gets Hide as its hide callback.
	/// </summary>
	public UIBase LoadBundle(string path, bool isVisible = false)
	{
		UIBase obj = BundleLoader.Load<UIBase>(path, "prefab");
		if (obj != null)
		{
			UIBase newPopup = Instantiate(obj);
			Vector3 temp = newPopup.transform.localPosition;
			newPopup.transform.parent = Parent;
			newPopup.transform.localPosition = temp;
			newPopup.transform.localScale = Vector3.one;
			Global.SetLayer(newPopup.transform, newPopup.gameObject.layer);
			newPopup.callbackHide = this.Hide;
			return newPopup;
		}

		return null;
	}
	
	/// <summary>
	/// Show calls this when a popup is not yet in PopupList. Marking it IsDestroyWhenClosed makes
	/// the hide paths drop it from the list again. An empty key returns null without logging.
	/// </summary>
	public UIBase LoadImmediateBundle(string key, bool isVisible = false)
	{
		UIBase popup = null;
		if (!string.IsNullOrEmpty(key))
		{
			popup = LoadBundle(BUNDLEROOT + key, isVisible);
			if (popup != null)
			{
				popup.IsDestroyWhenClosed = true;
				popup.callbackHide = this.Hide;
			}
			else
			{
				Debug.Log("LoadImmediate Popup Bundle : " + key);
			}
		}
		
		return popup;
	}

	/// <summary>
	/// Returns null for a null template or for an instance not marked IsPopup. Otherwise it sets up
	/// the instance as LoadBundle does.
	/// </summary>
	public UIBase Load(UIBase obj)
	{
		if (obj == null)
		{
			return null;
		}

		UIBase newPopup = GameObject.Instantiate(obj);
		
		if (newPopup == null || newPopup.IsPopup == false)
		{
			return null;
		}
		
		newPopup.callbackHide = this.Hide;
		Vector3 temp = newPopup.transform.localPosition;
		newPopup.transform.parent = Parent;
		newPopup.transform.localPosition = temp;
		newPopup.transform.localScale = Vector3.one;
		Global.SetLayer(newPopup.transform, newPopup.gameObject.layer);
		
		return newPopup;
	}
	
	/// <summary>
	/// Searches the templates in LoadList by ID, so it finds nothing once LoadListAll has emptied
	/// that list.
	/// </summary>
	public UIBase Load(string key)
	{
		if (LoadList.Count <= 0)
		{
			return null;
		}

		UIBase retPopup = null;
		
		UIBase popup = LoadList.Find(data => data.ID == key);
		if (popup != null)
		{
			retPopup		= Load(popup);
			retPopup.callbackHide = this.Hide;
			retPopup.transform.parent = Parent;
		}
		
		return retPopup;
	}
	
	public void LoadListAll()
	{
		if (LoadList.Count > 0)
		{
			for (int i = 0; i < LoadList.Count; i++)
			{
				if (LoadList[i] == null || LoadList[i].IsPopup == false)
				{
					continue;
				}

				UIBase newPopup = Load(LoadList[i]);
				PopupList.Add(newPopup);
			}

			LoadList.Clear();
		}
	}

	public bool IsExistLoadList(string key)
	{
		int index = LoadList.FindIndex(data => data.ID == key);
		return index >= 0;
	}

	public bool IsLoaded(string key)
	{
		int index = PopupList.FindIndex(data => data.ID == key);
		return index >= 0;
	}
	
	public bool IsVisible(string key)
	{
		UIBase find = PopupList.Find( data => data.ID == key);
		return find != null && find.IsVisible;
	}

	/// <summary>
	/// Matches the exact runtime type, so a subclass of T does not count.
	/// </summary>
	public bool IsVisible<T>()
	{
		UIBase find = PopupList.Find(data => data.GetType() == typeof(T));
		return find != null && find.IsVisible;
	}
	
	/// <summary>
	/// Rejects a null popup, an empty ID or an ID already in the list, logging an error. Depths are
	/// re-sorted only when the popup is shown.
	/// </summary>
	public void Add(UIBase popup, bool isShow = true)
	{
		if (popup == null || string.IsNullOrEmpty(popup.ID))
		{
			Debug.LogError("Popup is Null or ID is Empty!!");
			return;
		}

		if(PopupList.FindIndex(data => data.ID == popup.ID) >= 0)
		{
			Debug.LogError("Popup ID is Duplication : " + popup.ID);
			return;
		}
		
		PopupList.Add(popup);
		
		popup.gameObject.SetActive(isShow);
		
		if (isShow)
		{
			SortDepth();
		}
	}

	public void Remove(string key)
	{
		UIBase find = PopupList.Find( data => data.ID == key);
		if (find != null)
		{
			PopupList.Remove(find);
		}
	}

	/// <summary>
	/// Finds the popup by exact runtime type; if none is found, it loads a bundle named by T's full
	/// type name. Removing and re-adding the popup moves it to the end of PopupList, so it becomes
	/// the top popup and gets the highest depth.
	/// </summary>
	public T Show<T>(params object[] param) where T : UIBase 
	{
		if (IsOnePopup)
		{
			HideAll();
		}
		
		T retPopup = PopupList.Find(data => data.GetType() == typeof(T)) as T;

		if (retPopup == null)
		{
			retPopup = LoadImmediateBundle(typeof(T).ToString()) as T;
		}

		if (retPopup != null)
		{
			// An open popup is deactivated first, so its Show always starts from an inactive
			// object.
			if (retPopup.gameObject.activeSelf)
			{
				retPopup.gameObject.SetActive(false);
			}
			
			PopupList.Remove(retPopup);
			PopupList.Add(retPopup);
			retPopup.Show(param);
			SortDepth();
		}
		else
		{
			Debug.Log("No load popup : " + typeof(T).ToString() + ", " + IsImmediateLoad);
		}

		return retPopup;
	}

	/// <summary>
	/// key(type name string) 값으로 팝업을 열기 때문에 앞뒤로 적어도 공백이 포함되면 안됩니다.
	/// Show<T>(params object[] param)을 사용하시기를 권장합니다.
	/// </summary>
	public void Show(string key, params object[] param)
	{
		if (IsOnePopup)
		{
			HideAll();
		}
		
		UIBase retPopup = PopupList.Find(inData => inData.GetType().ToString() == key);
		if (retPopup == null)
		{
			retPopup = LoadImmediateBundle(key);
		}
		
		if (retPopup != null)
		{
			if (retPopup.gameObject.activeSelf)
			{
				retPopup.gameObject.SetActive(false);
			}
			
			PopupList.Remove(retPopup);
			PopupList.Add(retPopup);
			retPopup.Show(param);
			SortDepth();
		}
		else
		{
			Debug.Log("No load popup : " + key + ", " + IsImmediateLoad);
		}
	}
	
	/// <summary>
	/// The popup must not be null. It is added at the end even if it was not in the list, and its
	/// Show gets no parameters.
	/// </summary>
	public void Show(UIBase popup)
	{
		if (IsOnePopup)
		{
			HideAll();
		}
		
		if (popup.gameObject.activeSelf)
		{
			popup.gameObject.SetActive(false);
		}
		
		PopupList.Remove(popup);
		PopupList.Add(popup);
		popup.Show();
		SortDepth();
	}

	/// <summary>
	/// After hiding, at most one follow-up popup opens: the next init-first entry, else the next
	/// reserved entry, else the latest history entry. A popup marked IsDestroyWhenClosed is also
	/// dropped from PopupList.
	/// </summary>
	public void Hide<T>() where T : UIBase 
	{
		if (PopupList.Count <= 0)
		{
			return;
		}
		
		T retPopup = PopupList.Find(data => data.GetType() == typeof(T)) as T;
		if (retPopup != null)
		{
			retPopup.Hide();
			if (retPopup.IsDestroyWhenClosed)
			{
				PopupList.RemoveAll(data => data.GetType() == typeof(T));
			}
			
			if (!ShowInitFirstPopup())
			{
				if (!ShowReservePopup())
				{
					ShowHistoryPopup();
				}
			}

			CallGCCollect();
		}	
	}
	
	/// <summary>
	/// Works the same way as Hide&lt;T&gt;, but looks the popup up by ID.
	/// </summary>
	public void Hide(string key)
	{
		if (PopupList.Count <= 0)
		{
			return;
		}
		
		UIBase popup = PopupList.Find(data => data.ID == key);
		if (popup != null)
		{
			popup.Hide();
			if (popup.IsDestroyWhenClosed)
			{
				PopupList.RemoveAll(data => data.ID == key);
			}

			if (!ShowInitFirstPopup())
			{
				if (!ShowReservePopup())
				{
					ShowHistoryPopup();
				}
			}
			
			CallGCCollect();
		}	
	}
	
	/// <summary>
	/// The escape key uses this. Unlike the other hide methods, it opens no queued or history popup
	/// afterward.
	/// </summary>
	public void HideTopPopup()
	{
		UIBase popup = GetTopPopup();
		if (popup != null)
		{
			popup.Hide();

			if (popup.IsDestroyWhenClosed)
			{
				PopupList.RemoveAll(data => data.ID == popup.ID);
			}
			
			CallGCCollect();
		}
	}
	
	public void HideAll()
	{
		if (PopupList.Count <= 0)
		{
			return;
		}

		for (int i = 0; i < PopupList.Count; i++)
		{
			// Only popups marked IsDestroyWhenClosed leave the list, as in Hide; the others are kept
			// for later Show calls.
			PopupList[i].Hide();
		}
		
		PopupList.RemoveAll(data => data.IsDestroyWhenClosed);

		CallGCCollect();
	}

	/// <summary>
	/// Compares IDs with T's full type name, unlike Show&lt;T&gt;, which compares runtime types.
	/// </summary>
	public T GetPopup<T>() where T : UIBase 
	{
		string key = typeof(T).ToString();

		UIBase popup = PopupList.Find(data => data.ID == key);
		if (popup != null)
		{
			return popup as T;
		}

		return null;
	}
	
	public UIBase GetPopup(string key)
	{
		return PopupList.Find(data => data.ID == key);
	}

	/// <summary>
	/// The last visible entry is the most recently shown one, because Show moves popups to the end
	/// of the list.
	/// </summary>
	public UIBase GetTopPopup() 
	{
		if (PopupList.Count <= 0)
		{
			return null;
		}
		
		UIBase popup = PopupList.FindLast(data => data != null && data.IsVisible);
		if (popup != null)
		{
			return popup;
		}
		
		return null;
	}
	
	public bool IsShowPopup()
	{
		if (PopupList.Count <= 0)
		{
			return false;
		}

		UIBase popup = GetTopPopup();
		return popup != null;
	}

	public void Clear()
	{
		PopupList.Clear();
	}

	/// <summary>
	/// Returns the top popup's world position, or the origin when no popup is visible.
	/// </summary>
	private Vector3 TopDepth()
	{
		Vector3 position = Vector3.zero;

		UIBase popup = GetTopPopup();
		if (popup != null)
		{
			position = popup.transform.position;
		}
		
		return position;
	}

	/// <summary>
	/// Hidden popups are skipped without taking a slot. With InitDepth and DEPTH_GAP both 100 and
	/// the list A visible, B hidden, C visible, A gets 100 and C gets 200.
	/// </summary>
	public void SortDepth()
	{
		if (PopupList.Count <= 0)
		{
			return;
		}

		int depth = 0;
		for (int i = 0; i < PopupList.Count; i++)
		{
			if (PopupList[i].IsVisible == false)
			{
				continue;
			}

			PopupList[i].SetDepth(InitDepth + (depth * DEPTH_GAP));
			
			depth++;
		}
	}
	
	/// <summary>
	/// Empties the history and, when a popup is given, makes it the only entry.
	/// </summary>
	public void StartHistroyPopup(UIBase popup = null)
	{
		ClearHistoryPopup();
		if (popup != null)
		{
			AddHistoryPopup(popup);
		}
	}

	public void StartHistoryPopup<T>()
	{
		ClearHistoryPopup();
		AddHistoryPopup<T>();
	}
	
	public void ShowHistoryPopup()
	{
		if (HistoryPopup.Count > 0)
		{
			HistoryInfo pop = HistoryPopup.Pop();
			Show(pop.ID, pop.SaveParams);
		}
	}

	/// <summary>
	/// Saves the popup's ID and current SaveParams so ShowHistoryPopup can reopen it with the same
	/// arguments.
	/// </summary>
	public void AddHistoryPopup(UIBase popup)
	{
		if (popup == null)
		{
			Debug.LogWarning("popup is null in AddHistoryPopup of UIPopupManager");
			return;
		}

		HistoryInfo hist = new HistoryInfo();
		hist.ID = popup.ID;
		hist.SaveParams = popup.SaveParams;
		
		HistoryPopup.Push(hist);
	}

	public void AddHistoryPopup<T>()
	{
		HistoryInfo hist = new HistoryInfo();
		hist.ID = typeof(T).ToString();
		hist.SaveParams = null;
		
		HistoryPopup.Push(hist);
	}
	
	public bool IsExistHistoryPopup(string id)
	{
		if (HistoryPopup.Count <= 0)
		{
			return false;
		}
		
		// Scans a copy of the stack from the top down, leaving the history unchanged.
		HistoryInfo[] list = HistoryPopup.ToArray();
		for (int i = 0; i < list.Length; i++)
		{
			if (list[i].ID == id)
			{
				return true;
			}
		}

		return false;
	}
	
	public bool IsExistHistoryPopup<T>()
	{
		if (HistoryPopup.Count <= 0)
		{
			return false;
		}
		
		HistoryInfo[] list = HistoryPopup.ToArray();
		for (int i = 0; i < list.Length; i++)
		{
			if (list[i].ID == typeof(T).ToString())
			{
				return true;
			}
		}
		
		return false;
	}

	public bool IsExistNextPopup()
	{
		return (HistoryPopup.Count > 0);
	}

	public void ClearHistoryPopup()
	{
		HistoryPopup.Clear();
	}

	/// <summary>
	/// Returning true tells the hide paths to skip the history stack.
	/// </summary>
	public bool ShowReservePopup()
	{
		if (ReservedPopup.Count > 0)
		{
			HistoryInfo pop = ReservedPopup.Dequeue();
			Show(pop.ID, pop.SaveParams);

			return true;
		}

		return false;
	}
	
	public void AddReservePopup(UIBase popup)
	{
		HistoryInfo hist = new HistoryInfo();
		hist.ID = popup.ID;
		hist.SaveParams = popup.SaveParams;

		ReservedPopup.Enqueue(hist);
	}
	
	public void AddReservePopup<T>(params object[] param)
	{
		HistoryInfo hist = new HistoryInfo();
		hist.ID = typeof(T).ToString();
		hist.SaveParams = param;

		ReservedPopup.Enqueue(hist);
	}

	public void AddInitFirstPopup<T>(params object[] param)
	{
		HistoryInfo hist = new HistoryInfo();
		hist.ID = typeof(T).ToString();
		hist.SaveParams = param;
		
		InitFirstPopup.Enqueue(hist);
	}

	public bool IsExistInitFirstPopup()
	{
		return (InitFirstPopup.Count > 0);
	}

	/// <summary>
	/// When the queue is empty, it fires CallbackLastInitPopup once and returns false, so the hide
	/// paths fall through to the reserved queue. Otherwise it opens the next entry and returns
	/// true.
	/// </summary>
	public bool ShowInitFirstPopup()
	{
		if (InitFirstPopup.Count <= 0)
		{
			if (CallbackLastInitPopup != null)
			{
				CallbackLastInitPopup();
				CallbackLastInitPopup = null;
			}

			return false;
		}

		HistoryInfo pop = InitFirstPopup.Dequeue();
		Show(pop.ID, pop.SaveParams);
		return true;
	}

	public void ClearInitFirstPopup()
	{
		InitFirstPopup.Clear();
	}

	/// <summary>
	/// Loads the atlas on the first request for each key and caches it; every key reaches the
	/// default branch and loads the common atlas.
	/// </summary>
	public UIAtlas GetAtlas(string key)
	{
		UIAtlas atlas = null; 
		if (!_atlas.TryGetValue(key, out atlas))
		{
			switch (key)
			{
			default:	atlas = BundleLoader.Load<UIAtlas>("UI/Atlas/Common", "prefab");	break;
			}

			_atlas.Add(key, atlas);
		}

		return atlas;
	}
}
