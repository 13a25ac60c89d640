/*
 * Keeps a local cache of asset bundles in step with a server. Awake reads each cached list file
 * named in m_checkList into _localVersion, then a coroutine fetches the same lists from
 * Application.webSecurityHostUrl into _updateVersion. CompareVersion picks, per list, the bundles
 * whose server version is higher or that are unknown locally. DownloadBundle writes those bundles
 * into the cache, and DownloadBundleList then stores the server lists, skipping any list that had
 * a failed bundle. m_callbackComplete fires at the end of the chain, whichever path it takes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.IO;
using System.Text;

public class BundleDownloader : MonoBehaviour {

	/// <summary>
	/// Arguments are the list name, its 1-based position among the lists needing downloads, the
	/// number of such lists, the 1-based bundle index within the list, and that list's bundle
	/// count.
	/// </summary>
	public delegate void Update(string updateName, int listCurrent, int listCompleteCount, int current, int completeCount);
	public Update m_callbackUpdate;

	public delegate void Complete();
	public Complete m_callbackComplete;

	/// <summary>
	/// Same folder that BundleLoader reads bundles from: temporaryCachePath plus "/Bundle/".
	/// </summary>
	private String m_cachePath;
	/// <summary>
	/// Each name is used both as the cached file name and as the path appended to the server host.
	/// </summary>
	public List<String> m_checkList = new List<String>();

	/// <summary>
	/// Both tables map list name to (bundle name to version).
	/// </summary>
	private Dictionary<string, Dictionary<string, int>> _localVersion = new Dictionary<string, Dictionary<string, int>>();
	private Dictionary<string, Dictionary<string, int>> _updateVersion = new Dictionary<string, Dictionary<string, int>>();

	private Dictionary<string, List<string>> _downloadList = new Dictionary<string, List<string>>();
	private List<string> _failedList = new List<string>();

	public static BundleDownloader Instance { get { return _instance; }}
	private static BundleDownloader _instance = null;

	void Awake () {
		_instance = this;
		m_cachePath = Application.temporaryCachePath.ToString() + "/Bundle/";

		// LoadLocalVersion is synchronous, so _localVersion is complete before the first server
		// request is made.
		LoadLocalVersion();
		StartCoroutine(DownloadUpdateList());
	}

	private void LoadLocalVersion() {
		for (int idx = 0; idx < m_checkList.Count; idx++)
		{
			string targetPath = string.Format("{0}/{1}", m_cachePath, m_checkList[idx]);

			if(!File.Exists(targetPath)) {
				continue;
			}

			string data = File.ReadAllText(targetPath, Encoding.UTF8);
			// Each line is "version<TAB>bundle name"; for example, "3<TAB>x" gives bundles["x"] =
			// 3. Lines with fewer than two columns, such as a trailing empty one, are skipped. A
			// non-numeric version makes int.Parse throw.
			string[] lines = data.Split ('\r');

			Dictionary<string, int> bundles = new Dictionary<string, int>();
			for (int idy = 0; idy < lines.Length; idy++)
			{
				string[] col = lines[idy].Split ('\t');

				if(col.Length < 2) {
					continue;
				}

				// A repeated bundle name keeps its first version and is only logged.
				if(!bundles.ContainsKey(col[1]))
					bundles.Add(col[1], int.Parse(col[0]));
				else
					Debug.Log("Duplication1 --> " + m_checkList[idx] + ">" + col[1]);
			}

			_localVersion.Add(m_checkList[idx], bundles);
		}
	}

	private IEnumerator DownloadUpdateList() {
		for (int idx = 0; idx < m_checkList.Count; idx++)
		{
            string urlPath = Application.webSecurityHostUrl + m_checkList[idx];
           
            WWW www = new WWW(urlPath);
			yield return www;

			// A failed list is only logged and gets no _updateVersion entry, so none of its
			// bundles are compared, though DownloadBundleList still requests the list again.
			if(www.isDone == true && string.IsNullOrEmpty(www.error)) {
				string[] lines = www.text.Split ('\r');
				
				Dictionary<string, int> bundles = new Dictionary<string, int>();
				for (int idy = 0; idy < lines.Length; idy++)
				{
					string[] col = lines[idy].Split ('\t');
					
					if(col.Length < 2) {
						continue;
					}
					
					if(!bundles.ContainsKey(col[1]))
						bundles.Add(col[1], int.Parse(col[0]));
					else
						Debug.Log("Duplication2 --> " + m_checkList[idx] + ">" + col[1]);
				}
				
				_updateVersion.Add(m_checkList[idx], bundles);
			} else {
				Debug.Log("Error("+ www.isDone +") : "+www.error);
			}
			www.Dispose();
		}

		StopCoroutine(DownloadUpdateList());
		CompareVersion();
	}

	private void CompareVersion() {
		// When no server list arrived, because every request failed or m_checkList is empty,
		// completion is reported at once.
		if(_updateVersion.Count <= 0) {
			if(m_callbackComplete != null) {
				m_callbackComplete();
			}
			Debug.Log("DownloadComplete2");
			return ;
		}

		foreach (KeyValuePair<string, Dictionary<string, int>> pair in _updateVersion)
		{
			List<string> downladList = new List<string>();
			Dictionary<string, int> localVersions = null;
			// Example: local {a:2, b:1} and server {a:3, b:1, c:1} give downloads a (3 > 2) and c
			// (not local); b is equal and stays.
			if(_localVersion.TryGetValue(pair.Key, out localVersions)) {
				foreach (KeyValuePair<string, int> updatePair in pair.Value)
				{
					int localValue = -1;
					if(localVersions.TryGetValue(updatePair.Key, out localValue)) {
						// The comparison is strictly greater, so a lower server version never
						// triggers a download.
						if(updatePair.Value > localValue) {
							downladList.Add(updatePair.Key);
						}
					} else {
						downladList.Add(updatePair.Key);
					}
				}
			} else {
				//local 버전에 존재하지 않을 때 모두 다운로드
				foreach (KeyValuePair<string, int> updatePair in pair.Value)
				{
					downladList.Add(updatePair.Key);
				}
			}
			
			// Only lists with something to fetch enter _downloadList, so its Count is the total
			// reported as listCompleteCount.
			if(downladList.Count > 0) {
				_downloadList.Add(pair.Key, downladList);
			}

		}

		if(_downloadList.Count > 0) {
			string cachePath = m_cachePath;
			if (!Directory.Exists(cachePath))
			{
				Directory.CreateDirectory(cachePath);
			}
			StartCoroutine(DownloadBundle(cachePath));

		} else {
			if(m_callbackComplete != null) {
				m_callbackComplete();
			}
			Debug.Log("DownloadComplete3");
		}
	}

	private IEnumerator DownloadBundle(string cachePath) {
		// Bundles are fetched one at a time in list order; listIndex counts lists from 1 for
		// progress.
		int listIndex = 1;
		foreach (KeyValuePair<string, List<string>> pair in _downloadList)
		{
			for (int idx = 0; idx < pair.Value.Count; idx++)
			{
                string urlPath = Application.webSecurityHostUrl + pair.Value[idx];
                WWW www = new WWW(urlPath);
				{
					int current = (idx+1);

					// Progress is reported before waiting, so current means "now fetching", not
					// "finished".
					if(m_callbackUpdate != null) {
						m_callbackUpdate(pair.Key, listIndex, _downloadList.Count, current, pair.Value.Count);
					}
				
					Debug.Log(pair.Key + " -> (" + current + "/" + pair.Value.Count + ")" + pair.Value[idx]);
					yield return www;
				}

				if(www.isDone == true && string.IsNullOrEmpty(www.error)) {
					
					string localPath = string.Format("{0}/{1}", cachePath, pair.Value[idx]);

					if(File.Exists(localPath)) {
						File.Delete(localPath);
					}
					
					File.WriteAllBytes(localPath, www.bytes);
				} else {
					Debug.LogWarning("FailedBundleData : " + www.isDone + " > " + www.error);
					// The list name is added once per failing bundle; only membership is checked
					// later.
					_failedList.Add(pair.Key);
				}
				www.Dispose();
			}

			listIndex += 1;
		}

		StopCoroutine(DownloadBundle(cachePath));
		StartCoroutine(DownloadBundleList(cachePath));

	}

	public void CallbackDecompressed(IAsyncResult result) {

	}
	/// <summary>
	/// Lists are stored only after their bundles, so a saved list never claims a version whose
	/// bundle failed to write.
	/// </summary>
	private IEnumerator DownloadBundleList(string cachePath) {
		for (int idx = 0; idx < m_checkList.Count; idx++)
		{
			// A list whose bundles did not all download keeps its old versions, so they are fetched again.
			if(_failedList.Contains(m_checkList[idx])) {
				continue;
			}
            string urlPath = Application.webSecurityHostUrl + m_checkList[idx];
        
            WWW www = new WWW(urlPath);
			yield return www;
			
			if(www.isDone == true && string.IsNullOrEmpty(www.error)) {

				string localPath = string.Format("{0}/{1}", cachePath, m_checkList[idx]);
				
				if(File.Exists(localPath)) {
					File.Delete(localPath);
				}
				
				// The stored list becomes the _localVersion source on the next Awake.
				File.WriteAllBytes(localPath, www.bytes);
			} else {
				// When saving fails, the old local list stays, so its bundles are compared again
				// on the next launch.
				Debug.LogWarning("FailedBundleList : " + www.isDone + " > " + www.error);
			}
			www.Dispose();
		}

		StopCoroutine(DownloadBundleList(cachePath));
		
		if(m_callbackComplete != null) {
			m_callbackComplete();
		}
		Debug.Log("DownloadComplete1");
	}

}
