using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using UnityEngine.SceneManagement;

public class BundleLoader : MonoBehaviour
{
    #region Singleton

    private static BundleLoader _instance;
    public static BundleLoader Instance
    {
        get
        {
            if (!_instance)
            {
                GameObject _go = GameObject.Find("BundleLoader");
                if (!_go)
                    _go = new GameObject("BundleLoader");

                _instance = _go.GetComponent<BundleLoader>();
                if (!_instance)
                    _instance = _go.AddComponent<BundleLoader>();
            }

            return _instance;
        }
    }

    #endregion

    #region AssetExt

    public const string BUNDLEEXTENTION = ".unity3d";
    public const string MANIFESTEXTENTION = ".manifest";

    public const string PREPAREPATH = "Assets/Bundle/";
    public const char SEPERATOR = '-';
    #endregion

    #region Property
    public MonoBehaviour _parentScene;
    private Dictionary<string, AssetBundle> _loadBundleList = new Dictionary<string, AssetBundle>();
    private Dictionary<string, AssetBundleManifest> _loadManifestList = new Dictionary<string, AssetBundleManifest>();
    #endregion

    public string LOADINGSCENE = string.Empty;

    /// <summary>
    /// 지정된 리소스의 GameObject로 리턴
    /// </summary>
    /// <returns>The game object.</returns>
    /// <param name="path">경로(ex) Common/Button)</param>
    public static GameObject LoadGameObject(string path)
	{
        return Load(path, typeof(GameObject), "prefab") as GameObject;
    }

	/// <summary>
	/// 지정된 리소스에서 Component스크립트 리턴
	/// </summary>
	/// <returns>MonoBehaviour.</returns>
	/// <param name="path">Path.</param>
	public static T LoadInComponent<T>(string path)
		where T : UnityEngine.Component
	{
        GameObject resource = Load(path, typeof(GameObject), "prefab") as GameObject;
        if (resource != null)
        {
            return resource.GetComponent<T>();
        }

        return null;
    }

	/// <summary>
	/// 지정된 리소스를 리턴
	/// </summary>
	/// <returns>The load.</returns>
	/// <param name="path">Path.</param>
	public static T Load<T>(string path, string extention = "prefab")
		where T : UnityEngine.Object
	{
        return Load(path, typeof(T), extention) as T;
    }

	public static UnityEngine.Object Load (string path, Type type, string extention)
	{
        UnityEngine.Object res = Resources.Load(path, type);
        if (res != null)
        {
            return res;
        }

        string cachePath = Application.temporaryCachePath + "/Bundle/";
        
        string bundlePath = string.Format("{0}{1}.{2}", PREPAREPATH, path, extention);
        
        string targetPath = string.Format("{0}{1}{2}", cachePath, bundlePath.Replace('/', '-').ToLower(), BUNDLEEXTENTION);

        AssetBundle bundle = null;
        if (Instance._loadBundleList.TryGetValue(targetPath, out bundle))
        {
            return bundle.LoadAsset(bundlePath, type);
        }

        if (File.Exists(targetPath))
        {
            bundle = AssetBundle.LoadFromFile(targetPath);
            if (bundle != null)
            {
                Instance._loadBundleList.Add(targetPath, bundle);
                UnityEngine.Object asset = bundle.LoadAsset(bundlePath, type);
                return asset;
            }
        }

        return null;
    }

    public static void LoadDependence(string path, Type type, string extention)
    {
        AssetBundleManifest manifest = null;

        if (!Instance._loadManifestList.TryGetValue(path, out manifest))
        {
            UnityEngine.Object res = Resources.Load(path, type);
            if (res != null)
            {
                manifest = (AssetBundleManifest)res;
            }
            else
            {
                //Load on external directory
                string cachePath = Application.temporaryCachePath + "/Bundle/";
                string bundlePath = string.Format("{0}{1}.{2}", PREPAREPATH, path, extention);
                bundlePath = string.Format("{0}{1}{2}{3}", cachePath, bundlePath.Replace('/', '-').ToLower(), BUNDLEEXTENTION, MANIFESTEXTENTION);
                AssetBundle bundle = AssetBundle.LoadFromFile(bundlePath);
                if (bundle != null && bundle.mainAsset != null)
                {
                    manifest = (AssetBundleManifest)bundle.mainAsset;
                }
            }

            if (manifest != null)
            {
                Instance._loadManifestList.Add(path, manifest);
            }
            else
            {
                Debug.LogWarning("Can't load manifest file ---> " + path);
                return;
            }
        }

        string[] depends = manifest.GetAllDependencies(path);
        if (depends == null || depends.Length <= 0)
        {
            Debug.LogWarning("No exist dependencies object in Manifest ---> " + path);
            return;
        }

        for (int idx = 0; idx < depends.Length; idx++)
        {
            Load(depends[idx], type, extention);
        }
    }

