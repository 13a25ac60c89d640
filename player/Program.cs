// Host program standing in for Unity's player (not part of the game): builds the main scene,
// runs frames at a fixed frame time and turns typed commands into taps, clicks and keys.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Every Host.Frame call advances one thirtieth of a second, so "wait 1" runs 1 / (1/30) = 30
	/// frames.
	/// </summary>
	const float FrameTime = 1f / 30f;

	public static void Main(string[] args)
	{
		int at = Array.IndexOf(args, "--cache");
		// A "--cache <dir>" argument wins over GAME_CACHE; a trailing "--cache" with no value
		// falls back to the variable, and an empty result leaves the path unset.
		string cache = at >= 0 && at + 1 < args.Length ? args[at + 1] : Environment.GetEnvironmentVariable("GAME_CACHE");
		if (!string.IsNullOrEmpty(cache)) Application.temporaryCachePath = cache;

		MainScene.Build();
		// The scene runs ten frames (a third of a second) before the first command is read.
		Frames(10);

		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			// The line splits into at most two parts, so "click Some Name" keeps its space inside
			// the argument.
			string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
			switch (words[0])
			{
				case "tap":
					// A missing or unparsable count gives one tap, and zero or less gives none;
					// each tap is an ended touch followed by one frame.
					for (int n = int.TryParse(arg, out int count) ? count : 1; n > 0 && !Host.QuitRequested; n--)
					{
						Host.SetTouches(TouchPhase.Ended);
						Host.Frame(FrameTime);
					}
					break;
				case "click":
					Click(arg);
					break;
				case "wait":
					// A bad number leaves seconds at 0, which runs no frame; "wait 0.5" gives 0.5
					// / (1/30) = 15 frames.
					float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds);
					Frames((int)Math.Round(seconds / FrameTime));
					break;
				case "pause":
					Host.Pause(true);
					break;
				case "resume":
					Host.Pause(false);
					break;
				case "escape":
					Host.SetKeyUp(KeyCode.Escape);
					Host.Frame(FrameTime);
					break;
				case "screen":
					PrintScreen();
					break;
				case "quit":
					Host.Quit();
					break;
				default:
					Console.WriteLine("Commands: tap [n], click <name>, wait <seconds>, pause, resume, escape, screen, quit");
					break;
			}
		}
		// End of input also quits, unless a quit has already been requested.
		if (!Host.QuitRequested) Host.Quit();
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count && !Host.QuitRequested; i++) Host.Frame(FrameTime);
	}

	static void Click(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
		{
			Console.WriteLine("No active object named '" + name + "'");
			return;
		}
		UIButton button = go.GetComponent<UIButton>();
		// A disabled button is still clicked and a frame still runs; the message only reports it.
		if (button != null && !button.isEnabled) Console.WriteLine(name + " is disabled");
		Host.Click(go);
		Host.Frame(FrameTime);
	}

	/// <summary>What the screen shows: the labels with text, bar values and buttons of the visible UI, inside the screen.</summary>
	static void PrintScreen()
	{
		// Screens print in this order; one whose Instance is null or whose object is inactive is
		// skipped.
		foreach (UIBase ui in new UIBase[] { UIMainMenu.Instance, UICharacter.Instance, UIStore.Instance, UIStatusText.Instance })
		{
			if (ui == null || !ui.gameObject.activeInHierarchy) continue;
			Console.WriteLine("[" + ui.name + "]");
			foreach (MonoBehaviour c in ui.GetComponentsInChildren<MonoBehaviour>())
			{
				if (!OnScreen(c.transform)) continue;
				// Empty or fully transparent labels are left out, and each component matches at
				// most one branch.
				if (c is UILabel label && label.text.Length > 0 && label.alpha > 0f)
					Console.WriteLine("  " + label.name + ": " + Regex.Replace(label.text, @"\[([0-9a-fA-F]{6}|-)\]", ""));	// colour tags are drawn, not shown
				else if (c is UIProgressBar bar)
					Console.WriteLine("  " + bar.name + ": " + bar.value.ToString("0.00", CultureInfo.InvariantCulture));
				else if (c is UIButton button)
					Console.WriteLine("  " + button.name + " (" + (button.isEnabled ? "enabled" : "disabled") + ")");
			}
		}
	}

	static bool OnScreen(Transform t)
	{
		Vector3 p = t.position;
		// The screen is taken as centred on the world origin, edges included: on an 800x480
		// screen, x must lie in -400..400 and y in -240..240.
		return Math.Abs(p.x) <= UnityEngine.Screen.width * 0.5f && Math.Abs(p.y) <= UnityEngine.Screen.height * 0.5f;
	}
}
