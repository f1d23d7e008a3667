using System.Collections.Generic;

/// <summary>
/// What the lobby hands to the game scene (mode, stage, team, auto options) and what the game
/// hands back to the result screen (DataToReward). One plain instance for the whole run, so it
/// outlives every scene load.
/// </summary>
public class B1SceneDataBridge
{
	static B1SceneDataBridge _instance = new B1SceneDataBridge();

	public static B1SceneDataBridge Instance
	{
		get { return _instance; }
	}

	#region Lobby -> Game
	public B1Enums.GameMode startGameMode = B1Enums.GameMode.GAMEMODE_NONE;

	// Adventure stage; conquest mode plays the random adventure stage of its stage data here.
	public uint startAreaIndex;
	public uint startStageLevelDifficultyIndex;
	public uint startStageIndex;

	public int conquestModeStageIndex;
	public int infinityStageIndex;
	public int dailyModeDayOfWeek;
	public int dailyModeDifficultyStageIndex;

	public bool autoSkillCheckStarted;
	public bool autoReplayStarted;
	public bool autoBattleEnabled;
	public bool goldBuffEnabled;

	public B1Enums.TouchType touchType;

	// The team at battle start: slot 0, 1 and 2. ID 0 means the slot was never filled and
	// uint.MaxValue that it is empty.
	public B1SceneDataCharacter leader = new B1SceneDataCharacter();
	public B1SceneDataCharacter secondary = new B1SceneDataCharacter();
	public B1SceneDataCharacter third = new B1SceneDataCharacter();

	// Infinity mode reserve: the owned heroes outside the team, in inventory order; a fallen hero
	// is replaced by the first one.
	public List<B1SceneDataCharacter> candidateCharList = new List<B1SceneDataCharacter>();

	// Adventure stage state before this battle, so the result screen can tell a first clear.
	public bool prevStageRank1Complete;
	public bool prevStageMissionComplete;
	#endregion

	#region Game -> Result
	public bool stageClear;
	public bool stageGiveUp;
	public uint totalGold;
	public uint gold;
	public uint comboBonusGold;
	public uint equipOptionBonusGold;
	public uint maxCombo;
	public uint exp;
	public uint npcKillCount;
	public uint npcSpawnedCount;
	public uint npcAllCount;
	public uint playTimeSec;
	public uint reaminTeamHPPercent;
	public uint skillUseCount;
	public uint monsterKillBySkillCount;
	public uint rewardBoxCount;
	public int gameScore;
	public bool infinityModeGameScoreBest;

	public List<KeyValuePair<B1ItemData, int>> advModeRewardItemList;
	#endregion

	public void DataToGameAdventureMode(int areaIndex, int difficultyIndex, int stageIndex, bool autoSkillCheck, bool autoReplay, bool autoBattle, bool goldBuff)
	{
		startGameMode = B1Enums.GameMode.GAMEMODE_ADVENTURE;
		startAreaIndex = (uint)areaIndex;
		startStageLevelDifficultyIndex = (uint)difficultyIndex;
		startStageIndex = (uint)stageIndex;
		SetOptions(autoSkillCheck, autoReplay, autoBattle, goldBuff);

		B1AdventureModeData adventureMode = MonoSingleton<B1GameClient>.Instance.AdventureMode;
		int rankStyle = adventureMode.GetStageRankStyle(areaIndex, difficultyIndex, stageIndex);
		prevStageRank1Complete = adventureMode.GetRankClearByRankStyle(rankStyle, 0);
		prevStageMissionComplete = adventureMode.GetStageMissionClear(areaIndex, difficultyIndex, stageIndex);

		SetPlayerTeam();
	}

	public void DataToGameInfinityMode(bool autoSkillCheck, bool autoReplay, bool autoBattle, bool goldBuff)
	{
		// An infinity run always starts at the first stage of the table.
		startGameMode = B1Enums.GameMode.GAMEMODE_INFINITY;
		infinityStageIndex = 0;
		SetOptions(autoSkillCheck, autoReplay, autoBattle, goldBuff);

		SetPlayerTeam();

		B1CharacterInvenData charInven = MonoSingleton<B1GameClient>.Instance.CharInven;
		B1PlayerData player = MonoSingleton<B1GameClient>.Instance.Player;
		for (int i = 0; i < charInven.GetCharacterSlotCount(); ++i)
		{
			B1CharacterData charData = charInven.GetCharacterByInvenIndex(i);
			uint tableId = charData.GetTableId();
			if (tableId == player.GetTeamCharacterTableId(0) || tableId == player.GetTeamCharacterTableId(1) || tableId == player.GetTeamCharacterTableId(2))
			{
				continue;
			}

			B1SceneDataCharacter candidate = new B1SceneDataCharacter();
			candidate.SetData(charData, 0);
			candidateCharList.Add(candidate);
		}
	}

