// Stand-in for NGUI (the UI toolkit): a small working replacement, called members only.
// NGUITools, UICamera, Localization and EventDelegate, as the scripts call them.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class NGUITools
{
	public static void DestroyChildren(Transform t)
	{
		while (t.childCount > 0)
		{
			Transform child = t.GetChild(t.childCount - 1);
			child.parent = null;
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	public static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		go.SetActive(state);
	}

	// Both ends included.
	public static int RandomRange(int min, int max)
	{
		return UnityEngine.Random.Range(min, max + 1);
	}
}

public static class UICamera
{
	// True while the touch is over a widget; the host has no widget hit-testing, so it is what a caller set.
	public static bool isOverUI;

	// The host clicks without a press state, so no object is ever held pressed.
	public static bool IsPressed(GameObject go)
	{
		return false;
	}
}

public static class Localization
{
	static Dictionary<string, string> mValues = new Dictionary<string, string>();

	public static string language;

	// Reads "KEY = value" lines; the asset's name is the language.
	public static void Load(TextAsset asset)
	{
		mValues.Clear();
		foreach (string line in asset.text.Split('\n'))
		{
			int eq = line.IndexOf('=');
			if (eq > 0) mValues[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
		}
		language = asset.name;
	}

	public static string Get(string key)
	{
		string value;
		return mValues.TryGetValue(key, out value) ? value : key;
	}
}

// A method (no arguments, public or not) to call by name on a target, as the inspector wires it.
[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public static void Execute(List<EventDelegate> list)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del == null || del.target == null) continue;
			for (Type type = del.target.GetType(); type != null; type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(del.methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method == null) continue;
				method.Invoke(del.target, null);
				break;
			}
		}
	}
}
