// Stand-in for Anti-Cheat Toolkit's ObscuredCheatingDetector: a small working replacement, called members only.
using System;

namespace CodeStage.AntiCheat.Detectors
{
	public static class ObscuredCheatingDetector
	{
		static Action _callback;

		public static bool IsRunning { get; private set; }

		public static void StartDetection(Action callback)
		{
			_callback = callback;
			IsRunning = true;
		}

		// An obscured value found its decoy changed from outside: the callback runs once, then detection stops.
		internal static void OnCheat()
		{
			if (!IsRunning) return;
			IsRunning = false;
			var callback = _callback;
			_callback = null;
			if (callback != null) callback();
		}
	}
}
