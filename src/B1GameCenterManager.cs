/*
 * Wraps the iOS Game Center plugin for achievements, leaderboards and iCloud saved games as a
 * singleton. Login registers the stage-clear achievement IDs and hooks plugin events once, and
 * each qualifying stage clear submits full progress for its achievement. Saving uploads the game
 * client's save bytes under one fixed name. Loading looks that name up in a cached save list; if
 * it is absent, it fetches all saves, groups them by name, resolves a name with several copies by
 * keeping the newest data, and then retries the load without fetching again. Most plugin calls
 * subscribe a handler just before the call, and that handler unsubscribes itself when the result
 * arrives.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SA.Common.Models;

public class B1GameCenterManager : MonoSingleton<B1GameCenterManager>
{
    public delegate void CallbackLogin(Result res);
    public delegate void CallbackCloudSaveGame(GK_SaveResult result);
    public delegate void CallbackLoadGame(GK_SaveDataLoaded result);

    //----------------------------------
    // PLUGIN SETTINGS
    //----------------------------------

    private string ACHIEVEMENT_ID_Diff1_ACT1_CLEAR = "normal_act1_clear";
    /// <summary>
    /// These twelve IDs, three difficulties by four acts, must match the achievements registered
    /// with Game Center; UpdateAchievementStageClear picks one by index.
    /// </summary>
    private string ACHIEVEMENT_ID_Diff1_ACT2_CLEAR = "normal_act2_clear";
    private string ACHIEVEMENT_ID_Diff1_ACT3_CLEAR = "normal_act3_clear";
    private string ACHIEVEMENT_ID_Diff1_ACT4_CLEAR = "normal_act4_clear";
    private string ACHIEVEMENT_ID_Diff2_ACT1_CLEAR = "nightmare_act1_clear";
    private string ACHIEVEMENT_ID_Diff2_ACT2_CLEAR = "nightmare_act2_clear";
    private string ACHIEVEMENT_ID_Diff2_ACT3_CLEAR = "nightmare_act3_clear";
    private string ACHIEVEMENT_ID_Diff2_ACT4_CLEAR = "nightmare_act4_clear";
    private string ACHIEVEMENT_ID_Diff3_ACT1_CLEAR = "hell_act1_clear";
    private string ACHIEVEMENT_ID_Diff3_ACT2_CLEAR = "hell_act2_clear";
    private string ACHIEVEMENT_ID_Diff3_ACT3_CLEAR = "hell_act3_clear";
    private string ACHIEVEMENT_ID_Diff3_ACT4_CLEAR = "hell_act4_clear";

    /// <summary>
    /// Public so callers can pass it to LoadLeaderboardInfo.
    /// </summary>
    public const string LeaderBoardId_InfinityMode = "infinity_mode";

    private CallbackLogin _callbackLogin;
    /// <summary>
    /// Set by Login so registration, event hookup and Init run only once; a second Login call does
    /// nothing.
    /// </summary>
    private bool _isInitialized = false;

    private CallbackCloudSaveGame _callbackSaveGame;
    private CallbackLoadGame _callbackLoadGame;
    
    /// <summary>
    /// The only save name used: SaveGameToiCloud writes under it and LoadGameFromiCloud looks it
    /// up.
    /// </summary>
    private string SaveGameName = "savedgame1";

    /// <summary>
    /// Fetched saves keyed by name. After CheckSavesOnDuplicates, each key left here holds a single
    /// save.
    /// </summary>
    Dictionary<string, List<GK_SavedGame>> GameSaves = new Dictionary<string, List<GK_SavedGame>>();
    /// <summary>
    /// Names that had more than one fetched save, held until ResolveConflicts merges them.
    /// </summary>
    Dictionary<string, List<GK_SavedGame>> SavesConflicts = new Dictionary<string, List<GK_SavedGame>>();

    public bool IsInitialized()
    {
        return _isInitialized;
    }

    //--------------------------------------
    // INITIALIZE
    //--------------------------------------
    void Awake()
    {
    }
    //--------------------------------------
    // PUBLIC METHODS
    //--------------------------------------
    public void Login()
    {
        if (!_isInitialized)
        {
            GameCenterManager.RegisterAchievement(ACHIEVEMENT_ID_Diff1_ACT1_CLEAR);
            GameCenterManager.RegisterAchievement(ACHIEVEMENT_ID_Diff1_ACT2_CLEAR);
            GameCenterManager.RegisterAchievement(ACHIEVEMENT_ID_Diff1_ACT3_CLEAR);
            GameCenterManager.RegisterAchievement(ACHIEVEMENT_ID_Diff1_ACT4_CLEAR);
            GameCenterManager.RegisterAchievement(ACHIEVEMENT_ID_Diff2_ACT1_CLEAR);
            GameCenterManager.RegisterAchievement(ACHIEVEMENT_ID_Diff2_ACT2_CLEAR);
            GameCenterManager.RegisterAchievement(ACHIEVEMENT_ID_Diff2_ACT3_CLEAR);
            GameCenterManager.RegisterAchievement(ACHIEVEMENT_ID_Diff2_ACT4_CLEAR);
            GameCenterManager.RegisterAchievement(ACHIEVEMENT_ID_Diff3_ACT1_CLEAR);
            GameCenterManager.RegisterAchievement(ACHIEVEMENT_ID_Diff3_ACT2_CLEAR);
            GameCenterManager.RegisterAchievement(ACHIEVEMENT_ID_Diff3_ACT3_CLEAR);
            GameCenterManager.RegisterAchievement(ACHIEVEMENT_ID_Diff3_ACT4_CLEAR);
            
            // Subscribed inside the guard so each handler is attached once. Repeated Login calls
            // would otherwise log every event several times.
            GameCenterManager.OnAchievementsProgress += HandleOnAchievementsProgress;
            GameCenterManager.OnAchievementsReset += HandleOnAchievementsReset;
            GameCenterManager.OnAchievementsLoaded += OnAchievementsLoaded;
            GameCenterManager.OnAuthFinished += OnAuthFinished;
            
            GameCenterManager.Init();
            _isInitialized = true;
        }
    }

    public bool IsLoggedIn()
    {
        B1DebugHelper.Log("GameCenterManager.IsPlayerAuthenticated : " + GameCenterManager.IsPlayerAuthenticated);
        return GameCenterManager.IsPlayerAuthenticated;
    }
    
    public void ShowAchievements()
    {
        GameCenterManager.ShowAchievements();
    }
    
    public void ShowLeaderboards()
    {
        GameCenterManager.ShowLeaderboards();
    }

    public void LoadLeaderboardInfo(string leaderboardId)
    {
        // One-shot subscription: the handler removes itself, so each request gets exactly one
        // callback.
        GameCenterManager.OnLeadrboardInfoLoaded += OnLeadrboardInfoLoaded;
        GameCenterManager.LoadLeaderboardInfo(leaderboardId);
    }

    void OnLeadrboardInfoLoaded(GK_LeaderboardResult result)
    {
        GameCenterManager.OnLeadrboardInfoLoaded -= OnLeadrboardInfoLoaded;
        
        if (result.IsSucceeded) {
            // Reads the current player's all-time global score. It is shown only when debug
            // logging is on.
            GK_Score s = result.Leaderboard.GetCurrentPlayerScore(GK_TimeSpan.ALL_TIME, GK_CollectionType.GLOBAL);
            
            if (B1DebugHelper.DebugLogEnabled)
                IOSNativePopUpManager.showMessage("Leaderboard " + s.LeaderboardId, "Score: " + s.LongScore +"\nRank:" + s.Rank);
        }
    }
    
    //--------------------------------------
    // PUBLIC METHODS
    //--------------------------------------
    public void UpdateAchievementStageClear(int areaIndex, int stageDifficultyIndex, int stageIndex)
    {
        // Achievements are reported only for an authenticated player.
        if (!IsLoggedIn())
        {
            return;
        }

        B1DebugHelper.Log("UpdateAchievementStageClear");
        
        string achievementId = null;
        // Only stage index 14 of each area counts as an act clear. For example, difficulty 1, area
        // 2, stage 14 maps to nightmare_act3_clear; any other combination leaves the ID null and
        // nothing is sent.
        if (stageDifficultyIndex == 0 && areaIndex == 0 && stageIndex == 14)
        {
            achievementId = ACHIEVEMENT_ID_Diff1_ACT1_CLEAR;
        }
        else if (stageDifficultyIndex == 0 && areaIndex == 1 && stageIndex == 14)
        {
            achievementId = ACHIEVEMENT_ID_Diff1_ACT2_CLEAR;
        }
        else if (stageDifficultyIndex == 0 && areaIndex == 2 && stageIndex == 14)
        {
            achievementId = ACHIEVEMENT_ID_Diff1_ACT3_CLEAR;
        }
        else if (stageDifficultyIndex == 0 && areaIndex == 3 && stageIndex == 14)
        {
            achievementId = ACHIEVEMENT_ID_Diff1_ACT4_CLEAR;
        }
        else if (stageDifficultyIndex == 1 && areaIndex == 0 && stageIndex == 14)
        {
            achievementId = ACHIEVEMENT_ID_Diff2_ACT1_CLEAR;
        }
        else if (stageDifficultyIndex == 1 && areaIndex == 1 && stageIndex == 14)
        {
            achievementId = ACHIEVEMENT_ID_Diff2_ACT2_CLEAR;
        }
        else if (stageDifficultyIndex == 1 && areaIndex == 2 && stageIndex == 14)
        {
            achievementId = ACHIEVEMENT_ID_Diff2_ACT3_CLEAR;
        }
        else if (stageDifficultyIndex == 1 && areaIndex == 3 && stageIndex == 14)
        {
            achievementId = ACHIEVEMENT_ID_Diff2_ACT4_CLEAR;
        }
        else if (stageDifficultyIndex == 2 && areaIndex == 0 && stageIndex == 14)
        {
            achievementId = ACHIEVEMENT_ID_Diff3_ACT1_CLEAR;
        }
        else if (stageDifficultyIndex == 2 && areaIndex == 1 && stageIndex == 14)
        {
            achievementId = ACHIEVEMENT_ID_Diff3_ACT2_CLEAR;
        }
        else if (stageDifficultyIndex == 2 && areaIndex == 2 && stageIndex == 14)
        {
            achievementId = ACHIEVEMENT_ID_Diff3_ACT3_CLEAR;
        }
        else if (stageDifficultyIndex == 2 && areaIndex == 3 && stageIndex == 14)
        {
            achievementId = ACHIEVEMENT_ID_Diff3_ACT4_CLEAR;
        }
        
        if (!string.IsNullOrEmpty(achievementId))
        {
            GK_AchievementTemplate achieve = GameCenterManager.GetAchievement(achievementId);
            // Skips achievements the plugin does not know or that are already at 100, so a cleared
            // act is not resubmitted on replays.
            if (achieve != null && achieve.Progress < 100)
            {
                B1DebugHelper.Log("achievement Title : " + achieve.Title);
                B1DebugHelper.Log("achievement desc : " + achieve.Description);
                float progress = 100f;
                bool showCompletionBanner = true;
                GameCenterManager.SubmitAchievement(progress, achievementId, showCompletionBanner);
            }
        }
    }
    
    public void ActionAchievementUpdated(GP_AchievementResult result) {
        // Detaches itself from the Google Play event, so it handles a single result per
        // subscription.
        GooglePlayManager.ActionAchievementUpdated -= ActionAchievementUpdated;
        if (result.isSuccess) {
            B1DebugHelper.Log("Achievement ReportProgress Success : " + result.achievementId);
        } else {
            B1DebugHelper.Log("Achievement ReportProgress fail : " + result.achievementId);
        }
    }

    private void OnAchievementsLoaded(Result result) {
        ISN_Logger.Log("OnAchievementsLoaded" );
        ISN_Logger.Log( result.IsSucceeded );
        if (result.IsSucceeded) {
            ISN_Logger.Log("Achievements were loaded from iOS Game Center");
            
            foreach(var achievement in GameCenterManager.Achievements) {
                ISN_Logger.Log( achievement.Id + ":  " + achievement.Progress);
            }
        }
    }

    void OnLeaderboardSetsInfoLoaded(Result res) {
        ISN_Logger.Log("OnLeaderboardSetsInfoLoaded");
        GameCenterManager.OnLeaderboardSetsInfoLoaded -= OnLeaderboardSetsInfoLoaded;
        
        if (res.IsSucceeded) {
            foreach(var set in GameCenterManager.LeaderboardSets) {
                ISN_Logger.Log( set.Title);
                ISN_Logger.Log( set.Identifier);
                ISN_Logger.Log( set.GroupIdentifier);
            }
        }
        
        // Runs whether or not the load succeeded; with no sets there is nothing further to load.
        if(GameCenterManager.LeaderboardSets.Count == 0) {
            return;
        }
        
        // Only the first set's leaderboard details are requested.
        GK_LeaderboardSet firstSet = GameCenterManager.LeaderboardSets[0];
        firstSet.OnLoaderboardsInfoLoaded += OnLoaderboardsInfoLoaded;
        firstSet.LoadLeaderBoardsInfo();
    }
    
    void OnLoaderboardsInfoLoaded(ISN_LoadSetLeaderboardsInfoResult res) {
        // Unsubscribes from the set carried in the result, which is the same set subscribed to
        // earlier.
        res.LeaderBoardsSet.OnLoaderboardsInfoLoaded -= OnLoaderboardsInfoLoaded;
        
        if (res.IsSucceeded) {
            foreach(GK_LeaderBoardInfo info in res.LeaderBoardsSet.BoardsInfo) {
                ISN_Logger.Log( info.Title);
                ISN_Logger.Log( info.Description);
                ISN_Logger.Log( info.Identifier);
            }
        }
    }

    private void HandleOnAchievementsReset(Result obj ) {
        ISN_Logger.Log( "All Achievements were reset");
    }
    
    private void HandleOnAchievementsProgress(GK_AchievementProgressResult result) {
        if (result.IsSucceeded) {
            GK_AchievementTemplate achievement = result.Achievement;
            ISN_Logger.Log( achievement.Id + ":  " + achievement.Progress);
        }
    }
    
    private void OnScoreSubmitted(GK_LeaderboardResult result) {
        if (result.IsSucceeded) {
            GK_Score s = result.Leaderboard.GetCurrentPlayerScore(GK_TimeSpan.ALL_TIME, GK_CollectionType.GLOBAL);
            
            if (B1DebugHelper.DebugLogEnabled)
                IOSNativePopUpManager.showMessage("Leaderboard " + s.LongScore, "Score: " + s.LongScore +"\nRank:" + s.Rank);
        }
    }

    void OnScoreSubmitted(Result result) {
        // Overloaded with the GK_LeaderboardResult version; this one detaches itself from the
        // plugin's score event.
        GameCenterManager.OnScoreSubmitted -= OnScoreSubmitted;
        
        if (result.IsSucceeded) {
            ISN_Logger.Log("Score Submitted");
        } else {
            ISN_Logger.Log("Score Submit Failed");
        }
    }
    
    private void OnAuthFinished(Result res) {
        if (res.IsSucceeded) {
            if (B1DebugHelper.DebugLogEnabled) {
                IOSNativePopUpManager.showMessage("Player Authed ", "ID: " + GameCenterManager.Player.Id + "\nAlias: " + GameCenterManager.Player.Alias);
            }
        } else {
            if (B1DebugHelper.DebugLogEnabled) {
                IOSNativePopUpManager.showMessage("Game Center ", "Player authentication failed");
            }
        }
    }
    
    public void SaveGameToiCloud(CallbackCloudSaveGame callback) {
        // Kept in a field because the result arrives later in HandleActionGameSaved.
        _callbackSaveGame = callback;
        
        byte[] data = MonoSingleton<B1GameClient>.Instance.GetSaveFileBinary();
        ISN_GameSaves.ActionGameSaved += HandleActionGameSaved;
        ISN_GameSaves.Instance.SaveGame(data, SaveGameName);
    }
    
    void HandleActionGameSaved (GK_SaveResult result) {
        ISN_GameSaves.ActionGameSaved -= HandleActionGameSaved;

        if (result.IsSucceeded) {
            B1DebugHelper.Log( "iCloud Saved");
        } else {
            B1DebugHelper.Log( "iCloud Save Failed: " + result.Error.Message);
        }
        
        // The caller's callback runs on both success and failure; it must check IsSucceeded
        // itself.
        _callbackSaveGame.Invoke(result);
    }

    public void LoadGameFromiCloud(CallbackLoadGame callback, bool stop = false) {
        // A null callback is only logged. The load still proceeds, so later handlers that invoke
        // it directly would fail on it.
        if (callback == null) {
            B1DebugHelper.Log( "callback == null");
        }
        _callbackLoadGame = callback;
        // Checks the cached list only. The first call after startup finds nothing there and
        // triggers a fetch.
        GK_SavedGame savedGame = GetLoadedSave(SaveGameName);
        
        if (savedGame == null) {
            // stop is true when called again after fetching or resolving. It keeps a missing save
            // from fetching in a loop and instead reports a failure with an empty Error.
            if( stop ) {
                if (_callbackLoadGame != null) {
                    Error error = new Error{};
                    GK_SaveDataLoaded result = new GK_SaveDataLoaded(error);
                    _callbackLoadGame(result);  
                }  
            } else {
                Fetch();
            }
            return;
        }
        
        // Removing before adding keeps exactly one subscription, since HandleActionDataLoaded does
        // not unsubscribe itself and this method can run several times on the same save.
        savedGame.ActionDataLoaded -= HandleActionDataLoaded;
        savedGame.ActionDataLoaded += HandleActionDataLoaded;
        savedGame.LoadData();
    }
    
    void HandleActionDataLoaded (GK_SaveDataLoaded result) {
        if (result.IsSucceeded) {
            B1DebugHelper.Log( "Data loaded. data Length: " + result.SavedGame.Data.Length);
        } else {
            B1DebugHelper.Log( "Failed: " + result.Error.Message);
        }
        // Passes every result on, success or failure, to the callback stored by
        // LoadGameFromiCloud.
        _callbackLoadGame.Invoke(result);
    }
    
    void Fetch() {
        ISN_Logger.Log("Start to fetch games!");
        // Results arrive in HandleActionSavesFetched, which continues the load chain started in
        // LoadGameFromiCloud.
        ISN_GameSaves.ActionSavesFetched += HandleActionSavesFetched;
        ISN_GameSaves.Instance.FetchSavedGames();
    }

    void HandleActionSavesFetched (GK_FetchResult res) {
        ISN_GameSaves.ActionSavesFetched -= HandleActionSavesFetched;
        
        if (res.IsSucceeded) {
            ISN_Logger.Log("Received " + res.SavedGames.Count + " game saves");
            
            foreach (GK_SavedGame savedGame in res.SavedGames) {
                ISN_Logger.Log("The name of the save game " + savedGame.Name);
            }
            
            ISN_Logger.Log("------------------------------------------");
            
            // Cleared so the cache reflects only this fetch. Saves that share a name collect in
            // one list, for example two copies of savedgame1 give that key a list of two.
            GameSaves.Clear();
            foreach(GK_SavedGame savedGame in res.SavedGames) {
                if(!GameSaves.ContainsKey(savedGame.Name)) {
                    GameSaves.Add(savedGame.Name, new List<GK_SavedGame>());
                }
                
                GameSaves[savedGame.Name].Add(savedGame);
            }
            
            ISN_Logger.Log("Check the saves on duplicates");

            // Continues to either conflict resolution or a final load; the load callback is
            // answered from there.
            CheckSavesOnDuplicates();
        } else {
            ISN_Logger.Log("Failed: " + res.Error.Message + " with code " + res.Error.Code);
            
            // A failed fetch ends the chain by reporting the plugin's error to the load callback.
            _callbackLoadGame(new GK_SaveDataLoaded(res.Error));
        }
    }

    void HandleActionSavesResolved (GK_SavesResolveResult res) {
        ISN_GameSaves.ActionSavesResolved -= HandleActionSavesResolved;
        
        if (res.IsSucceeded) {
            ISN_Logger.Log("The conflict is resolved");
            
            // Each resolved save leaves the conflict set. It enters the cache only if its name is
            // not already there, so an existing single entry is kept.
            foreach( var save in res.SavedGames ) {
                SavesConflicts.Remove(save.Name);
                
                if(!GameSaves.ContainsKey(save.Name)) {
                    GameSaves.Add(save.Name, new List<GK_SavedGame>());
                    GameSaves[save.Name].Add(save);
                }
            }
            
            ISN_Logger.Log("------------------------------------------");
            ISN_Logger.Log("Duplicates " + SavesConflicts.Count);
            ISN_Logger.Log("Unique saves " + GameSaves.Count);            
            ISN_Logger.Log("------------------------------------------");
            
            foreach (GK_SavedGame savedGame in res.SavedGames) {
                ISN_Logger.Log("The name of the save game " + savedGame.Name);
            }
            
            // Retries with stop set, so the resolved save is loaded, or a failure is reported if
            // its name is still missing.
            LoadGameFromiCloud( _callbackLoadGame, true );
        } else {
            ISN_Logger.Log("Failed: " + res.Error.Message);
            
            _callbackLoadGame(new GK_SaveDataLoaded(res.Error));
        }
    }
    
    void ResolveConflicts() {
        ISN_Logger.Log("Trying to fix conflicts"); 
        
        // Resolves one conflicting name per call; with none, it goes straight to a final load.
        List<GK_SavedGame> savedGames = GetConflict();
        if( savedGames == null ) {
            ISN_Logger.Log("You don't have any conflicts!"); 

            LoadGameFromiCloud( _callbackLoadGame, true );
            
            return;
        }
        
        // Subscribed before the request so the resolve result is not missed.
        ISN_GameSaves.ActionSavesResolved += HandleActionSavesResolved;	
        
        GK_SavedGame newsStave = null;        
        byte[] newestData = null;
        
        for(int i = 0; i < savedGames.Count; i++) {
            // Keeps the save with the latest ModificationDate. The comparison is strict, so on a
            // tie the earlier save in the list wins. For dates 10:00, 12:00 and 12:00, the first
            // 12:00 save is kept.
            if(newsStave == null || DateTime.Compare(savedGames[i].ModificationDate, newsStave.ModificationDate) > 0) {
                newsStave = savedGames[i];
                newestData = savedGames[i].Data;
            }
        }

        // All conflicting copies are replaced by one save holding the newest copy's data.
        ISN_GameSaves.Instance.ResolveConflictingSavedGames(savedGames, newestData);	
    }
    
    GK_SavedGame GetLoadedSave(string saveGameName) {
        // Returns the first save under the name, which after duplicate checking is the only one.
        return GameSaves.ContainsKey(saveGameName) ? GameSaves[saveGameName][0] : null;
    }
    
    List<GK_SavedGame> GetConflict() {
        List<GK_SavedGame> result = null;
        
        // Returns the first value in dictionary enumeration order, or null when SavesConflicts is
        // empty.
        foreach(var savedGames in SavesConflicts.Values) {
            result = savedGames;
            return result;
        }
        return result;
    }
    
    int GetConflictsCount() {
        ISN_Logger.Log("The total number of duplicates =" + SavesConflicts.Count);
        
        return SavesConflicts.Count;
    }
    
    void CheckSavesOnDuplicates() {
        // Iterates a copy because the loop removes keys from GameSaves, and removing from a
        // dictionary while enumerating it throws.
        Dictionary<string, List<GK_SavedGame>> previousSave = new Dictionary<string, List<GK_SavedGame>>(GameSaves);
        foreach(var save in previousSave) {
            // Names with several saves move to SavesConflicts and leave GameSaves. For example,
            // {savedgame1: [a, b], other: [c]} leaves only other in the cache.
            if(save.Value.Count > 1) {
                if(!SavesConflicts.ContainsKey (save.Key)) {
                    SavesConflicts.Add(save.Key, save.Value);
                }
                GameSaves.Remove(save.Key);
            }
        }
        
        ISN_Logger.Log("------------------------------------------");
        ISN_Logger.Log("Duplicates " + SavesConflicts.Count);
        ISN_Logger.Log("Unique saves " + GameSaves.Count);		
        ISN_Logger.Log("------------------------------------------");
        
        // Either branch ends in LoadGameFromiCloud with stop set, so the fetch is not repeated.
        if (SavesConflicts.Count > 0) {
            ResolveConflicts();
        } else {
            LoadGameFromiCloud( _callbackLoadGame, true );
        }    
    }
}
