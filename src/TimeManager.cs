using UnityEngine;

/// <summary>
/// Game time that stands still while the application is paused.
/// </summary>
public class TimeManager
{
	public static bool Pause = false;

	public static float deltaTime
	{
		get { return Pause ? 0f : Time.deltaTime; }
	}

	/// <summary>
	/// The frame time even while paused.
	/// </summary>
	public static float pauseDeltaTime
	{
		get { return Time.deltaTime; }
	}
}
