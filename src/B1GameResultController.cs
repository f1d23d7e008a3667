/*
 * Drives the post-battle result popup. EnterResult reads the finished run from B1SceneDataBridge
 * and the game client, fills in the stage name, rank stars, mission, score, gold, kill count and
 * play time, then starts one ProcessExp coroutine per filled party slot to animate its experience
 * bar. It also lays out the reward boxes, picks which buttons to show, and may start an
 * auto-replay countdown that opens the boxes and calls ReplayStage by itself. The buttons lead to
 * GotoHome, NextStage, ReplayStage or GoToLobbyScene, which start a stage through the client or
 * load a scene. OpenAdsPanel chooses an ad reward into _curAdsType, and OnClickAds grants that
 * reward when the ad finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class B1GameResultController : MonoBehaviour
{
	/// <summary>
	/// Groups one party slot's character data with its three UI widgets, so a single ProcessExp
	/// coroutine can animate that slot. It is boxed into StartCoroutine's object argument, so each
	/// coroutine gets its own copy of the struct.
	/// </summary>
	private struct ProcessExpInfo
	{
		public B1SceneDataCharacter character;
		public dfControl progress;
		public dfControl expLabel;
		public dfControl levelLabel;
	}

	/// <summary>
	/// Keys for the ad reward kind held in _curAdsType. OpenAdsPanel sets them and picks analytics
	/// event names from them, and OnClickAds compares them with Equals to decide which reward to
	/// grant.
	/// </summary>
	public const string AdsType_Gold = "Gold";
	public const string AdsType_Cash = "Cash";
	public const string AdsType_Shield = "Shield";
	public const string AdsType_ArcStone = "ArcStone";

	/// <summary>
	/// Item table id and stack count for the ArcStone ad reward. Only the daily-mode branch of
	/// OpenAdsPanel sets them, and OnClickAds reads them when that reward is granted.
	/// </summary>
	private uint _curAdsItemTableId = 0;
	private int _curAdsItemCount = 0;
	[SerializeField]
	private dfControl PopupPanel;
	[SerializeField]
	private dfLabel ComboTitle;
	[SerializeField]
	private dfLabel ComboCount;
	[SerializeField]
	private dfControl RankPanel;//3개 랭크 판넬
	[SerializeField]
	private dfControl BattleResult;//전투결과 Clear/GameOver
	[SerializeField]
	private dfLabel StageNameLabel;//스테이지 이름
	[SerializeField]
	private dfSprite Rank1Sprite;
	[SerializeField]
	private dfSprite Rank2Sprite;
	[SerializeField]
	private dfSprite Rank3Sprite;

	[SerializeField]
	B1UIPopupCharAnalysisIdentity popupCharAnalIdentity = null;

	[SerializeField]
	private dfControl RankGoalPanel;//3개랭크 대한 설명(라벨)
	[SerializeField]
	private dfLabel RankGoalDescLabel;//Label


	[SerializeField]
	private dfControl MissionPanel;//미션보상 판넬
	[SerializeField]
	private dfLabel MissionTitleLabel;//임무안내, 임무실패
	[SerializeField]
	private dfLabel MissionDescLabel;//임무내용설명
	[SerializeField]
	private dfSprite MissionRewardCheck;//미션체크
	[SerializeField]
	private dfSprite MissionRewardIcon;//미션보상 아이콘(gold , key)
	[SerializeField]
	private dfLabel MissionRewardCountLabel;//미션보상 개수


	[SerializeField]
	private dfLabel GameScoreLabel;//무한 모드 전투 점수.

	[SerializeField]
	private dfLabel NPCKillTitleLabel;//정예적속임수 처치 제목
	[SerializeField]
	private dfLabel NPCKillCountLabel;//정예적 속임수 처치수
	[SerializeField]
	private dfLabel PlayTimeTitleLabel;//전투시간 제목
	[SerializeField]
	private dfLabel PlayTimeLabel;//전투시간
	[SerializeField]
	private dfLabel PlayerLevelLabel;//케릭터 레벨
	[SerializeField]
	private dfControl PlayerLevelExpProgress;
	[SerializeField]
	private dfControl PlayerLevelExpProgressLabel;
	[SerializeField]
	private dfLabel PlayerExpObtainTitleLabel;//획득Exp 제목
	[SerializeField]
	private dfLabel PlayerExpObtainCountLabel;//획득Exp 수치
	[SerializeField]
	private dfLabel PlayerExpObtainUnitLael;//Exp 단위표시
	[SerializeField]
	private dfLabel GoldAcquireCountLabel;//골드

	[SerializeField]
	private dfLabel ComboBonusGoldCount;
	[SerializeField]
	private dfLabel EquipOptionBonusGoldCount;


	[SerializeField]
	private GameObject LeaderObj;//플레이어
	[SerializeField]
	private dfControl Exp_Leader_Img;
	[SerializeField]
	private dfControl Exp_Leader_Progress;
	[SerializeField]
	private dfControl Exp_Leader_Progress_Exp;
	[SerializeField]
	private dfControl Exp_Leader_Level;
	[SerializeField]
	private dfControl Exp_Leader_GainExp;
	[SerializeField]
	private GameObject SecondaryObj;//플레이어
	[SerializeField]
	private dfControl Exp_Secondary_Img;
	[SerializeField]
	private dfControl Exp_Secondary_Progress;
	[SerializeField]
	private dfControl Exp_Secondary_Progress_Exp;
	[SerializeField]
	private dfControl Exp_Secondary_Level;
	[SerializeField]
	private dfControl Exp_Secondary_GainExp;
	[SerializeField]
	private GameObject ThirdObj;//플레이어
	[SerializeField]
	private dfControl Exp_Third_Img;
	[SerializeField]
	private dfControl Exp_Third_Progress;
	[SerializeField]
	private dfControl Exp_Third_Progress_Exp;
	[SerializeField]
	private dfControl Exp_Third_Level;
	[SerializeField]
	private dfControl Exp_Third_GainExp;
	[SerializeField]
	private dfControl[] RewardInvenList;
	[SerializeField]
	private dfControl OkBtn;//확인
	[SerializeField]
	private dfControl ReplayBtn;
	[SerializeField]
	private dfControl NextStageBtn;

	[SerializeField]
	private dfControl GrowthGuideBtn;

	[SerializeField]
	private dfControl OpenRewardBox_Btn;//보상받기
	[SerializeField]
	private B1LoadingScreen LodingScreen;
	[SerializeField]
	private GameObject Eff_FirstCharLevelup_Position;
	[SerializeField]
	private GameObject Eff_SecondCharLevelup_Position;
	[SerializeField]
	private GameObject Eff_ThirdCharLevelup_Position;

	public dfControl AutoReplayPanel;
	public dfLabel AutoReplayCountLabel;
	public dfControl AutoReplayBG;
	public dfLabel AutoReplayDesc;

	/// <summary>
	/// True while this result screen runs the auto-replay countdown. It hides every action button
	/// in EnterResult, hides the growth guide button, and keeps OkBtn and the replay/next buttons
	/// hidden after OpenRewardBox.
	/// </summary>
	private bool _autoReplayBuffEnabled = false;

	/// <summary>
	/// Starts as the gold type, so analytics and OnClickAds see a valid value even before
	/// OpenAdsPanel has run.
	/// </summary>
	private string _curAdsType = AdsType_Gold;
	[SerializeField]
	private dfPanel AdsPanel;
	[SerializeField]
	private dfSprite Ads_IconSprite;
	[SerializeField]
	private dfLabel Ads_RewardDescLabel;
	[SerializeField]
	private dfLabel Ads_Desc;
	[SerializeField]
	private dfButton Ads_Btn;

	[SerializeField]
	private int ExpPerSec;
	/// <summary>
	/// Shared by every ProcessExp coroutine that is still running. Once SkipProcessExp sets it,
	/// each of them jumps to its final level and exp on its next frame and then ends.
	/// </summary>
	private bool isSkipProcessExp = false;
	private bool isProcessOpenRewardBox = false;
	
	private float GachaResultDelayTime = 0.5f;
	private float ScreenEffectTimeScale = 1.25f;

	/// <summary>
	/// Incremented only in the daily-mode first-offer branch of OpenAdsPanel. The ArcStone offer is
	/// therefore shown once at most, and later openings fall through to the gold/shield/cash
	/// choice.
	/// </summary>
	private int _adsPanelOpenCount = 0;





	/// <summary>
	/// Fills a progress bar and its percentage label with the exp earned inside the current level.
	/// When either value is zero the bar and label show zero. Per the existing comment, a top-level
	/// character has needExp 0, so its bar reads empty and not full.
	/// </summary>
	private void SetExp(dfControl progress, dfControl expLabel, int needExp, int exp)
	{
		if (needExp == 0 || exp == 0)		//needExp가 0이 된다는건 레벨이 가장 높은 레벨이라는 뜻임. 그 아이는 NextExp를 0으로 세팅함.
		{
			(progress as dfProgressBar).Value = 0.0f;

			B1GlobalHelper.SetText(expLabel, "0%", true);
		}
		else
		{
			// Example: exp 40 with needExp 160 gives 0.25. The label receives 2500 (the ratio
			// scaled by 10000) with 2 as the second argument.
			float Temp = (float)exp / (float)needExp;
			// A ratio above 1 keeps only its fractional part, so exp 150 against need 100 shows
			// 0.5. A ratio of exactly 1.0 is not above 1, so it stays as a full bar.
			if (Temp > 1.0f)
				Temp -= Mathf.Floor(Temp);

			(progress as dfProgressBar).Value = Temp;
			
			B1GlobalHelper.SetText(expLabel, B1StringHelper.CriticalRatioString((int)(Temp * 10000), 2), true);
		}
	}

	/// <summary>
	/// GotoHome and NextStage call this before they leave the screen, so any exp animation still
	/// running finishes on its next frame.
	/// </summary>
	private void SkipProcessExp()
	{
		isSkipProcessExp = true;
	}

	/// <summary>
	/// Animates one character's bar from its pre-battle exp to its current saved exp. It works in
	/// cumulative exp, meaning the accumulated requirement of all earlier levels plus the exp
	/// inside the level. Each frame adds (EndExp - StartExp) * deltaTime, so the animation lasts
	/// about one second whatever the gain. It moves up one level whenever the running total passes
	/// the next threshold.
	/// </summary>
	private IEnumerator ProcessExp(ProcessExpInfo expInfo)
	{
		uint ID = expInfo.character.ID;
		uint enchantID = B1DataNodeHelper.GetCharacterTableStatusTableID(ID);
		int startLevel = expInfo.character.startLevel;
		// The start point is turned into cumulative exp, so it can be compared against accumulated
		// level thresholds.
		float StartExp = expInfo.character.startExp + B1DataNodeHelper.GetCharacterStatusTableNeedExpAccum(enchantID, startLevel);		//지난 레벨들+시작경험치합친 값이기 때문에 needExpAccum도 더해줌.

		B1CharacterData itemCharacter = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(ID);
		// The end point comes from the character as it is stored in the inventory now, which
		// already includes this battle's exp. When no inventory character exists, the end equals
		// the start and the method returns at once.
		float EndExp = itemCharacter == null ? StartExp : itemCharacter.GetExp() + B1DataNodeHelper.GetCharacterStatusTableNeedExpAccum(enchantID, (ushort)itemCharacter.GetLevel());
		// With no exp gained there is no animation, and the bar keeps the values that EnterResult
		// drew.
		if (StartExp == EndExp)
			yield break;

		int needExp = B1DataNodeHelper.GetCharacterStatusTableNeedExpAccum(enchantID, startLevel);
		// The level-up effect and sound play once, right at the start, whenever the final level is
		// above the start level, and not at the frame where the bar crosses. The effect is placed
		// at this slot's marker by comparing the character reference with the bridge's leader,
		// secondary and third.
		if (startLevel < itemCharacter.GetLevel()) {
			GameObject obj = B1ObjectHelper.gCacheManager.InitialObject(B1ObjectHelper.gValue.Eff_CharLevelup, Vector3.zero, Quaternion.identity);
			if (expInfo.character == B1SceneDataBridge.Instance.leader) {
				B1GlobalStaticValue.TempVector3 = Eff_FirstCharLevelup_Position.transform.position;
				obj.transform.position = B1GlobalStaticValue.TempVector3;
			} else if (expInfo.character == B1SceneDataBridge.Instance.secondary) {
				B1GlobalStaticValue.TempVector3 = Eff_SecondCharLevelup_Position.transform.position;
				obj.transform.position = B1GlobalStaticValue.TempVector3;
			} else if (expInfo.character == B1SceneDataBridge.Instance.third) {
				B1GlobalStaticValue.TempVector3 = Eff_ThirdCharLevelup_Position.transform.position;
				obj.transform.position = B1GlobalStaticValue.TempVector3;
			}

			MonoSingleton<B1SoundManager>.Instance.PlaySound("Levelup");
		}

		B1DataNode charNode = B1DataNodeHelper.GetCharacterStatusTableCharNode(enchantID);
		bool isEnd = false;
		float currExp = StartExp;
		int currLevel = startLevel;
		// This is the whole gain, used as a per-second rate. Example: a gain of 300 at 60 fps adds
		// about 5 per frame and ends after about one second.
		float expPerSec = EndExp - StartExp;

		while (!isEnd)
		{
			// The coroutine waits one frame before its first step, so the bars first show the
			// state that EnterResult drew.
			yield return B1GlobalStaticValue.frameWait;

			currExp += expPerSec * Time.deltaTime;

			B1DataNode charLevelUpDataNode = B1DataNodeHelper.GetCharacterStatusTableCharLevelNode(charNode, currLevel);
			needExp = B1DataNodeHelper.GetCharacterStatusTableNeedExp(charLevelUpDataNode);
			int needExpLevel = B1DataNodeHelper.GetCharacterStatusTableNeedExpAccum(enchantID, currLevel);
			// The code moves up at most one level per frame. If one frame's step crosses two
			// thresholds, the next frame moves up the second level.
			if (currExp >= needExp + needExpLevel) {
				currLevel++;

				charLevelUpDataNode = B1DataNodeHelper.GetCharacterStatusTableCharLevelNode(charNode, currLevel);
				needExp = B1DataNodeHelper.GetCharacterStatusTableNeedExp(charLevelUpDataNode);
				needExpLevel = B1DataNodeHelper.GetCharacterStatusTableNeedExpAccum(enchantID, currLevel);
			}
			// A zero requirement marks the top level, so the loop stops there even if EndExp has
			// not been reached.
			if (needExp == 0)
				isEnd = true;

			// When skipping, the code jumps straight to the saved level and end exp. needExp is
			// re-read from the level node of the last frame, while the accumulated threshold uses
			// the final level.
			if (isSkipProcessExp) {
				currExp = EndExp;
				isEnd = true;
				currLevel = itemCharacter.GetLevel();
				needExp = B1DataNodeHelper.GetCharacterStatusTableNeedExp(charLevelUpDataNode);
				needExpLevel = B1DataNodeHelper.GetCharacterStatusTableNeedExpAccum(enchantID, currLevel);
			}
			B1GlobalHelper.SetText(expInfo.levelLabel, B1StringHelper.LevelString(currLevel), true);
			// The label shows the level as it stands now, and the bar gets only the exp above the
			// current level's accumulated threshold.
			SetExp(expInfo.progress, expInfo.expLabel, needExp, (int)(currExp - needExpLevel));

			// Clamps the last step so the total cannot run past the saved value.
			if (currExp >= EndExp) {
				currExp = EndExp;
				isEnd = true;
			}
		}
	}

	void Awake()
	{
	}

	/// <summary>
	/// Reports whether the result popup panel is shown.
	/// </summary>
	public bool IsVisible()
	{
		return PopupPanel.IsVisible;
	}

	/// <summary>
	/// Builds the whole result screen from the run data in B1SceneDataBridge. It must be called
	/// after the battle has ended and the client's character and player data have been updated,
	/// because the exp animation and the labels read those current values.
	/// </summary>
	public void EnterResult()
	{
		gameObject.SetActive(true);
		B1GlobalHelper.SetEnable(PopupPanel, true);
		B1GlobalHelper.SetVisible(PopupPanel, true);

		// Cleared before the mode checks, so a mode without auto-replay logic leaves the countdown
		// off.
		_autoReplayBuffEnabled = false;

		// In adventure mode a running auto-replay uses up one count. The countdown continues only
		// if the stage was cleared, at least one count is left and the move controller still
		// allows auto-replay. Without auto-replay the count is reset to 0.
		if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE) {
			if (B1SceneDataBridge.Instance.autoReplayStarted) {
				MonoSingleton<B1GameClient>.Instance.AdventureMode.DecreaseAutoReplayCount();
				_autoReplayBuffEnabled = B1SceneDataBridge.Instance.stageClear &&
				MonoSingleton<B1GameClient>.Instance.AdventureMode.GetAutoReplayCount() >= 1 &&
				B1ObjectHelper.gMoveController.GetAutoReplayEnabled();
			} else {
				_autoReplayBuffEnabled = false;
				MonoSingleton<B1GameClient>.Instance.AdventureMode.SetAutoReplayCount(0);
			}
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY) {
			// Infinity mode does the same but does not require a clear, and it writes the
			// resulting flag back into the mode's auto-replay state.
			if (B1SceneDataBridge.Instance.autoReplayStarted) {
				MonoSingleton<B1GameClient>.Instance.InfinityMode.DecreaseAutoReplayCount();
				_autoReplayBuffEnabled = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetAutoReplayCount() >= 1 &&
				B1ObjectHelper.gMoveController.GetAutoReplayEnabled();
				MonoSingleton<B1GameClient>.Instance.InfinityMode.SetAutoReplayEnabled(_autoReplayBuffEnabled);
			} else {
				MonoSingleton<B1GameClient>.Instance.InfinityMode.SetAutoReplayEnabled(false);
				MonoSingleton<B1GameClient>.Instance.InfinityMode.SetAutoReplayCount(0);
			}
		}

		AutoReplayPanel.IsVisible = _autoReplayBuffEnabled;
		if (_autoReplayBuffEnabled) {
			// The coroutine is started by name so that OnClickAutoRplayBG can stop it with the
			// string form of StopCoroutine.
			StartCoroutine("AutoReplayProcess");
		}



		B1GlobalHelper.SetText(ComboCount, B1SceneDataBridge.Instance.maxCombo.ToString(), true);
		// The result headline is a system message that depends only on whether the stage was
		// cleared.
		if (B1SceneDataBridge.Instance.stageClear) {
			string msgComboclear = B1DataNodeHelper.GetSystemMessage(711);
			B1GlobalHelper.SetText(BattleResult, msgComboclear, true);
		} else {
			string msgComboGameOver = B1DataNodeHelper.GetSystemMessage(712);
			B1GlobalHelper.SetText(BattleResult, msgComboGameOver, true);
		}

		// The stage title is built per mode. Modes not listed below leave it as an empty string.
		string stageName = string.Empty;
		if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE) {
			stageName = B1DataNodeHelper.GetAdventureModeStageName((ushort)B1SceneDataBridge.Instance.startAreaIndex, B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, (ushort)B1SceneDataBridge.Instance.startStageIndex);
			string difficulty;
			// Difficulty indexes 0, 1 and 2 each have their own message, and any other index falls
			// back to the message for index 0.
			if (B1SceneDataBridge.Instance.startStageLevelDifficultyIndex == 0) {				
				difficulty = B1DataNodeHelper.GetSystemMessage(9554); 
			}
			else if (B1SceneDataBridge.Instance.startStageLevelDifficultyIndex == 1) {
				difficulty = B1DataNodeHelper.GetSystemMessage(9555); 
			}
			else if (B1SceneDataBridge.Instance.startStageLevelDifficultyIndex == 2) {
				difficulty = B1DataNodeHelper.GetSystemMessage(9556); 
			}
            else {
				difficulty = B1DataNodeHelper.GetSystemMessage(9554);
			}
			// The title reads as the difficulty text, one space, then the stage name.
			stageName = B1StringHelper.StrBuilder.Append(difficulty).Append(" ").Append(stageName).ToString();
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST) {
			B1DataNode stage = B1DataNodeHelper.GetConquestModeTableStageNode(B1SceneDataBridge.Instance.conquestModeStageIndex);
			stageName = B1DataNodeHelper.GetConquestModeTableStageName(stage);
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_DAILY) {
			B1DataNode DayNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(B1SceneDataBridge.Instance.dailyModeDayOfWeek);
			B1DataNode stage = B1DataNodeHelper.GetDailyModeTableDayDifficultyNode(DayNode, B1SceneDataBridge.Instance.dailyModeDifficultyStageIndex);
			stageName = B1DataNodeHelper.GetDailyModeTableStageName(stage);
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY) {
			B1DataNode stage = B1DataNodeHelper.GetInfinityModeTableStageNode(B1SceneDataBridge.Instance.infinityStageIndex);
			stageName = B1DataNodeHelper.GetInfinityModeTableStageName(stage);
		}
        B1GlobalHelper.SetText(StageNameLabel, stageName, true);

		// Both first-clear flags are reset on every entry, and only the adventure branch below can
		// set them again.
		B1GlobalStaticValue.AdvModeLastPlayStageFirstClear = false;
		B1GlobalStaticValue.AdvModeLastPlayStageFirstClearForRequestReview = false;
		if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE) {
			// The rank count and rank style are looked up for the stage that was just played. The
			// style then selects which clear state each of the three stars reads.
			int rankCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageRankCount((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, (int)B1SceneDataBridge.Instance.startStageIndex); //도전과제가 몇개인지 얻어옴
			int rankStyle = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageRankStyle((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, (int)B1SceneDataBridge.Instance.startStageIndex);	//도전과제의 종류.
			bool rank1Complete = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetRankClearByRankStyle(rankStyle, 0);
			bool rank2Complete = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetRankClearByRankStyle(rankStyle, 1);
			bool rank3Complete = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetRankClearByRankStyle(rankStyle, 2);

			Rank1Sprite.Color = rank1Complete ? Color.white : Color.black;//성을 달성했으면 성채우기. 아니면 까맣게.
			Rank2Sprite.Color = rank2Complete ? Color.white : Color.black;
			Rank3Sprite.Color = rank3Complete ? Color.white : Color.black;
			// A first clear means rank 1 was not done before this run and the stage was cleared
			// now.
			if (!B1SceneDataBridge.Instance.prevStageRank1Complete && B1SceneDataBridge.Instance.stageClear) {
				B1GlobalStaticValue.AdvModeLastPlayStageFirstClear = true;
				B1GlobalStaticValue.AdvModeLastPlayStageFirstClearForRequestReview = true;
			}
			B1DataNode curData = B1DataNodeHelper.GetAdventureModeStageNode(B1SceneDataBridge.Instance.startAreaIndex, B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, B1SceneDataBridge.Instance.startStageIndex);
			// For each rank, the system message is formatted with its goal number and prefixed
			// with a filled or an empty grade icon depending on completion. Ranks 1 and 2 end with
			// four spaces as a separator, and rank 3 does not.
			int Rank1Note = B1DataNodeHelper.GetIntAttribute(curData, "Rank1Goal");//1랭크 도전과제의 몇 % 이상 클리어
			uint Rank1NoteDesc = B1DataNodeHelper.GetUIntAttribute(curData, "Rank1DescLinkID");//1랭크 도전과제 설명
			string Rank1NoteDescReal = B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(Rank1NoteDesc), new string[] { Rank1Note.ToString() });
			if (rank1Complete) {
				Rank1NoteDescReal = B1StringHelper.StrBuilder.Append(B1GlobalStaticValue.Icon_Grade1).Append(Rank1NoteDescReal).Append("    ").ToString();
			} else {
				Rank1NoteDescReal = B1StringHelper.StrBuilder.Append(B1GlobalStaticValue.Icon_GradeOf1).Append(Rank1NoteDescReal).Append("    ").ToString();
			}

			int Rank2Note = B1DataNodeHelper.GetIntAttribute(curData, "Rank2Goal");//2랭크 도전과제의 몇 % 이상 클리어
			uint Rank2NoteDesc = B1DataNodeHelper.GetUIntAttribute(curData, "Rank2DescLinkID");//2랭크 도전과제 설명
			string Rank2NoteDescReal = B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(Rank2NoteDesc), new string[] { Rank2Note.ToString() });
			if (rank2Complete) {
				Rank2NoteDescReal = B1StringHelper.StrBuilder.Append(B1GlobalStaticValue.Icon_Grade1).Append(Rank2NoteDescReal).Append("    ").ToString();
			} else {
				Rank2NoteDescReal = B1StringHelper.StrBuilder.Append(B1GlobalStaticValue.Icon_GradeOf1).Append(Rank2NoteDescReal).Append("    ").ToString();
			}

			int Rank3Note = B1DataNodeHelper.GetIntAttribute(curData, "Rank3Goal");//3랭크 도전과제의 몇 % 이상 클리어
			uint Rank3NoteDesc = B1DataNodeHelper.GetUIntAttribute(curData, "Rank3DescLinkID");//3랭크 도전과제 설명
			string Rank3NoteDescReal = B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(Rank3NoteDesc), new string[] { Rank3Note.ToString() });
			if (rank3Complete) {
				Rank3NoteDescReal = B1StringHelper.StrBuilder.Append(B1GlobalStaticValue.Icon_Grade1).Append(Rank3NoteDescReal).ToString();
			} else {
				Rank3NoteDescReal = B1StringHelper.StrBuilder.Append(B1GlobalStaticValue.Icon_GradeOf1).Append(Rank3NoteDescReal).ToString();
			}

			RankGoalDescLabel.Text = B1StringHelper.StrBuilder.Append(Rank1NoteDescReal).Append(Rank2NoteDescReal).Append(Rank3NoteDescReal).ToString();


			// The condition below reduces to the mission not having been completed before this
			// run. The panel therefore shows for both a new success and a failure, and stays
			// hidden once the mission was done in an earlier run.
			bool isStageMissionClear = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageMissionClear((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, (int)B1SceneDataBridge.Instance.startStageIndex);
			if (((isStageMissionClear && !B1SceneDataBridge.Instance.prevStageMissionComplete)) ||
				((!isStageMissionClear && !B1SceneDataBridge.Instance.prevStageMissionComplete))) {
				MissionPanel.IsVisible = true;
				int Mission = B1DataNodeHelper.GetIntAttribute(curData, "MissionGoal");//미션 몬스터 잡을개수
				int MissionRewardCount = B1DataNodeHelper.GetIntAttribute(curData, "MissionRewardCount");//미션 포인트
				int MissionRewardType = B1DataNodeHelper.GetIntAttribute(curData, "MissionRewardType");//미션 보상 타입
				uint MissionDesc = B1DataNodeHelper.GetUIntAttribute(curData, "MissionDescLinkID");//미션 설명
				string MissionDescReal = B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(MissionDesc), new string[] { Mission.ToString() });
				// Reward type values 1, 2 and 3 choose the icon. Any other value leaves the sprite
				// as it was.
				uint MissionRewardTypeGold = 1;
				uint MissionRewardTypeKey = 2;
				uint MissionRewardTypeNone = 3;
				if (MissionRewardType == MissionRewardTypeGold) {
					MissionRewardIcon.SpriteName = "icon_gold";
				} else if (MissionRewardType == MissionRewardTypeKey) {
					MissionRewardIcon.SpriteName = "icon_key";
				} else if (MissionRewardType == MissionRewardTypeNone) {	//보상없음
					MissionRewardIcon.SpriteName = string.Empty;
				}
				// The count is shown as "x" followed by the number, even when the type means no
				// reward.
				MissionRewardCountLabel.Text = B1StringHelper.StrBuilder.Append("x").Append(MissionRewardCount).ToString();
				MissionRewardCheck.IsVisible = isStageMissionClear;

				MissionDescLabel.Text = MissionDescReal;

				// Inside this branch the test reduces to whether the mission is cleared now: a
				// yellow title for a new success, and a red title otherwise.
				if (isStageMissionClear && !B1SceneDataBridge.Instance.prevStageMissionComplete) {
					//처음 달성
					string Guide = B1DataNodeHelper.GetSystemMessage(1171);//임무안내
					MissionTitleLabel.Text = Guide;
					MissionTitleLabel.Color = Color.yellow;
				} else {
					string Failed = B1DataNodeHelper.GetSystemMessage(1172);//실패
					MissionTitleLabel.Text = Failed;
					MissionTitleLabel.Color = Color.red;
				}
			} else {
				//미션에 이미 성공했었다면 미션 판넬을 숨김.
				MissionPanel.IsVisible = false;
				// With the mission panel hidden, the rank panel is anchored to the vertical center
				// to fill the space.
				RankPanel.Anchor = dfAnchorStyle.CenterVertical;
			}
			GameScoreLabel.IsVisible = false;
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY) {
			MissionPanel.IsVisible = false;
			RankPanel.Anchor = dfAnchorStyle.CenterVertical;
			RankGoalPanel.IsVisible = false;

			// Infinity stars compare this score with the best score. Both are clamped to at least
			// 1, so the division never divides by zero. Example: best 1000 and current 800 give
			// 0.8, which lights stars 1 and 2 but not star 3.
			int bestGameScore = Mathf.Max(MonoSingleton<B1GameClient>.Instance.InfinityMode.GetBestGameScore(), 1);
			int currentGameScore = Mathf.Max(B1GlobalHelper.ScoreObject.GameScore, 1);
			float ratio = (float)currentGameScore / (float)bestGameScore;

			Rank1Sprite.Color = ratio >= 0.5f ? Color.white : Color.black;
			Rank2Sprite.Color = ratio >= 0.75f ? Color.white : Color.black;
			Rank3Sprite.Color = ratio >= 1.0f ? Color.white : Color.black;

			GameScoreLabel.IsVisible = true;
			// A new best adds a title line above the score. The shown number comes from the
			// bridge's gameScore, while the stars use ScoreObject.GameScore.
			if (B1SceneDataBridge.Instance.infinityModeGameScoreBest) {
				string bestScoreTitle = B1DataNodeHelper.GetSystemMessage(1173);
				string scoreUnit = B1DataNodeHelper.GetSystemMessage(1174);

				GameScoreLabel.Text = B1StringHelper.StrBuilder.Append(bestScoreTitle).Append("\n").Append(B1SceneDataBridge.Instance.gameScore).Append(scoreUnit).ToString();
			} else {
				string scoreUnit = B1DataNodeHelper.GetSystemMessage(1174);
				GameScoreLabel.Text = B1StringHelper.StrBuilder.Append(B1SceneDataBridge.Instance.gameScore).Append(scoreUnit).ToString();
			}
			
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_DAILY) {
			MissionPanel.IsVisible = false;
			RankPanel.Anchor = dfAnchorStyle.CenterVertical;
			RankGoalPanel.IsVisible = false;

			// Daily stars need a clear plus at least 1, 3 or 5 reward boxes. Example: 4 boxes on a
			// clear light two stars, and any failure lights none.
			Rank1Sprite.Color = B1GlobalHelper.ScoreObject.RewardBoxCount >= 1 && B1SceneDataBridge.Instance.stageClear ? Color.white : Color.black;
			Rank2Sprite.Color = B1GlobalHelper.ScoreObject.RewardBoxCount >= 3 && B1SceneDataBridge.Instance.stageClear ? Color.white : Color.black;
			Rank3Sprite.Color = B1GlobalHelper.ScoreObject.RewardBoxCount >= 5 && B1SceneDataBridge.Instance.stageClear ? Color.white : Color.black;

			GameScoreLabel.IsVisible = false;
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST) {
			MissionPanel.IsVisible = false;
			RankPanel.Anchor = dfAnchorStyle.CenterVertical;
			RankGoalPanel.IsVisible = false;

			// Conquest uses the same 1/3/5 box thresholds as daily mode.
			Rank1Sprite.Color = B1GlobalHelper.ScoreObject.RewardBoxCount >= 1 && B1SceneDataBridge.Instance.stageClear ? Color.white : Color.black;
			Rank2Sprite.Color = B1GlobalHelper.ScoreObject.RewardBoxCount >= 3 && B1SceneDataBridge.Instance.stageClear ? Color.white : Color.black;
			Rank3Sprite.Color = B1GlobalHelper.ScoreObject.RewardBoxCount >= 5 && B1SceneDataBridge.Instance.stageClear ? Color.white : Color.black;

			GameScoreLabel.IsVisible = false;
		} else {
            MissionPanel.IsVisible = false;
			RankPanel.Anchor = dfAnchorStyle.CenterVertical;
			RankGoalPanel.IsVisible = false;

			// Every other mode lights all three stars unconditionally.
			Rank1Sprite.Color = Color.white;
			Rank2Sprite.Color = Color.white;
			Rank3Sprite.Color = Color.white;

			GameScoreLabel.IsVisible = false;
		}


		// Player exp is taken from the stage tables only on a clear. Infinity mode and failed runs
		// stay at 0.
		int acquireExp = 0;
		if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE && B1SceneDataBridge.Instance.stageClear) {
			acquireExp = (int)B1DataNodeHelper.GetAdventureModePlayerExp((ushort)B1SceneDataBridge.Instance.startAreaIndex, (ushort)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, (ushort)B1SceneDataBridge.Instance.startStageIndex);
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST && B1SceneDataBridge.Instance.stageClear) {
			B1DataNode stage = B1DataNodeHelper.GetConquestModeTableStageNode(B1SceneDataBridge.Instance.conquestModeStageIndex);
			acquireExp = B1DataNodeHelper.GetConquestModeTablePlayerEXP(stage);
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_DAILY) {
			if (B1SceneDataBridge.Instance.stageClear) {
				B1DataNode DayNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(B1SceneDataBridge.Instance.dailyModeDayOfWeek);
				B1DataNode stage = B1DataNodeHelper.GetDailyModeTableDayDifficultyNode(DayNode, B1SceneDataBridge.Instance.dailyModeDifficultyStageIndex);
				acquireExp = B1DataNodeHelper.GetDailyModeTablePlayerEXP(stage);
			}
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY) {
			if (B1SceneDataBridge.Instance.stageClear) {
				acquireExp = 0;
			}
		}


		// The player level bar shows the client's current level and exp. acquireExp only appears
		// as the "+N" label and is not added here.
		int playerLevel = MonoSingleton<B1GameClient>.Instance.Player.GetLevel();
		int playerExp = MonoSingleton<B1GameClient>.Instance.Player.GetExp();
		int playerNeedExp = B1DataNodeHelper.GetPlayerLevelTableNeedExp(playerLevel);

		string levelStr = B1DataNodeHelper.GetSystemMessage(1175);		//레벨
		B1GlobalHelper.SetText(PlayerLevelLabel, B1StringHelper.StrBuilder.Append(levelStr).Append(playerLevel).ToString(), true);
		SetExp(PlayerLevelExpProgress, PlayerLevelExpProgressLabel, playerNeedExp, playerExp);
		B1GlobalHelper.SetText(PlayerExpObtainCountLabel, B1StringHelper.StrBuilder.Append("+").Append(acquireExp).ToString(), true);
		string playTime = B1GlobalHelper.TimeString(B1SceneDataBridge.Instance.playTimeSec);
		B1GlobalHelper.SetText(PlayTimeLabel, playTime, true);

		
		// Gold is doubled only for display while the gold buff is on. The combo and equipment
		// bonus gold are shown as they are.
		uint gold = B1SceneDataBridge.Instance.gold;
		if (MonoSingleton<B1GameClient>.Instance.Player.GetGoldBuffEnabled()) {
			gold *= 2;
		}
		B1GlobalHelper.SetText(GoldAcquireCountLabel, B1StringHelper.StrBuilder.Append("+").Append(gold).ToString(), true);
		B1GlobalHelper.SetText(ComboBonusGoldCount, B1StringHelper.StrBuilder.Append("+").Append(B1SceneDataBridge.Instance.comboBonusGold).ToString(), true);
		B1GlobalHelper.SetText(EquipOptionBonusGoldCount, B1StringHelper.StrBuilder.Append("+").Append(B1SceneDataBridge.Instance.equipOptionBonusGold).ToString(), true);

		// Infinity shows the raw kill count, and other modes let the helper format it with the
		// spawned and total counts.
		if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY) {
			NPCKillCountLabel.Text = B1SceneDataBridge.Instance.npcKillCount.ToString();
		} else {
			B1GlobalHelper.NPCKillCountString(NPCKillCountLabel,
											B1SceneDataBridge.Instance.stageClear,
											B1SceneDataBridge.Instance.npcKillCount,
											B1SceneDataBridge.Instance.npcSpawnedCount,
											B1SceneDataBridge.Instance.npcAllCount);
		}

		// A slot counts as filled when its ID is neither 0 nor uint.MaxValue, and an empty slot's
		// row is hidden. The level and bar start from the pre-battle values, and every slot shows
		// the same bridge exp value as its gain.
		if (B1SceneDataBridge.Instance.leader.ID > 0 && B1SceneDataBridge.Instance.leader.ID != uint.MaxValue) {
			LeaderObj.SetActive(true);
			B1GlobalHelper.SetImage(Exp_Leader_Img, B1DataNodeHelper.GetCharacterIconName(B1SceneDataBridge.Instance.leader.ID));
			B1GlobalHelper.SetText(Exp_Leader_Level, B1StringHelper.LevelString(B1SceneDataBridge.Instance.leader.startLevel), true);
			B1GlobalHelper.SetText(Exp_Leader_GainExp, B1StringHelper.StrBuilder.Append("EXP +").Append(B1SceneDataBridge.Instance.exp).ToString(), true);
			B1DataNode curNode = B1DataNodeHelper.GetCharacterStatusTableCharNode(B1SceneDataBridge.Instance.leader.ID);
			B1DataNode curLevelNode = B1DataNodeHelper.GetCharacterStatusTableCharLevelNode(curNode, B1SceneDataBridge.Instance.leader.startLevel);
			int NeedExp = B1DataNodeHelper.GetCharacterStatusTableNeedExp(curLevelNode);
			SetExp(Exp_Leader_Progress, Exp_Leader_Progress_Exp, NeedExp, B1SceneDataBridge.Instance.leader.startExp);
		} else {
			LeaderObj.SetActive(false);
		}

		if (B1SceneDataBridge.Instance.secondary.ID > 0 && B1SceneDataBridge.Instance.secondary.ID != uint.MaxValue) {
			SecondaryObj.SetActive(true);
			B1GlobalHelper.SetImage(Exp_Secondary_Img, B1DataNodeHelper.GetCharacterIconName(B1SceneDataBridge.Instance.secondary.ID));
			B1GlobalHelper.SetText(Exp_Secondary_Level, B1StringHelper.LevelString(B1SceneDataBridge.Instance.secondary.startLevel), true);
			B1GlobalHelper.SetText(Exp_Secondary_GainExp, B1StringHelper.StrBuilder.Append("EXP +").Append(B1SceneDataBridge.Instance.exp).ToString(), true);
			B1DataNode curNode = B1DataNodeHelper.GetCharacterStatusTableCharNode(B1SceneDataBridge.Instance.secondary.ID);
			B1DataNode curLevelNode = B1DataNodeHelper.GetCharacterStatusTableCharLevelNode(curNode, B1SceneDataBridge.Instance.secondary.startLevel);
			int NeedExp = B1DataNodeHelper.GetCharacterStatusTableNeedExp(curLevelNode);
			SetExp(Exp_Secondary_Progress, Exp_Secondary_Progress_Exp, NeedExp, B1SceneDataBridge.Instance.secondary.startExp);
		} else {
			SecondaryObj.SetActive(false);
		}

		if (B1SceneDataBridge.Instance.third.ID > 0 && B1SceneDataBridge.Instance.third.ID != uint.MaxValue) {
			ThirdObj.SetActive(true);
			B1GlobalHelper.SetImage(Exp_Third_Img, B1DataNodeHelper.GetCharacterIconName(B1SceneDataBridge.Instance.third.ID));
			B1GlobalHelper.SetText(Exp_Third_Level, B1StringHelper.LevelString(B1SceneDataBridge.Instance.third.startLevel), true);
			B1GlobalHelper.SetText(Exp_Third_GainExp, B1StringHelper.StrBuilder.Append("EXP +").Append(B1SceneDataBridge.Instance.exp).ToString(), true);
			B1DataNode curNode = B1DataNodeHelper.GetCharacterStatusTableCharNode(B1SceneDataBridge.Instance.third.ID);
			B1DataNode curLevelNode = B1DataNodeHelper.GetCharacterStatusTableCharLevelNode(curNode, B1SceneDataBridge.Instance.third.startLevel);
			int NeedExp = B1DataNodeHelper.GetCharacterStatusTableNeedExp(curLevelNode);
			SetExp(Exp_Third_Progress, Exp_Third_Progress_Exp, NeedExp, B1SceneDataBridge.Instance.third.startExp);
		} else {
			ThirdObj.SetActive(false);
		}

		// One ProcessExp coroutine is started for each filled slot, so up to three run at the same
		// time and all share isSkipProcessExp.
		if (B1SceneDataBridge.Instance.leader.ID > 0 && B1SceneDataBridge.Instance.leader.ID != uint.MaxValue) {
			ProcessExpInfo temp;
			temp.character = B1SceneDataBridge.Instance.leader;
			temp.progress = Exp_Leader_Progress;
			temp.expLabel = Exp_Leader_Progress_Exp;
			temp.levelLabel = Exp_Leader_Level;
			StartCoroutine("ProcessExp", temp);
		}
		if (B1SceneDataBridge.Instance.secondary.ID > 0 && B1SceneDataBridge.Instance.secondary.ID != uint.MaxValue) {
			ProcessExpInfo temp;
			temp.character = B1SceneDataBridge.Instance.secondary;
			temp.progress = Exp_Secondary_Progress;
			temp.expLabel = Exp_Secondary_Progress_Exp;
			temp.levelLabel = Exp_Secondary_Level;
			StartCoroutine("ProcessExp", temp);
		}
		if (B1SceneDataBridge.Instance.third.ID > 0 && B1SceneDataBridge.Instance.third.ID != uint.MaxValue) {
			ProcessExpInfo temp;
			temp.character = B1SceneDataBridge.Instance.third;
			temp.progress = Exp_Third_Progress;
			temp.expLabel = Exp_Third_Progress_Exp;
			temp.levelLabel = Exp_Third_Level;
			StartCoroutine("ProcessExp", temp);
		}

		bool RewardBoxRemain = false;
		int rewardBoxCount = 0;

		// The existing box under slot 0 is taken first, because it serves both as slot 0's box and
		// as the template that the later slots clone.
		var temp2 = RewardInvenList[0].Controls[0].GetComponent<B1UIRewardBoxIdentity>();

		// Items come from advModeRewardItemList whatever the mode. A null list, or running past
		// its end, leaves the slot's item null.
		for (int i = 0; i < RewardInvenList.Length; i++) {
			B1ItemData curUIInvenItem = null;
			int curCount = 0;
			if (B1SceneDataBridge.Instance.advModeRewardItemList != null && i < B1SceneDataBridge.Instance.advModeRewardItemList.Count) {
				curUIInvenItem = B1SceneDataBridge.Instance.advModeRewardItemList[i].Key;
				curCount = B1SceneDataBridge.Instance.advModeRewardItemList[i].Value;
			}

			if (curUIInvenItem != null) {
				rewardBoxCount++;
			}

			dfControl slot = RewardInvenList[i];

			B1UIRewardBoxIdentity rewardBox = null;
			// From slot 1 on, a clone is added only while items remain, and the first empty slot
			// ends the loop, so later slots stay empty. Slot 0 is always initialized, even with a
			// null item.
			if (i >= 1) {
				if (curUIInvenItem == null)
					break;

				// AddPrefab puts the clone under the slot, and the clone is then moved to the
				// slot's world position.
				rewardBox = slot.AddPrefab(temp2.gameObject).GetComponent<B1UIRewardBoxIdentity>();
				rewardBox.transform.position = slot.gameObject.transform.position;

				rewardBox.Initialize(false, curUIInvenItem, curCount);
			} else {
				rewardBox = temp2;
				rewardBox.Initialize(false, curUIInvenItem, curCount);
			}
		}

		// The growth guide is offered only after a failure and only when no auto-replay is
		// running.
		GrowthGuideBtn.IsVisible = !B1SceneDataBridge.Instance.stageClear && !_autoReplayBuffEnabled;

		// Three layouts apply: auto-replay hides every button, boxes waiting to open show only the
		// open button, and otherwise OK shows with replay and next depending on the tutorial
		// state.
		if (_autoReplayBuffEnabled) {
			OpenRewardBox_Btn.IsVisible = false;
			OkBtn.IsVisible = false;
			ReplayBtn.IsVisible = false;
			NextStageBtn.IsVisible = false;
		} else if (rewardBoxCount > 0) {
			OpenRewardBox_Btn.IsVisible = true;
			OkBtn.IsVisible = false;
			ReplayBtn.IsVisible = false;
			NextStageBtn.IsVisible = false;
		} else {
			OpenRewardBox_Btn.IsVisible = false;
			OkBtn.IsVisible = true;
			// Until the tutorials are done, or while the next story condition holds, replay and
			// next stay hidden. Here next needs an adventure clear, while OpenRewardBox and
			// OnClickAutoRplayBG also allow conquest.
			if (!MonoSingleton<B1GameClient>.Instance.Tutorial.GetAllTutorialCompleted() || MonoSingleton<B1GameClient>.Instance.Tutorial.NextStoryCondition()) {
				ReplayBtn.IsVisible = false;
				NextStageBtn.IsVisible = false;
			} else {
				ReplayBtn.IsVisible = true;
				NextStageBtn.IsVisible = B1SceneDataBridge.Instance.stageClear && (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE);
			}
		}

		//전투종료
		MonoSingleton<B1SoundManager>.Instance.StopBGM();
		if (B1SceneDataBridge.Instance.stageClear) {
			MonoSingleton<B1SoundManager>.Instance.PlaySound("battlesuccess");
		} else {
			MonoSingleton<B1SoundManager>.Instance.PlaySound("battlefail");
		}

		// When the run failed or there are no boxes, the ad panel opens after a one-second wait.
		// Otherwise OpenRewardBox opens it once the boxes are opened.
		if (!B1SceneDataBridge.Instance.stageClear || rewardBoxCount == 0) {
			StartCoroutine(DelayOpenAdsPanel());
		}
	}

	/// <summary>
	/// Stops the exp animation and hands the played area, stage and difficulty to the lobby in that
	/// order before the lobby loads.
	/// </summary>
	public void GotoHome()
	{
		//GotoHome 버튼은 어드벤처 모드에서만 존재한다.
		SkipProcessExp();
		B1GlobalStaticValue.ApplyAdvModeRewardSceneGotoHome((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex);
		GoToLobbyScene();
	}
	/// <summary>
	/// Works out the stage after the one just played and tries to start it. Example: with 10 stages
	/// in the area and stage index 9, the index becomes 10, which moves play to stage 0 of the next
	/// area. In the last area the index stays at the final stage.
	/// </summary>
	public void NextStage()
	{
		//어드벤처 모드 or 정복 모드에서만 존재함.
		SkipProcessExp();
		if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE) {
			int areaIndex = (int)B1SceneDataBridge.Instance.startAreaIndex;
			int stageIndex = (int)B1SceneDataBridge.Instance.startStageIndex;
			int difficultyIndex = (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex;
			// The stage count is read for the current area and difficulty, and the difficulty does
			// not change when moving to the next area.
			int difficultyMaxStageCount = (int)B1DataNodeHelper.GetAdventureModeStageCount((uint)areaIndex, (uint)difficultyIndex);
			int areaCount = (int)B1DataNodeHelper.GetAdventureModeAreaCount();
			stageIndex = stageIndex + 1;
			if (stageIndex >= difficultyMaxStageCount) {
				if (areaIndex < areaCount - 1) {
					areaIndex += 1;
					stageIndex = 0;
				} else {
					stageIndex = difficultyMaxStageCount - 1;
				}
			}
			// A stage that cannot be played yet sends the player to the lobby with the next-stage
			// intent recorded, and no start request is sent.
			bool stageZeroOpen = MonoSingleton<B1GameClient>.Instance.AdventureMode.IsPlayableStage(areaIndex, difficultyIndex, stageIndex);
			if (stageZeroOpen) {
				// The start request reports its result through this callback. Only a success loads
				// the game scene again, and both failure branches end in the lobby.
				MonoSingleton<B1GameClient>.Instance.TryAdventureModeStageStart(areaIndex, difficultyIndex, stageIndex, B1SceneDataBridge.Instance.autoSkillCheckStarted, result => {
					if (result == B1GameResultCode.Success) {
						bool goldBuffEnabled = MonoSingleton<B1GameClient>.Instance.Player.GetGoldBuffEnabled();
						// The current auto battle setting is saved into the bridge before
						// DataToGameAdventureMode, so the next battle inherits it.
						B1SceneDataBridge.Instance.autoBattleEnabled = B1ObjectHelper.gMoveController.GetAutoBattle();
						B1SceneDataBridge.Instance.DataToGameAdventureMode(areaIndex, difficultyIndex, stageIndex, B1SceneDataBridge.Instance.autoSkillCheckStarted, B1SceneDataBridge.Instance.autoReplayStarted, B1SceneDataBridge.Instance.autoBattleEnabled, goldBuffEnabled);

						// The loading screen is shown first, and the scene then loads after one
						// frame in SceneChangeToGameScene.
						LodingScreen.LoadingStart();
						StartCoroutine(SceneChangeToGameScene());
					} else if (result == B1GameResultCode.Player_ShieldShortage) {
						B1GlobalStaticValue.ApplyAdvModeRewardSceneNextStage((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex);
						string shieldShortageTitle = B1DataNodeHelper.GetSystemMessage(812);
						string shieldShortageMsg = B1DataNodeHelper.GetSystemMessage(809);
						string okMsg = B1DataNodeHelper.GetSystemMessage(103);
						B1ObjectHelper.gGameController.OpenPopupNoticeOkOnly(shieldShortageTitle, shieldShortageMsg, okMsg, GoToLobbyScene);
					} else {
						B1GlobalStaticValue.ApplyAdvModeRewardSceneNextStage((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex);
						B1ObjectHelper.gGameController.OpenPopupNotice(result, GoToLobbyScene);
					}
				});
			} else {
				B1GlobalStaticValue.ApplyAdvModeRewardSceneNextStage((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex);
				GoToLobbyScene();
			}
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST) {
			// Conquest does not start here; it passes the next stage index to the lobby and
			// leaves.
			B1GlobalStaticValue.ApplyConquestModeRewardSceneReplayStage(B1SceneDataBridge.Instance.conquestModeStageIndex + 1);
			GoToLobbyScene();
		}
	}

	/// <summary>
	/// Restarts the same stage in the played mode. Each failure keeps the player on this screen and
	/// calls OnClickAutoRplayBG, which cancels a running auto-replay. During tutorials, or while
	/// the next story condition holds, no stage is started at all.
	/// </summary>
	public void ReplayStage()
	{
		//어드벤처, 무한의 탑, 일일 던전, 정복전 모드가 있으며 다음 스테이지로 가는게 있지만 구조상 다르니 별개로 작성.
		if (!MonoSingleton<B1GameClient>.Instance.Tutorial.GetAllTutorialCompleted() || MonoSingleton<B1GameClient>.Instance.Tutorial.NextStoryCondition()) {
			OnClickAutoRplayBG();
			
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE) {
			// Auto skill is switched off for the retry when the player's gold is below the stage's
			// auto skill cost.
			if (B1SceneDataBridge.Instance.autoSkillCheckStarted) {
				B1DataNode stage = B1DataNodeHelper.GetAdventureModeStageNode(
					(int)B1SceneDataBridge.Instance.startAreaIndex,
					(int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex,
					(int)B1SceneDataBridge.Instance.startStageIndex);
				int autoSkillGold = B1DataNodeHelper.GetAdventureModeTableAutoSkillGold(stage);
				if (MonoSingleton<B1GameClient>.Instance.Player.GetGold() < autoSkillGold) {
					B1SceneDataBridge.Instance.autoSkillCheckStarted = false;
				}
			}
			MonoSingleton<B1GameClient>.Instance.TryAdventureModeStageStart((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, (int)B1SceneDataBridge.Instance.startStageIndex, B1SceneDataBridge.Instance.autoSkillCheckStarted, result => {
				if (result == B1GameResultCode.Success) {
					bool goldBuffEnabled = MonoSingleton<B1GameClient>.Instance.Player.GetGoldBuffEnabled();
					bool autoBattleEnabled = B1ObjectHelper.gMoveController.GetAutoBattle();
					B1SceneDataBridge.Instance.DataToGameAdventureMode((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex, (int)B1SceneDataBridge.Instance.startStageIndex, B1SceneDataBridge.Instance.autoSkillCheckStarted, B1SceneDataBridge.Instance.autoReplayStarted, autoBattleEnabled, goldBuffEnabled);

					LodingScreen.LoadingStart();
					StartCoroutine(SceneChangeToGameScene());
				} else if (result == B1GameResultCode.Player_ShieldShortage) {
					B1GlobalStaticValue.ApplyAdvModeRewardSceneReplayStage((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex);
					string shieldShortageTitle = B1DataNodeHelper.GetSystemMessage(812);
					string shieldShortageMsg = B1DataNodeHelper.GetSystemMessage(809);
					string okMsg = B1DataNodeHelper.GetSystemMessage(103);
					B1ObjectHelper.gGameController.OpenPopupNoticeOkOnly(shieldShortageTitle, shieldShortageMsg, okMsg, null);
					OnClickAutoRplayBG();
				} else {
					B1GlobalStaticValue.ApplyAdvModeRewardSceneReplayStage((int)B1SceneDataBridge.Instance.startAreaIndex, (int)B1SceneDataBridge.Instance.startStageIndex, (int)B1SceneDataBridge.Instance.startStageLevelDifficultyIndex);
					B1ObjectHelper.gGameController.OpenPopupNotice(result);
					OnClickAutoRplayBG();
				}
			});
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY) {
			if (B1SceneDataBridge.Instance.autoSkillCheckStarted) {
				// Infinity mode reads the auto skill cost from stage node 0.
				B1DataNode stage = B1DataNodeHelper.GetInfinityModeTableStageNode(0);
				int autoSkillGold = B1DataNodeHelper.GetInfinityModeTableAutoSkillGold(stage);
				if (MonoSingleton<B1GameClient>.Instance.Player.GetGold() < autoSkillGold) {
					B1SceneDataBridge.Instance.autoSkillCheckStarted = false;
				}
			}
			MonoSingleton<B1GameClient>.Instance.TryInfinityModeStageStart(B1SceneDataBridge.Instance.autoSkillCheckStarted, result => {
				if (result == B1GameResultCode.Success) {
					bool goldBuffEnabled = MonoSingleton<B1GameClient>.Instance.Player.GetGoldBuffEnabled();
					B1SceneDataBridge.Instance.autoBattleEnabled = B1ObjectHelper.gMoveController.GetAutoBattle();
					B1SceneDataBridge.Instance.DataToGameInfinityMode(B1SceneDataBridge.Instance.autoSkillCheckStarted, B1SceneDataBridge.Instance.autoReplayStarted, B1SceneDataBridge.Instance.autoBattleEnabled, goldBuffEnabled);

					LodingScreen.LoadingStart();
					StartCoroutine(SceneChangeToGameScene());
				} else if (result == B1GameResultCode.Player_ShieldShortage) {
					B1GlobalStaticValue.ApplyInfinityModeRewardSceneReplayStage();
					string shieldShortageTitle = B1DataNodeHelper.GetSystemMessage(812);
					string shieldShortageMsg = B1DataNodeHelper.GetSystemMessage(809);
					string okMsg = B1DataNodeHelper.GetSystemMessage(103);
					B1ObjectHelper.gGameController.OpenPopupNoticeOkOnly(shieldShortageTitle, shieldShortageMsg, okMsg, null);
					OnClickAutoRplayBG();
				} else {
					B1GlobalStaticValue.ApplyInfinityModeRewardSceneReplayStage();
					B1ObjectHelper.gGameController.OpenPopupNotice(result);
					OnClickAutoRplayBG();
				}
			});
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_DAILY) {
			// Daily mode passes no auto skill flag and keeps only the day and difficulty of the
			// run.
			MonoSingleton<B1GameClient>.Instance.TryDailyModeStageStart(B1SceneDataBridge.Instance.dailyModeDayOfWeek, B1SceneDataBridge.Instance.dailyModeDifficultyStageIndex, result => {
				if (result == B1GameResultCode.Success) {
					bool goldBuffEnabled = MonoSingleton<B1GameClient>.Instance.Player.GetGoldBuffEnabled();
					B1SceneDataBridge.Instance.autoBattleEnabled = B1ObjectHelper.gMoveController.GetAutoBattle();
					B1SceneDataBridge.Instance.DataToGameDailyMode(B1SceneDataBridge.Instance.dailyModeDayOfWeek, B1SceneDataBridge.Instance.dailyModeDifficultyStageIndex, B1SceneDataBridge.Instance.autoBattleEnabled, goldBuffEnabled);

					LodingScreen.LoadingStart();
					StartCoroutine(SceneChangeToGameScene());
				} else if (result == B1GameResultCode.Player_ShieldShortage) {
					B1GlobalStaticValue.ApplyDailyModeRewardSceneReplayStage();
					string shieldShortageTitle = B1DataNodeHelper.GetSystemMessage(812);
					string shieldShortageMsg = B1DataNodeHelper.GetSystemMessage(809);
					string okMsg = B1DataNodeHelper.GetSystemMessage(103);
					B1ObjectHelper.gGameController.OpenPopupNoticeOkOnly(shieldShortageTitle, shieldShortageMsg, okMsg, null);
					OnClickAutoRplayBG();
				} else {
					B1GlobalStaticValue.ApplyDailyModeRewardSceneReplayStage();
					B1ObjectHelper.gGameController.OpenPopupNotice(result);
					OnClickAutoRplayBG();
				}
			});
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST) {
			// Conquest replays by returning to the lobby with the same stage index. Any other mode
			// simply returns to the lobby.
			B1GlobalStaticValue.ApplyConquestModeRewardSceneReplayStage(B1SceneDataBridge.Instance.conquestModeStageIndex);
			GoToLobbyScene();
		} else {
			GoToLobbyScene();
		}
	}

	/// <summary>
	/// Waits one frame, presumably so the loading screen can show, then clears the reward data from
	/// the bridge and loads the game scene.
	/// </summary>
	public IEnumerator SceneChangeToGameScene()
	{
		yield return B1GlobalStaticValue.frameWait;
		B1SceneDataBridge.Instance.ClearDataReward();
		MonoSingleton<B1SoundManager>.Instance.StopBGM();
		SceneManager.LoadScene("GameScene");
	}

	/// <summary>
	/// Opens every reward box and then switches to the post-reward buttons. The loop stops at the
	/// first slot without children, which matches the way EnterResult fills the slots from the
	/// front. The ad panel opens right afterwards with no delay.
	/// </summary>
	public void OpenRewardBox()
	{
		isProcessOpenRewardBox = true;
		for (int i = 0; i < RewardInvenList.Length; i++) {
			if (RewardInvenList[i].Controls.Count == 0) {
				break;
			}
			dfControl slot = RewardInvenList[i].Controls[0];
			B1UIRewardBoxIdentity rewardBox = B1ObjectHelper.GetSafeComponent<B1UIRewardBoxIdentity>(slot);
			rewardBox.OpenReward();			
		}
		OpenRewardBox_Btn.IsVisible = false;
		// OK stays hidden during auto-replay, because the countdown will replay by itself.
		OkBtn.IsVisible = !_autoReplayBuffEnabled;

		if (!MonoSingleton<B1GameClient>.Instance.Tutorial.GetAllTutorialCompleted() || MonoSingleton<B1GameClient>.Instance.Tutorial.NextStoryCondition() || _autoReplayBuffEnabled) {
			ReplayBtn.IsVisible = false;
			NextStageBtn.IsVisible = false;
		} else {
			ReplayBtn.IsVisible = true;
			// Next is offered after a clear in adventure or conquest mode.
			NextStageBtn.IsVisible = B1SceneDataBridge.Instance.stageClear && (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE || B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST);
		}

		OpenAdsPanel();
	}

	/// <summary>
	/// Waits for the shared one-second delay before the ad offer, so it does not appear on the same
	/// frame as the result screen.
	/// </summary>
	private IEnumerator DelayOpenAdsPanel()
	{
		yield return B1GlobalStaticValue.WaitSecond;
		OpenAdsPanel();
	}

	/// <summary>
	/// Guarded by a null check, so it does nothing when no ad panel is assigned.
	/// </summary>
	public void CloseAdsPanel()
	{
		if (AdsPanel != null) {
			AdsPanel.IsVisible = false;
		}
	}

	/// <summary>
	/// Picks which reward the ad offers, fills the panel's icon and text, logs the request and
	/// replays the panel's tween. On the first call after a daily clear it offers a random item
	/// from the stage's continue-reward list. Otherwise it makes a weighted choice among gold,
	/// shield and cash.
	/// </summary>
	public void OpenAdsPanel()
	{
		//처음에 도깨비 주사위 띄우기 위한 로직 추가.
		if (_adsPanelOpenCount == 0 && B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_DAILY && B1SceneDataBridge.Instance.stageClear) {
			_adsPanelOpenCount = _adsPanelOpenCount + 1;

			//추가 보상은 무조권 도깨비 주사위임.
			_curAdsType = AdsType_ArcStone;
			B1DataNode DayNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(B1SceneDataBridge.Instance.dailyModeDayOfWeek);
			B1DataNode stage = B1DataNodeHelper.GetDailyModeTableDayDifficultyNode(DayNode, B1SceneDataBridge.Instance.dailyModeDifficultyStageIndex);
			// The item count and the candidate id list both come from the daily stage node for
			// this run's day and difficulty.
			_curAdsItemCount = B1DataNodeHelper.GetDailyModeTableContinueRewardItemCount(stage);
			uint[] ItemIds = B1DataNodeHelper.GetDailyModeTableContinueRewardItemTableIdList(stage);
			int randomIndex = B1GlobalHelper.GetRandom(0, ItemIds.Length - 1);
			_curAdsItemTableId = ItemIds[randomIndex];
			Ads_IconSprite.SpriteName = B1DataNodeHelper.GetItemIconName(_curAdsItemTableId);
			string BeforeMsg = B1DataNodeHelper.GetSystemMessage(1176);//광고 보고 이 주사위도 받아가세요!
			string AfterMsg = B1GlobalHelper.HandleFormat(BeforeMsg, new[] { _curAdsItemCount.ToString() });
			Ads_RewardDescLabel.Text = AfterMsg;


		} else {
			//가능한 리워드 항목
			B1GlobalStaticValue.TempIntList.Clear();
			// A low shield offers only shield. Example: a recharge max of 30 gives floor(6.0) = 6,
			// so 5 shields offers shield. Otherwise gold and cash have weights of 7500 and 2500.
			if (MonoSingleton<B1GameClient>.Instance.Player.GetShield() < Mathf.FloorToInt(MonoSingleton<B1GameClient>.Instance.Player.GetShieldRechargeMaxCount() * 0.2f)) {
				B1GlobalStaticValue.TempIntList.Add(0);
				B1GlobalStaticValue.TempIntList.Add(10000);
				B1GlobalStaticValue.TempIntList.Add(0);
			} else {
				B1GlobalStaticValue.TempIntList.Add(7500);
				B1GlobalStaticValue.TempIntList.Add(0);
				B1GlobalStaticValue.TempIntList.Add(2500);
			}
			int index = B1GlobalHelper.SelectIndexByProbability(B1GlobalStaticValue.TempIntList);
			if (index == 2) {
				//캐시
				int cashCount = MonoSingleton<B1GameClient>.Instance.Player.GetAdsCashCount();
				Ads_IconSprite.SpriteName = "Icon_Ads_Video_Cash";
				string BeforeMsg = B1DataNodeHelper.GetSystemMessage(1177);//광고 보고 캐시도 받아가세요!
				string AfterMsg = B1GlobalHelper.HandleFormat(BeforeMsg, new[] { cashCount.ToString() });
				Ads_RewardDescLabel.Text = AfterMsg;
				_curAdsType = AdsType_Cash;
			} else if (index == 1) {
				//방어막
				int shieldCount = MonoSingleton<B1GameClient>.Instance.Player.GetAdsShieldCount();
				Ads_IconSprite.SpriteName = "Icon_Ads_Video_Shield";
				string BeforeMsg = B1DataNodeHelper.GetSystemMessage(1179);//광고 보고 방어막도 받아가세요!
				string AfterMsg = B1GlobalHelper.HandleFormat(BeforeMsg, new[] { shieldCount.ToString() });
				Ads_RewardDescLabel.Text = AfterMsg;
				_curAdsType = AdsType_Shield;
			} else {
				//골드
				int goldCount = MonoSingleton<B1GameClient>.Instance.Player.GetAdsGoldCount();
				Ads_IconSprite.SpriteName = "Icon_Ads_Video_Gold";
				string BeforeMsg = B1DataNodeHelper.GetSystemMessage(1178);//광고 보고 골드도 받아가세요!
				string AfterMsg = B1GlobalHelper.HandleFormat(BeforeMsg, new[] { goldCount.ToString() });
				Ads_RewardDescLabel.Text = AfterMsg;
				_curAdsType = AdsType_Gold;
			}
		}



		//광고 팝업을 열면서 로그를 띄운다.
		if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE) {
			if (_curAdsType == AdsType_Gold) {
				MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsRequest("AdvModeReq_Gold");
			} else if (_curAdsType == AdsType_Cash) {
				MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsRequest("AdvModeReq_Cash");
			} else if (_curAdsType == AdsType_Shield) {
				MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsRequest("AdvModeReq_Shield");
			}
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST) {
			if (_curAdsType == AdsType_Gold) {
				MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsRequest("ConqModeReq_Gold");
			} else if (_curAdsType == AdsType_Cash) {
				MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsRequest("ConqModeReq_Cash");
			} else if (_curAdsType == AdsType_Shield) {
				MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsRequest("ConqModeReq_Shield");
			}
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_DAILY) {
			if (_curAdsType == AdsType_Gold) {
				MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsRequest("DailyModeReq_Gold");
			} else if (_curAdsType == AdsType_Cash) {
				MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsRequest("DailyModeReq_Cash");
			} else if (_curAdsType == AdsType_Shield) {
				MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsRequest("DailyModeReq_Shield");
			} else if (_curAdsType == AdsType_ArcStone) {
				MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsRequest("DailyModeReq_ArcStone");
			}
		} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY) {
			if (_curAdsType == AdsType_Gold) {
				MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsRequest("InfiModeReq_Gold");
			} else if (_curAdsType == AdsType_Cash) {
				MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsRequest("InfiModeReq_Cash");
			} else if (_curAdsType == AdsType_Shield) {
				MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsRequest("InfiModeReq_Shield");
			}
		}



		// The tween is reset and played on every call, so the panel animates in again each time it
		// opens.
		dfTweenVector3 tweener = B1ObjectHelper.GetSafeComponent<dfTweenVector3>(AdsPanel);
		tweener.Reset();
		tweener.Play();
	}

	/// <summary>
	/// Shows a fixed notice with a single OK button and no callback.
	/// </summary>
	public void OnClickGrowthGuide()
	{
		//성장안내입니다, 준비중입니다.
		string titleMsg = B1DataNodeHelper.GetSystemMessage(713);
		string descMsg = B1DataNodeHelper.GetSystemMessage(9951);
		string okMsg = B1DataNodeHelper.GetSystemMessage(103);
		B1ObjectHelper.gGameController.OpenPopupNoticeOkOnly(titleMsg, descMsg, okMsg, null);
	}

	/// <summary>
	/// Turns off adventure auto-replay and loads the lobby. A first clear of the last
	/// normal-difficulty stage in area 3 plays a story sequence first and loads the lobby from its
	/// callback. Example: with 10 normal stages, clearing index 9 gives 10 == 10, which ends the
	/// mode.
	/// </summary>
	public void GoToLobbyScene()
	{
		MonoSingleton<B1GameClient>.Instance.AdventureMode.SetAutoReplayEnabled(false);

		bool endAdventureMode = false;
		if (B1SceneDataBridge.Instance.stageClear && !B1SceneDataBridge.Instance.prevStageRank1Complete) {
			if (B1SceneDataBridge.Instance.startAreaIndex == 3 && B1SceneDataBridge.Instance.startStageLevelDifficultyIndex == 0) {
				//노말은 시나리오가 단순하니 하드코딩.
				int noramStageCount = B1DataNodeHelper.GetAdventureModeStageCount(
					B1SceneDataBridge.Instance.startAreaIndex,
					B1SceneDataBridge.Instance.startStageLevelDifficultyIndex);
				endAdventureMode = (B1SceneDataBridge.Instance.startStageIndex + 1) == noramStageCount;		//클리어 한 스테이지가 마지막인지 체크.
			}

			if (endAdventureMode) {
				B1TutorialHelper.ProcessVisualStory3(() => {
					B1SceneDataBridge.Instance.ClearDataReward();		//클리어된 스테이지 정보 보상 정보 클리어
					LodingScreen.LoadingStart();
					StartCoroutine("GoToLobbySceneInternal");
				});
			}
		}

		// This path runs whenever the story branch did not take over, so each call loads the lobby
		// exactly once.
		if (!endAdventureMode) {
			B1SceneDataBridge.Instance.ClearDataReward();		//클리어된 스테이지 정보 보상 정보 클리어
			LodingScreen.LoadingStart();
			StartCoroutine("GoToLobbySceneInternal");
		}

	}

	/// <summary>
	/// Waits one frame after the loading screen starts, then stops the music and loads the lobby.
	/// </summary>
	IEnumerator GoToLobbySceneInternal()
	{
		yield return B1GlobalStaticValue.frameWait;
		MonoSingleton<B1SoundManager>.Instance.StopBGM();
		SceneManager.LoadScene("LobbyScene");
	}

	public void OnClickAnal()
	{
		// Opens the character analysis popup assigned in the inspector.
		popupCharAnalIdentity.Open();
	}

	/// <summary>
	/// Stops the music, shows the global loading and blind overlays, hides the ad panel and plays
	/// an ad. The callback removes the overlays on every result, but grants the reward chosen in
	/// OpenAdsPanel only when the result is Finished.
	/// </summary>
	public void OnClickAds()
	{
		MonoSingleton<B1SoundManager>.Instance.StopBGM();
		B1GlobalHelper.SetActive(B1ObjectHelper.gGameController.Loading, true);
		B1GlobalHelper.SetVisible(B1ObjectHelper.gGameController.Blind, true);
		CloseAdsPanel();
		MonoSingleton<B1AdsManager>.Instance.Show(result => {
			B1GlobalHelper.SetActive(B1ObjectHelper.gGameController.Loading, false);
			B1GlobalHelper.SetVisible(B1ObjectHelper.gGameController.Blind, false);

			if (result == B1AdsManager.ShowResult.Finished) {
				// Each reward branch reads its amount, adds it to the player, saves, shows a
				// notice with the amount and records the view for the current mode.
				if (_curAdsType.Equals(AdsType_Gold)) {
					int goldCount = MonoSingleton<B1GameClient>.Instance.Player.GetAdsGoldCount();
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(goldCount);
					MonoSingleton<B1GameClient>.Instance.Save();

					//광고보상이 주어졌습니다.
					string title = B1DataNodeHelper.GetSystemMessage(623);
					string okMsg = B1DataNodeHelper.GetSystemMessage(103);
					string msg01 = B1DataNodeHelper.GetSystemMessage(3903);
					string msg02 = B1GlobalHelper.HandleFormat(msg01, new[] { goldCount.ToString() });
					B1ObjectHelper.gGameController.OpenPopupNoticeOkOnly(title, msg02, okMsg, null);

					if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE) {
						MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("AdvMode_Gold", goldCount);
					} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST) {
						MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("ConqMode_Gold", goldCount);
					} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_DAILY) {
						MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("DailyMode_Gold", goldCount);
					} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY) {
						MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("InfiMode_Gold", goldCount);
					}

				} else if (_curAdsType.Equals(AdsType_Shield)) {
					int shieldCount = MonoSingleton<B1GameClient>.Instance.Player.GetAdsShieldCount();
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseShield(shieldCount);
					MonoSingleton<B1GameClient>.Instance.Save();

					//광고보상이 주어졌습니다.
					string title = B1DataNodeHelper.GetSystemMessage(623);
					string okMsg = B1DataNodeHelper.GetSystemMessage(103);
					string msg01 = B1DataNodeHelper.GetSystemMessage(3905);
					string msg02 = B1GlobalHelper.HandleFormat(msg01, new[] { shieldCount.ToString() });
					B1ObjectHelper.gGameController.OpenPopupNoticeOkOnly(title, msg02, okMsg, null);

					if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE) {
						MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("AdvMode_Shield", shieldCount);
					} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST) {
						MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("ConqMode_Shield", shieldCount);
					} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_DAILY) {
						MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("DailyMode_Shield", shieldCount);
					} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY) {
						MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("InfiMode_Shield", shieldCount);
					}

				} else if (_curAdsType.Equals(AdsType_Cash)) {
					int cashCount = MonoSingleton<B1GameClient>.Instance.Player.GetAdsCashCount();
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseCash(cashCount);
					MonoSingleton<B1GameClient>.Instance.Save();

					//광고보상이 주어졌습니다.
					string title = B1DataNodeHelper.GetSystemMessage(623);
					string okMsg = B1DataNodeHelper.GetSystemMessage(103);
					string msg01 = B1DataNodeHelper.GetSystemMessage(3904);
					string msg02 = B1GlobalHelper.HandleFormat(msg01, new[] { cashCount.ToString() });
					B1ObjectHelper.gGameController.OpenPopupNoticeOkOnly(title, msg02, okMsg, null);

					if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE) {
						MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("AdvMode_Cash", cashCount);
					} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST) {
						MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("ConqMode_Cash", cashCount);
					} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_DAILY) {
						MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("DailyMode_Cash", cashCount);
					} else if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_INFINITY) {
						MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("InfiMode_Cash", cashCount);
					}
				} else if (_curAdsType.Equals(AdsType_ArcStone)) {
					// The ArcStone reward uses the existing stack for that table id when there is
					// one. Otherwise it creates a new item and adds it to the inventory, and the
					// stack grows by the count only when the item can stack.
					B1ItemData item = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(_curAdsItemTableId);
					if (item == null) {
						item = new B1ItemData(_curAdsItemTableId, MonoSingleton<B1GameClient>.Instance.FixedRandomData);
						MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(item, true);
					}
					if (item.GetStackEnable()) {
						item.IncreaseStackCount(_curAdsItemCount);
					}
					MonoSingleton<B1GameClient>.Instance.Save();

					//광고보상이 주어졌습니다.
					//도깨비 주사위를 x개 획득하셨습니다.
					string title = B1DataNodeHelper.GetSystemMessage(623);
					string okMsg = B1DataNodeHelper.GetSystemMessage(103);
					// The notice text is the item's icon in sprite markup followed by "X" and the
					// count.
					string msg02 = B1StringHelper.StrBuilder.Append("[sprite ").Append(item.GetIconName()).Append("]X").Append(_curAdsItemCount).ToString();
					B1ObjectHelper.gGameController.OpenPopupNoticeOkOnly(title, msg02, okMsg, null);

					if (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_DAILY) {
						MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("DailyMode_ArcStone", _curAdsItemCount);
					}
				}
			}
		}, false);
	}

	/// <summary>
	/// Runs the auto-replay: it hides the countdown, waits a frame, opens the reward boxes (which
	/// also opens the ad panel), then counts 5 down to 1, one second per number, and finally calls
	/// ReplayStage. The whole countdown takes about five seconds.
	/// </summary>
	public IEnumerator AutoReplayProcess()
	{
		AutoReplayCountLabel.IsVisible = false;
		AutoReplayDesc.IsVisible = false;
		AutoReplayBG.IsVisible = false;
		yield return B1GlobalStaticValue.frameWait;
		OpenRewardBox();

		AutoReplayDesc.IsVisible = true;
		AutoReplayBG.IsVisible = true;
		AutoReplayCountLabel.IsVisible = true;
		int count = 5;
		while (count > 0) {
			AutoReplayCountLabel.Text = count.ToString();
			count--;
			yield return B1GlobalStaticValue.WaitSecond;
		}

		ReplayStage();
	}

	/// <summary>
	/// Cancels the auto-replay and restores the normal buttons. The background only becomes visible
	/// once AutoReplayProcess has opened the boxes, so any call before that, or on a screen with no
	/// auto-replay, returns without doing anything.
	/// </summary>
	public void OnClickAutoRplayBG()
	{
		if (!AutoReplayBG.IsVisible) {
			return;
		}

		AutoReplayPanel.IsVisible = false;
		OpenRewardBox_Btn.IsVisible = false;
		OkBtn.IsVisible = true;

		if (!MonoSingleton<B1GameClient>.Instance.Tutorial.GetAllTutorialCompleted() || MonoSingleton<B1GameClient>.Instance.Tutorial.NextStoryCondition()) {
			ReplayBtn.IsVisible = false;
			NextStageBtn.IsVisible = false;
		} else {
			ReplayBtn.IsVisible = true;
			NextStageBtn.IsVisible = B1SceneDataBridge.Instance.stageClear && (B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE || B1SceneDataBridge.Instance.startGameMode == B1Enums.GameMode.GAMEMODE_CONQUEST);
		}

		// Auto-replay is switched off in both modes and in the bridge, so the next stage started
		// from here does not replay by itself.
		MonoSingleton<B1GameClient>.Instance.AdventureMode.SetAutoReplayEnabled(false);
		MonoSingleton<B1GameClient>.Instance.InfinityMode.SetAutoReplayEnabled(false);
		B1SceneDataBridge.Instance.autoReplayStarted = false;
		// Stopping by name works because EnterResult started the coroutine with its string name.
		StopCoroutine("AutoReplayProcess");
	}
}
