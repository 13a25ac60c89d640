using System;
using System.IO;
using UnityEngine;
using Xunit;

// The tests share the engine stand-in's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine with its own cache folder.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string _cache = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected EngineTest()
	{
		Host.Reset();
		Directory.CreateDirectory(_cache);
		Application.temporaryCachePath = _cache;
		TimeManager.Pause = false;
	}

	protected static void Frames(int count, float deltaTime = 1f / 30f)
	{
		for (int i = 0; i < count; i++) Host.Frame(deltaTime);
	}

	protected static void Seconds(float seconds) { Frames((int)Math.Ceiling(seconds * 30f)); }

	protected static T Add<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Built inactive, wired, then activated, so Awake sees the wired fields as in Unity.
	/// </summary>
	protected static T Wired<T>(string name, Action<T> wire, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.parent = parent;
		T component = go.AddComponent<T>();
		wire(component);
		go.SetActive(true);
		return component;
	}

	public void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(_cache, true); } catch (IOException) { }
	}
}
