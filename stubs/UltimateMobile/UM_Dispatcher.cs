// Stand-in for Ultimate Mobile (sign-in / billing / ad services, not rebuilt): delivers the
// services' answers on a later frame, as the real services do, from a hidden object's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class UM_Dispatcher : MonoBehaviour
{
	static GameObject _go;

	readonly List<(Action action, float time, int updates)> _queue = new List<(Action, float, int)>();
	int _updates;

	public static void Later(Action action)
	{
		if (_go == null)
		{
			_go = new GameObject("UM_Dispatcher");
			DontDestroyOnLoad(_go);
			_go.AddComponent<UM_Dispatcher>();
		}

		var dispatcher = _go.GetComponent<UM_Dispatcher>();
		dispatcher._queue.Add((action, Time.time, dispatcher._updates));
	}

	// Due once the frame has changed: a later time, or (for zero-length frames) a second Update.
	bool IsDue((Action action, float time, int updates) answer)
	{
		return answer.time != Time.time || _updates - answer.updates >= 2;
	}

	void Update()
	{
		_updates++;
		var due = _queue.FindAll(IsDue);
		_queue.RemoveAll(IsDue);
		foreach (var answer in due)
			answer.action();
	}
}
