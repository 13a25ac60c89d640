// Stand-in for Ultimate Mobile (sign-in / billing / ad services, not rebuilt): the game service
// signs in on a later frame and keeps the scores and achievements it is given.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UM_GameServiceManager
{
	public static UM_GameServiceManager Instance { get; } = new UM_GameServiceManager();

	public static event Action OnPlayerConnected;

	public bool IsConnected { get; private set; }

	// Every submitted score, by leaderboard id, in the order submitted.
	public readonly Dictionary<string, List<long>> Scores = new Dictionary<string, List<long>>();

	// Unlocked achievement keys, each once.
	public readonly List<string> Achievements = new List<string>();

	public void Connect()
	{
		UM_Dispatcher.Later(() =>
		{
			IsConnected = true;
			OnPlayerConnected?.Invoke();
		});
	}

	public void SubmitScore(string leaderboardId, long score)
	{
		if (!Scores.ContainsKey(leaderboardId))
			Scores[leaderboardId] = new List<long>();
		Scores[leaderboardId].Add(score);
	}

	public void UnlockAchievement(string key)
	{
		if (!Achievements.Contains(key))
			Achievements.Add(key);
	}

	public void ShowLeaderBoardsUI()
	{
		if (Scores.Count == 0)
			Debug.Log("Leaderboards: no scores");
		foreach (var board in Scores)
			Debug.Log("Leaderboard " + board.Key + ": " + string.Join(", ", board.Value));
	}
}