    public static void LoadScene(string sceneName)
    {
        if (!string.IsNullOrEmpty(Instance.LOADINGSCENE))
            SceneManager.LoadScene(Instance.LOADINGSCENE, LoadSceneMode.Single);

        //External Bundle
        string filePath = Application.temporaryCachePath + "/Bundle/";
        string bundlePath = string.Format("{0}{1}{2}", filePath, sceneName.Replace('/', '-').ToLower(), BUNDLEEXTENTION);
        Instance._parentScene.StartCoroutine(Instance.DownloadStreamScene(bundlePath, sceneName));
    }


    private IEnumerator DownloadStreamScene(string path, string sceneName)
    {
        if (File.Exists(path))
        {
            AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(path);
            yield return request;

            int startIdx = sceneName.LastIndexOf('/') + 1;
            int endIdx = sceneName.LastIndexOf('.') - startIdx;
            sceneName = sceneName.Substring(startIdx, endIdx);

            SceneManager.LoadScene(sceneName);
        }
    }

    public static void LoadScene(string baseScene, string addiveScene)
    {
        if (!string.IsNullOrEmpty(Instance.LOADINGSCENE))
            SceneManager.LoadScene(Instance.LOADINGSCENE, LoadSceneMode.Single);

        //External Bundle
        string filePath = Application.temporaryCachePath + "/Bundle/";
        string baseBundlePath = string.Format("{0}{1}{2}", filePath, baseScene.Replace('/', '-').ToLower(), BUNDLEEXTENTION);
        string addBundlePath = string.Format("{0}{1}{2}", filePath, addiveScene.Replace('/', '-').ToLower(), BUNDLEEXTENTION);

        Instance._parentScene.StartCoroutine(Instance.DownloadStreamScene(baseBundlePath, addBundlePath, baseScene, addiveScene));
    }
    
    private IEnumerator DownloadStreamScene(string basePath, string addPath, string baseSceneName, string addSceneName)
    {
        AssetBundleCreateRequest baseBundle = AssetBundle.LoadFromFileAsync(basePath);
        AssetBundleCreateRequest addBundle = AssetBundle.LoadFromFileAsync(addPath);

        while (!baseBundle.isDone || !addBundle.isDone)
        {
            yield return null;
        }

        int startIdx = baseSceneName.LastIndexOf('/') + 1;
        int endIdx = baseSceneName.LastIndexOf('.') - startIdx;
        baseSceneName = baseSceneName.Substring(startIdx, endIdx);

        startIdx = addSceneName.LastIndexOf('/') + 1;
        endIdx = addSceneName.LastIndexOf('.') - startIdx;
        addSceneName = addSceneName.Substring(startIdx, endIdx);

        SceneManager.LoadScene(baseSceneName);

        SceneManager.LoadScene(addSceneName, LoadSceneMode.Additive);
    }
    

    public static void Unload(string path, string extention = "prefab")
    {
        string cachePath = Application.temporaryCachePath + "/Bundle/";

        string bundlePath = string.Format("{0}{1}.{2}", PREPAREPATH, path, extention);
        bundlePath = string.Format("{0}{1}{2}", cachePath, bundlePath.Replace('/', '-').ToLower(), BUNDLEEXTENTION);

        AssetBundle bundle = null;
        if (Instance._loadBundleList.TryGetValue(bundlePath, out bundle))
        {
            bundle.Unload(true);
            Instance._loadBundleList.Remove(bundlePath);
        }
    }

    public static string TargetPlatformName()
    {
        string platform = "Standard/";

#if UNITY_ANDROID
        platform = "Android/";		//Android
#endif

#if UNITY_IPHONE
		platform = "iOS/";		//IOS
#endif



        return platform;
    }


}
