/*
 * Wraps the Google Play plugin as a global singleton for sign-in, achievements and cloud saves.
 * Init subscribes once to the plugin's static connection and saved-game events. Each public
 * request stores a single pending callback in a field, and the matching event handler later
 * invokes that callback and clears it. Login needs Init, which Login calls itself, and
 * achievements can only be unlocked after a successful sign-in has loaded the achievement list.
 * Saving first captures a small screenshot in a coroutine, then sends the game client's save bytes
 * as the snapshot "GameData", which LoadGame reads back.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// SA 의 GooglePlayGameHelper 를 MonoSingleton 형태로 만들어 전역에서 관리되도록 하고, 게임에서 필요한 부분만 넣었습니다.
/// </summary>
public class B1GooglePlayGameManager : MonoSingleton<B1GooglePlayGameManager>
{
    /// <summary>
    /// Callback types handed to Login, SaveGame and LoadGame. Each is called at most once per
    /// request, because the handler clears the stored reference after calling it.
    /// </summary>
    public delegate void CallbackLogin(GooglePlayConnectionResult result);
    public delegate void CallbackCloudSaveGame(GooglePlayResult result);
    public delegate void CallbackLoadGame(GP_SpanshotLoadResult result);

    // Achievement 정리
    // Diff1(Normal), Diff2(Hard), Diff3(Sssp)
    // Area1~4
    // Limvo Area1 Easy 클리어
	private const string AchievementId_Diff1_Area1 = "CggIzfL8xh4QAhAB";
    // Limvo Area2 Easy 클리어
	private const string AchievementId_Diff1_Area2 = "CggIzfL8xh4QAhAC";
    // Limvo Area3 Easy 클리어
    private const string AchievementId_Diff1_Area3 = "CggIzfL8xh4QAhAD";
    // Limvo Area4 Easy 클리어
    private const string AchievementId_Diff1_Area4 = "CggIzfL8xh4QAhAE";
    // Limvo Area1 Hard 클리어
    private const string AchievementId_Diff2_Area1 = "CggIzfL8xh4QAhAF";
    // Limvo Area2 Hard 클리어
    private const string AchievementId_Diff2_Area2 = "CggIzfL8xh4QAhAG";
    // Limvo Area3 Hard 클리어
    private const string AchievementId_Diff2_Area3 = "CggIzfL8xh4QAhAH";
    // Limvo Area4 Hard 클리어
    private const string AchievementId_Diff2_Area4 = "CggIzfL8xh4QAhAI";
    // Limvo Area1 Sssp 클리어
    private const string AchievementId_Diff3_Area1 = "CggIzfL8xh4QAhAJ";
    // Limvo Area2 Sssp 클리어
    private const string AchievementId_Diff3_Area2 = "CggIzfL8xh4QAhAK";
    // Limvo Area3 Sssp 클리어
    private const string AchievementId_Diff3_Area3 = "CggIzfL8xh4QAhAL";
    // Limvo Area4 Sssp 클리어
    private const string AchievementId_Diff3_Area4 = "CggIzfL8xh4QAhAM";

    // 리더보드 정리
    // LeaderBoard_Live 생존지속시간
    public const string LeaderBoard_InfinityMode = "CggIzfL8xh4QAhAP";
    /// <summary>
    /// Holds the same ID as LeaderBoard_InfinityMode, so both names point at one leaderboard.
    /// </summary>
    public const string LeaderBoard_Live = "CggIzfL8xh4QAhAP";

    /// <summary>
    /// Only one login request can be pending. A second Login call before the result arrives
    /// replaces the first caller's callback, so that first caller never hears back.
    /// </summary>
    private CallbackLogin _callbackLogin;
    private bool _init = false;
    /// <summary>
    /// Makes sure LoadAchievements runs only on the first successful sign-in during this object's
    /// lifetime.
    /// </summary>
    private bool loadedAcheivements = false;

    /// <summary>
    /// Pending save and load callbacks. Like the login one, a new request overwrites a callback
    /// that has not fired yet.
    /// </summary>
    private CallbackCloudSaveGame _callbackSaveGame;
    private CallbackLoadGame _callbackLoadGame;

    // 초기 설정
    public void Init()
    {
        // The guard keeps repeated Init calls, including the one inside every Login, from
        // subscribing the handlers again, which would run each handler several times per event.
        if (!_init)
        {
            GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
            GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
            GooglePlayConnection.ActionConnectionResultReceived += OnConnectionResult;

            GooglePlaySavedGamesManager.ActionNewGameSaveRequest += ActionNewGameSaveRequest;
            GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
            GooglePlaySavedGamesManager.ActionConflict += ActionConflict;

            // Two handlers now listen to the connection result. Delegates run in the order they
            // were added, so OnConnectionResult runs first, calls the login callback and clears
            // it. CallbackAuthenticate still runs afterwards and handles account clearing and the
            // achievement load.
            GooglePlayConnection.ActionConnectionResultReceived += CallbackAuthenticate;

            // If the plugin connected before Init ran, no connection event will fire, so the
            // connected handler is called by hand.
            if (GooglePlayConnection.State == SA.Common.Models.GPConnectionState.STATE_CONNECTED)
            {
                // Already connected state
                OnPlayerConnected();
            }
        }
        _init = true;
    }

    void Start()
    {
    }
    
    public bool IsLoggedIn()
    {
        return GooglePlayConnection.Instance.IsConnected;
    }

    /// <summary>
    /// If already connected, the callback runs right away with a made-up SUCCESS result. Otherwise
    /// Connect starts the sign-in, and the callback runs later from the connection result handlers.
    /// </summary>
    public void Login(CallbackLogin callback)
    {
        B1DebugHelper.Log("Try Login GPGS");

        _callbackLogin = callback;

        Init();

        if (IsLoggedIn())
        {
            B1DebugHelper.Log("Aleady Loggined");

            GooglePlayConnectionResult result = new GooglePlayConnectionResult();
            result.code = GP_ConnectionResultCode.SUCCESS;
            result.HasResolution = false;

            _callbackLogin(result);
            _callbackLogin = null;
            return;
        }

        B1DebugHelper.Log("GooglePlayConnection.Instance.Connect");
        GooglePlayConnection.Instance.Connect();
    }

    /// <summary>
    /// On failure it clears the default account, so the next attempt does not reuse it. On the
    /// first success it loads the achievement list, which GetAchievement in
    /// UpdateAchievementStageClear depends on.
    /// </summary>
    void CallbackAuthenticate(GooglePlayConnectionResult result)
    {
        B1DebugHelper.Log("B1GooglePlayGameManager CallbackAuthenticate : " + result.code);

        if (!result.IsSuccess)
        {
            B1DebugHelper.Log("GooglePlayGame State : " + result.code);

            GooglePlusAPI.Instance.ClearDefaultAccount();
        }

        if ( result.IsSuccess && loadedAcheivements == false )
        {
            GooglePlayManager.Instance.LoadAchievements();
            loadedAcheivements = true;
        }

        if (_callbackLogin != null)
        {
            _callbackLogin(result);
            _callbackLogin = null;
        }
    }

    /// <summary>
    /// Only logs.
    /// </summary>
    void CallbackAuthenticateSilent( bool success )
    {
        B1DebugHelper.Log("Authenticate end silent");
    }

    /// <summary>
    /// Returns an empty string, not null, when disconnected or when the plugin has no player object
    /// yet, so callers can test it with IsNullOrEmpty.
    /// </summary>
    public string GetUserId()
    {
        if (!GooglePlayConnection.Instance.IsConnected)
        {
            B1DebugHelper.Log("GPGS Not Connected");
            return string.Empty;
        }

        if (GooglePlayManager.Instance.player != null)
        {
            return GooglePlayManager.Instance.player.playerId;
        }

        return string.Empty;
    }

    /// <summary>
    /// Only clears the default account, and only while connected. Nothing in this method
    /// disconnects the session.
    /// </summary>
    public void Logout()
    {
        if (!GooglePlayConnection.Instance.IsConnected)
        {
            return;
        }

        GooglePlusAPI.Instance.ClearDefaultAccount();
    }

    public void ShowAchievements()
    {
        if (!IsLoggedIn())
        {
            return;
        }

        GooglePlayManager.Instance.ShowAchievementsUI();
    }

    /// <summary>
    /// Only stageIndex 14 in each area counts. Difficulty 0 to 2 and area 0 to 3 pick one of twelve
    /// IDs. For example, difficulty 1, area 2, stage 14 gives AchievementId_Diff2_Area3. Any other
    /// combination leaves achievementId null, and nothing happens.
    /// </summary>
    public void UpdateAchievementStageClear(int areaIndex, int stageDifficultyIndex, int stageIndex)
    {
        if (!IsLoggedIn())
        {
            return;
        }

        B1DebugHelper.Log("UpdateAchievementStageClear");
        string achievementId = null;

        if (stageDifficultyIndex == 0 && areaIndex == 0 && stageIndex == 14)
        {
            achievementId = AchievementId_Diff1_Area1;
        }
        else if (stageDifficultyIndex == 0 && areaIndex == 1 && stageIndex == 14)
        {
            achievementId = AchievementId_Diff1_Area2;
        }
        else if (stageDifficultyIndex == 0 && areaIndex == 2 && stageIndex == 14)
        {
            achievementId = AchievementId_Diff1_Area3;
        }
        else if (stageDifficultyIndex == 0 && areaIndex == 3 && stageIndex == 14)
        {
            achievementId = AchievementId_Diff1_Area4;
        }
        else if (stageDifficultyIndex == 1 && areaIndex == 0 && stageIndex == 14)
        {
            achievementId = AchievementId_Diff2_Area1;
        }
        else if (stageDifficultyIndex == 1 && areaIndex == 1 && stageIndex == 14)
        {
            achievementId = AchievementId_Diff2_Area2;
        }
        else if (stageDifficultyIndex == 1 && areaIndex == 2 && stageIndex == 14)
        {
            achievementId = AchievementId_Diff2_Area3;
        }
        else if (stageDifficultyIndex == 1 && areaIndex == 3 && stageIndex == 14)
        {
            achievementId = AchievementId_Diff2_Area4;
        }
        else if (stageDifficultyIndex == 2 && areaIndex == 0 && stageIndex == 14)
        {
            achievementId = AchievementId_Diff3_Area1;
        }
        else if (stageDifficultyIndex == 2 && areaIndex == 1 && stageIndex == 14)
        {
            achievementId = AchievementId_Diff3_Area2;
        }
        else if (stageDifficultyIndex == 2 && areaIndex == 2 && stageIndex == 14)
        {
            achievementId = AchievementId_Diff3_Area3;
        }
        else if (stageDifficultyIndex == 2 && areaIndex == 3 && stageIndex == 14)
        {
            achievementId = AchievementId_Diff3_Area4;
        }

        if (!string.IsNullOrEmpty(achievementId))
        {
			// This returns null until the achievement list has loaded after sign-in, and in that
			// case the unlock is skipped without any message.
			GPAchievement achievement = GooglePlayManager.Instance.GetAchievement(achievementId);
			if (achievement != null)
			{
				B1DebugHelper.Log("achievement Type : " + achievement.Type );
				B1DebugHelper.Log("achievement Status : " + achievement.State );

				// Already unlocked achievements are skipped, so clearing the same final stage
				// again sends no request. The result handler is added just before each unlock
				// request.
				if (achievement.State != GPAchievementState.STATE_UNLOCKED)
				{
                    GooglePlayManager.ActionAchievementUpdated += ActionAchievementUpdated;

                    GooglePlayManager.Instance.UnlockAchievementById(achievementId);
				}
			}
        }
    }

    // callback
    public void ActionAchievementUpdated( GP_AchievementResult result)
    {
        // The handler removes itself when any achievement result arrives, so every subscription
        // made in UpdateAchievementStageClear handles exactly one result.
        GooglePlayManager.ActionAchievementUpdated -= ActionAchievementUpdated;

        if (result.IsSucceeded)
        {
            B1DebugHelper.Log("Achievement ReportProgress Success : " + result.achievementId);
        }
        else
        {
            B1DebugHelper.Log("Achievement ReportProgress fail : " + result.achievementId);
        }
    }

    #region CloudData

    /// <summary>
    /// The result comes back through ActionGameSaveResult, which is subscribed inside the
    /// coroutine.
    /// </summary>
    public void SaveGame(CallbackCloudSaveGame callback)
    {
        _callbackSaveGame = callback;

        StartCoroutine(MakeScreenshotAndSaveGameData());
    }

    public void LoadGame(CallbackLoadGame callback)
    {
        _callbackLoadGame = callback;

        // This must match the snapshot name used when saving, or a different snapshot would be
        // loaded.
        string currentSaveName = "GameData";
        GooglePlaySavedGamesManager.Instance.LoadSpanshotByName(currentSaveName);
    }


    private IEnumerator MakeScreenshotAndSaveGameData()
    {
        // ReadPixels reads the current frame buffer, so the coroutine waits until rendering for
        // this frame has finished.
        yield return new WaitForEndOfFrame();

        // Only a 16x16 region at the bottom-left of the screen is captured, as the snapshot's
        // cover image.
        int width = 16;
        int height = 16;

        Texture2D Screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
        Screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        Screenshot.Apply();

        // The played time is always the fixed value 1000 * 20 = 20000, whatever the real play time
        // was.
        long TotalPlayedTime = 1000 * 20;
        string currentSaveName = "GameData";
        string description = "Saved Game data at: " + DateTime.Now.ToString("MM/dd/yyyy H:mm:ss");

        // The snapshot holds exactly the bytes returned by the game client's save file.
        byte[] gameSaveData = MonoSingleton<B1GameClient>.Instance.GetSaveFileBinary();

        // Add callback handler
        GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;

        // Request a creation of the new save
        GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(currentSaveName, description, Screenshot, gameSaveData, TotalPlayedTime);

        Destroy(Screenshot);
    }

    /// <summary>
    /// A save the plugin asks for goes through the same path. It does not set _callbackSaveGame, so
    /// any callback still pending from SaveGame receives this result.
    /// </summary>
    private void ActionNewGameSaveRequest()
    {
        B1DebugHelper.Log("New  Game Save Requested, Creating new save..");
        StartCoroutine(MakeScreenshotAndSaveGameData());
    }

    /// <summary>
    /// Passes the plugin's load result to the caller unchanged. Any parsing of the loaded data is
    /// up to the callback.
    /// </summary>
    private void ActionGameSaveLoaded(GP_SpanshotLoadResult result)
    {
        B1DebugHelper.Log("ActionGameSaveLoaded: " + result.Message);

        if (_callbackLoadGame != null)
        {
            _callbackLoadGame(result);
            _callbackLoadGame = null;
        }
    }

    /// <summary>
    /// The handler removes itself first, so the next save, which adds it again, does not get called
    /// twice.
    /// </summary>
    private void ActionGameSaveResult(GP_SpanshotLoadResult result)
    {
        // Removing our handler
        GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;

        B1DebugHelper.Log("ActionGameSaveResult: " + result.Message);

        if (_callbackSaveGame != null)
        {
            _callbackSaveGame(result);
            _callbackSaveGame = null;
        }
    }


    // Conflict resolution
    private void ActionConflict(GP_SnapshotConflict result)
    {
        // we need to resolve this conflict by picking one of the parties
        B1DebugHelper.Log("Conflict Detected: ");

        // The timestamp comparison keeps the newer save. For example, original 100 and conflicting
        // 200 gives the conflicting one. On a tie the original is kept.
        GP_Snapshot original = result.Snapshot;
        GP_Snapshot conflict = result.ConflictingSnapshot;

        // Resolving conflict by picking the most recently modified save
        GP_Snapshot resolved = original;
        if (original.meta.LastModifiedTimestamp < conflict.meta.LastModifiedTimestamp)
        {
            resolved = conflict;
        }

        result.Resolve(resolved);
    }

    #endregion





    /// <summary>
    /// These are empty, yet still subscribed in Init and called there when the player is already
    /// connected.
    /// </summary>
    private void OnPlayerDisconnected()
    {
    }

    private void OnPlayerConnected()
    {
    }


    /// <summary>
    /// Added before CallbackAuthenticate, so this is the handler that usually calls the login
    /// callback, with the raw result, success or failure.
    /// </summary>
    private void OnConnectionResult(GooglePlayConnectionResult result)
    {
        B1DebugHelper.Log(result.code.ToString());

        if (_callbackLogin != null)
        {
            _callbackLogin(result);
            _callbackLogin = null;
        }
    }
};