	public void DataToGameDailyMode(int dayOfWeek, int difficultyStageIndex, bool autoBattle, bool goldBuff)
	{
		startGameMode = B1Enums.GameMode.GAMEMODE_DAILY;
		dailyModeDayOfWeek = dayOfWeek;
		dailyModeDifficultyStageIndex = difficultyStageIndex;
		SetOptions(false, false, autoBattle, goldBuff);

		SetPlayerTeam();
	}

	/// <summary>
	/// Conquest plays the stage's random adventure level with the conquest team, each hero
	/// starting with the damage it carries in that mode.
	/// </summary>
	public void DataToGameConquestMode(int stageIndex, int advAreaIndex, int advDifficultyIndex, int advStageIndex, bool autoBattle, bool goldBuff)
	{
		startGameMode = B1Enums.GameMode.GAMEMODE_CONQUEST;
		conquestModeStageIndex = stageIndex;
		startAreaIndex = (uint)advAreaIndex;
		startStageLevelDifficultyIndex = (uint)advDifficultyIndex;
		startStageIndex = (uint)advStageIndex;
		SetOptions(false, false, autoBattle, goldBuff);

		candidateCharList.Clear();
		B1ConquestModeData conquestMode = MonoSingleton<B1GameClient>.Instance.ConquestMode;
		B1SceneDataCharacter[] team = { leader, secondary, third };
		for (int i = 0; i < team.Length; ++i)
		{
			uint tableId = conquestMode.GetTeamCharacterTableId(i);
			B1CharacterData charData = (tableId == uint.MaxValue) ? null : MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(tableId);
			team[i].SetData(charData, (charData == null) ? 0 : conquestMode.GetCharacterDamagedHP(tableId));
		}
	}

	/// <summary>
	/// Keeps the battle's result for the result screen and the stage-end request. The gold the
	/// run picked up is both the reported total and the dropped gold the gold buff doubles.
	/// </summary>
	public void DataToReward(bool stageClear, bool rank1Clear, bool rank2Clear, bool rank3Clear, bool missionClear, uint totalGold, uint maxCombo, uint exp, uint npcKillCount, uint npcSpawnedCount, uint npcAllCount, uint playTimeSec, uint reaminTeamHPPercent, uint skillUseCount, uint monsterKillBySkillCount, bool stageGiveUp, uint rewardBoxCount, int gameScore)
	{
		this.stageClear = stageClear;
		this.totalGold = totalGold;
		this.gold = totalGold;
		this.maxCombo = maxCombo;
		this.exp = exp;
		this.npcKillCount = npcKillCount;
		this.npcSpawnedCount = npcSpawnedCount;
		this.npcAllCount = npcAllCount;
		this.playTimeSec = playTimeSec;
		this.reaminTeamHPPercent = reaminTeamHPPercent;
		this.skillUseCount = skillUseCount;
		this.monsterKillBySkillCount = monsterKillBySkillCount;
		this.stageGiveUp = stageGiveUp;
		this.rewardBoxCount = rewardBoxCount;
		this.gameScore = gameScore;

		// Taken before the stage end stores the new best.
		this.infinityModeGameScoreBest = startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY &&
			gameScore > MonoSingleton<B1GameClient>.Instance.InfinityMode.GetBestGameScore();
	}

	/// <summary>
	/// Forgets the last battle's result; the mode and stage chosen stay, so the lobby can reopen
	/// the mode's popup.
	/// </summary>
	public void ClearDataReward()
	{
		stageClear = false;
		stageGiveUp = false;
		totalGold = 0;
		gold = 0;
		comboBonusGold = 0;
		equipOptionBonusGold = 0;
		maxCombo = 0;
		exp = 0;
		npcKillCount = 0;
		npcSpawnedCount = 0;
		npcAllCount = 0;
		playTimeSec = 0;
		reaminTeamHPPercent = 0;
		skillUseCount = 0;
		monsterKillBySkillCount = 0;
		rewardBoxCount = 0;
		gameScore = 0;
		infinityModeGameScoreBest = false;
		advModeRewardItemList = null;
	}

	void SetOptions(bool autoSkillCheck, bool autoReplay, bool autoBattle, bool goldBuff)
	{
		autoSkillCheckStarted = autoSkillCheck;
		autoReplayStarted = autoReplay;
		autoBattleEnabled = autoBattle;
		goldBuffEnabled = goldBuff;
	}

	/// <summary>
	/// The player's team slots 0..2, at full HP, and no reserve.
	/// </summary>
	void SetPlayerTeam()
	{
		candidateCharList.Clear();
		B1PlayerData player = MonoSingleton<B1GameClient>.Instance.Player;
		leader.SetData(player.GetTeamCharacter(0), 0);
		secondary.SetData(player.GetTeamCharacter(1), 0);
		third.SetData(player.GetTeamCharacter(2), 0);
	}
}
