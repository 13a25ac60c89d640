// Stand-in for Ultimate Mobile (sign-in / billing / ad services, not rebuilt): ads load and close
// on a later frame, and only a loaded ad shows; banners get a new id each.
using System;
using UnityEngine;

public enum GADBannerSize
{
	SMART_BANNER,
}

public static class UM_AdManager
{
	public static event Action OnInterstitialLoaded;
	public static event Action OnInterstitialLoadFail;
	public static event Action OnInterstitialClosed;

	public static bool IsInited { get; private set; }

	static int _lastBannerId;
	static bool _loaded;

	public static void Init()
	{
		IsInited = true;
	}

	public static void LoadInterstitialAd()
	{
		UM_Dispatcher.Later(() => { _loaded = true; OnInterstitialLoaded?.Invoke(); });
	}

	public static void ShowInterstitialAd()
	{
		if (!_loaded) return;
		_loaded = false;
		UM_Dispatcher.Later(() => OnInterstitialClosed?.Invoke());
	}

	public static int CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		return ++_lastBannerId;
	}
}
