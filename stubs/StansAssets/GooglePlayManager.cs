// Stand-in for Stan's Assets Google Play (GooglePlayManager): achievements and leaderboards of the
// local player, kept in files under persistentDataPath (StansAssets/GooglePlay_Achievements.json,
// GooglePlay_Leaderboards.json) and read back from there. Requests report at once. Every
// achievement id exists once achievements are loaded; a leaderboard keeps the best score submitted.
// The native UIs are written to the log instead.
using System;
using System.Text.Json.Nodes;
using SA.Common.Data;
using SA.Common.Pattern;
using UnityEngine;

public class GooglePlayManager : Singleton<GooglePlayManager>
{
	private const string AchievementsFile = "GooglePlay_Achievements";
	private const string LeaderboardsFile = "GooglePlay_Leaderboards";

	public static event Action<GP_AchievementResult> ActionAchievementUpdated;
	public static event Action<GooglePlayResult> ActionLeaderboardsLoaded;
	public static event Action<GooglePlayResult> ActionScoresListLoaded;

	private readonly GPPlayer localPlayer = new GPPlayer();
	private bool achievementsLoaded;

	public GPPlayer player
	{
		get { return GooglePlayConnection.Instance.IsConnected ? localPlayer : null; }
	}

	/// <summary>
	/// Only sets a flag, with no request or callback, unlike the real call, which loads from Google
	/// Play Games.
	/// </summary>
	public void LoadAchievements()
	{
		achievementsLoaded = true;
	}

	public GPAchievement GetAchievement(string achievementId)
	{
		if (!achievementsLoaded)
		{
			return null;
		}
		bool unlocked = StandInFiles.Read(AchievementsFile).ContainsKey(achievementId);
		return new GPAchievement(unlocked ? GPAchievementState.STATE_UNLOCKED : GPAchievementState.STATE_REVEALED);
	}

	public void UnlockAchievementById(string achievementId)
	{
		JsonObject unlocked = StandInFiles.Read(AchievementsFile);
		unlocked[achievementId] = true;
		StandInFiles.Write(AchievementsFile, unlocked);
		Debug.Log("Google Play Games: achievement unlocked: " + achievementId);
		if (ActionAchievementUpdated != null)
		{
			ActionAchievementUpdated(new GP_AchievementResult(achievementId));
		}
	}

	public void SubmitScoreById(string leaderboardId, long score)
	{
		JsonObject boards = StandInFiles.Read(LeaderboardsFile);
		long? best = BestScore(boards, leaderboardId);
		if (!best.HasValue || score > best.Value)
		{
			boards[leaderboardId] = score;
			StandInFiles.Write(LeaderboardsFile, boards);
		}
		Debug.Log("Google Play Games: score " + score + " submitted to " + leaderboardId);
	}

	public void LoadLeaderBoards()
	{
		if (ActionLeaderboardsLoaded != null)
		{
			ActionLeaderboardsLoaded(new GooglePlayResult(GP_GamesStatusCodes.STATUS_OK, "Leaderboards loaded"));
		}
	}

	/// <summary>
	/// The span, collection and maxResults are ignored. The real call fetches that many top scores
	/// from Google Play Games.
	/// </summary>
	public void LoadTopScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
	{
		if (ActionScoresListLoaded != null)
		{
			ActionScoresListLoaded(new GooglePlayResult(GP_GamesStatusCodes.STATUS_OK, "Scores loaded"));
		}
	}

	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		return new GPLeaderBoard(BestScore(StandInFiles.Read(LeaderboardsFile), leaderboardId));
	}

	public void ShowAchievementsUI()
	{
		Debug.Log("Google Play Games achievements, unlocked: " + StandInFiles.Read(AchievementsFile).Count);
		foreach (var entry in StandInFiles.Read(AchievementsFile))
		{
			Debug.Log("  " + entry.Key + " unlocked");
		}
	}

	public void ShowLeaderBoardById(string leaderboardId)
	{
		long? best = BestScore(StandInFiles.Read(LeaderboardsFile), leaderboardId);
		Debug.Log("Google Play Games leaderboard " + leaderboardId + ": " + (best.HasValue ? "1. local_player " + best.Value : "no scores"));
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
