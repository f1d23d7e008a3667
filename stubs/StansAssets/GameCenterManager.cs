// Stand-in for Stan's Assets iOS Native (GameCenterManager): Game Center for the one local player.
// Init signs in at once (OnAuthFinished, then OnAchievementsLoaded). Achievement progress and the
// best score of each leaderboard are kept in files under persistentDataPath
// (StansAssets/GameCenter_Achievements.json, GameCenter_Leaderboards.json) and read back from
// there; requests report at once. The native UIs are written to the log instead.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using SA.Common.Data;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

public class GameCenterManager : Singleton<GameCenterManager>
{
	private const string AchievementsFile = "GameCenter_Achievements";
	private const string LeaderboardsFile = "GameCenter_Leaderboards";

	public static event Action<Result> OnAuthFinished;
	public static event Action<Result> OnAchievementsLoaded;
	public static event Action<GK_AchievementProgressResult> OnAchievementsProgress;
	public static event Action<Result> OnAchievementsReset;
	public static event Action<Result> OnLeaderboardSetsInfoLoaded;
	public static event Action<GK_LeaderboardResult> OnLeadrboardInfoLoaded;
	public static event Action<GK_LeaderboardResult> OnScoresListLoaded;
	public static event Action<GK_LeaderboardResult> OnScoreSubmitted;

	private readonly List<GK_AchievementTemplate> achievements = new List<GK_AchievementTemplate>();
	private readonly List<GK_LeaderboardSet> leaderboardSets = new List<GK_LeaderboardSet>();
	private readonly GK_Player localPlayer = new GK_Player();
	private bool authenticated;

	public static bool IsPlayerAuthenticated
	{
		get { return Instance.authenticated; }
	}

	public static GK_Player Player
	{
		get { return Instance.authenticated ? Instance.localPlayer : null; }
	}

	public static List<GK_AchievementTemplate> Achievements
	{
		get { return Instance.achievements; }
	}

	public static List<GK_LeaderboardSet> LeaderboardSets
	{
		get { return Instance.leaderboardSets; }
	}

	public static void Init()
	{
		Instance.authenticated = true;
		Debug.Log("Game Center: signed in as the local player");
		if (OnAuthFinished != null)
		{
			OnAuthFinished(new Result());
		}
		if (OnAchievementsLoaded != null)
		{
			OnAchievementsLoaded(new Result());
		}
	}

	public static void RegisterAchievement(string achievementId)
	{
		if (GetAchievement(achievementId) == null)
		{
			Instance.achievements.Add(new GK_AchievementTemplate(achievementId, SavedProgress(achievementId)));
		}
	}

	public static GK_AchievementTemplate GetAchievement(string achievementId)
	{
		foreach (GK_AchievementTemplate achievement in Instance.achievements)
		{
			if (achievement.Id == achievementId)
			{
				return achievement;
			}
		}
		return null;
	}

	/// <summary>
	/// isCompleteNotification is ignored here. In Stan's Assets this flag asks Game Center for a
	/// completion banner.
	/// </summary>
	public static void SubmitAchievement(float percent, string achievementId, bool isCompleteNotification)
	{
		JsonObject progress = StandInFiles.Read(AchievementsFile);
		progress[achievementId] = percent;
		StandInFiles.Write(AchievementsFile, progress);
		RegisterAchievement(achievementId);
		GK_AchievementTemplate achievement = GetAchievement(achievementId);
		achievement.Progress = percent;
		Debug.Log("Game Center: achievement " + achievementId + " at " + percent + "%");
		if (OnAchievementsProgress != null)
		{
			OnAchievementsProgress(new GK_AchievementProgressResult(achievement));
		}
	}

	/// <summary>
	/// context is ignored here, whereas Game Center stores it with the score.
	/// </summary>
	public static void ReportScore(long score, string leaderboardId, long context = 0)
	{
		JsonObject boards = StandInFiles.Read(LeaderboardsFile);
		long? best = BestScore(boards, leaderboardId);
		if (!best.HasValue || score > best.Value)
		{
			boards[leaderboardId] = score;
			StandInFiles.Write(LeaderboardsFile, boards);
		}
		Debug.Log("Game Center: score " + score + " reported to " + leaderboardId);
		if (OnScoreSubmitted != null)
		{
			OnScoreSubmitted(new GK_LeaderboardResult(Board(leaderboardId)));
		}
	}

	public static void LoadLeaderboardInfo(string leaderboardId)
	{
		if (OnLeadrboardInfoLoaded != null)
		{
			OnLeadrboardInfoLoaded(new GK_LeaderboardResult(Board(leaderboardId)));
		}
	}

	/// <summary>
	/// The rank range, time span and collection are ignored here. Game Center would load only that
	/// slice of scores.
	/// </summary>
	public static void LoadScore(string leaderboardId, int startingRank, int endingRank, GK_TimeSpan timeSpan = GK_TimeSpan.ALL_TIME, GK_CollectionType collection = GK_CollectionType.GLOBAL)
	{
		if (OnScoresListLoaded != null)
		{
			OnScoresListLoaded(new GK_LeaderboardResult(Board(leaderboardId)));
		}
	}

	public static void ShowAchievements()
	{
		Debug.Log("Game Center achievements: " + Instance.achievements.Count);
		foreach (GK_AchievementTemplate achievement in Instance.achievements)
		{
			Debug.Log("  " + achievement.Id + " " + achievement.Progress + "%");
		}
	}

	public static void ShowLeaderboards()
	{
		JsonObject boards = StandInFiles.Read(LeaderboardsFile);
		Debug.Log("Game Center leaderboards: " + boards.Count);
		foreach (var entry in boards)
		{
			Debug.Log("  " + entry.Key + ": 1. " + Instance.localPlayer.Alias + " " + entry.Value);
		}
	}

	private static GK_Leaderboard Board(string leaderboardId)
	{
		return new GK_Leaderboard(leaderboardId, BestScore(StandInFiles.Read(LeaderboardsFile), leaderboardId), Instance.localPlayer);
	}

	private static float SavedProgress(string achievementId)
	{
		JsonNode node;
		if (StandInFiles.Read(AchievementsFile).TryGetPropertyValue(achievementId, out node) && node != null)
		{
			return node.GetValue<float>();
		}
		return 0f;
	}

	private static long? BestScore(JsonObject boards, string leaderboardId)
	{
		JsonNode node;
		if (leaderboardId != null && boards.TryGetPropertyValue(leaderboardId, out node) && node != null)
		{
			return node.GetValue<long>();
		}
		return null;
	}
}
