/*
 * The tests drive the game client through GameRun. They tap handlers by name, optionally aimed at
 * an object path after "@". They read the text dump of the screen, run frames until a scene loads,
 * and check player and mode state on the shared client. Progress is built by calling the client's
 * Try methods directly through helpers such as ClearStage, ClearNormalStages, EndConquest and
 * EndInfinity. Each callback writes its result code into a local that is asserted right after the
 * call, so the tests rely on the callback having run by the time the call returns. Saving is
 * proved by GameRun.Restart followed by waiting for the lobby and reading the state again.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The game modes from the lobby: the adventure stage select with its rank rewards, the ready popup
/// (start, play-count reset, auto clear, auto replay), conquest, daily and infinity started from
/// their popups and played to their end, the infinity reward boxes and score rewards; then the rules
/// they rest on.
/// </summary>
public class ModeTests
{
	/// <summary>
	/// Object paths in the screen dump. Asserts match them as prefixes of "path: label" or "path:
	/// sprite" lines, and taps aim at them after "@".
	/// </summary>
	const string Select = "UIRoot_Popup/GameScreenPanel/Popup_AdventureModeStageSelect";
	const string Ready = "UIRoot_Popup/GameScreenPanel/Popup_AdventureModeGameReady";
	const string Conquest = "UIRoot_Popup/GameScreenPanel/Popup_ConquestMode";
	const string ConquestReady = "UIRoot_Popup/GameScreenPanel/Popup_ConquestModeGameReady";
	const string Daily = "UIRoot_Popup/GameScreenPanel/Popup_DailyMode";
	const string Infinity = "UIRoot_Popup/GameScreenPanel/Popup_InfinityMode";
	/// <summary>
	/// The "(Clone)" suffix is the name Unity gives an instantiated prefab, so these two popups are
	/// matched as created copies.
	/// </summary>
	const string BoxInfo = "UIRoot_Popup/GameScreenPanel/Popup_InfinityModeRewardBoxInfo(Clone)";
	const string RewardList = "UIRoot_Popup/GameScreenPanel/Popup_InfinityModeRewardList(Clone)";
	/// <summary>
	/// Item table ids passed to Stack to count the auto-clear tickets and enchant stones held in
	/// the item inventory.
	/// </summary>
	const uint AutoClearTicket = 30201, EnchantStone = 20101;

	/// <summary>
	/// Expression-bodied, so each use reads whatever client GameRun holds at that moment, including
	/// after a Restart.
	/// </summary>
	static B1GameClient Client => GameRun.Client;

	[Fact]
	public void AdventureStageSelectAndReadyStartTheChosenStage()
	{
		GameRun.LobbyPlayer();
		// One clear of stage 0 at rank 1 is enough to unlock the next slot; the stage after that
		// stays locked.
		ClearStage(0, 0, 0, 1);
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_AdventureModeStart");
		string screen = GameRun.Screen();
		Assert.Contains(Select + "/StageScrollPanel/StageSlot1/StageNameLabel: label \"Old Bridge\"", screen);
		Assert.DoesNotContain(Select + "/StageScrollPanel/StageSlot1/LockIcon", screen);
		Assert.Contains(Select + "/StageScrollPanel/StageSlot2/LockIcon", screen);

		// Slot 1 is tapped at its own object so the ready popup opens for stage index 1.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_AdventureModeStageSelect_StageSlot", "@" + Select + "/StageScrollPanel/StageSlot1");
		Assert.Contains(Ready + "/StageName: label \"[Normal] Old Bridge\"", GameRun.Screen());
		int shield = Client.Player.GetShield();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_AdventureModeGameReady_BattleStart");

		Assert.True(GameRun.RunUntilScene("GameScene", 3f));
		B1SceneDataBridge bridge = B1SceneDataBridge.Instance;
		Assert.Equal(B1Enums.GameMode.GAMEMODE_ADVENTURE, bridge.startGameMode);
		// The bridge carries area, difficulty and stage index into the game scene. The tapped slot
		// 1 becomes (0, 0, 1), with difficulty 0 shown as "[Normal]".
		Assert.Equal(new uint[] { 0, 0, 1 }, new[] { bridge.startAreaIndex, bridge.startStageLevelDifficultyIndex, bridge.startStageIndex });
		// Starting an adventure stage takes exactly one shield.
		Assert.Equal(shield - 1, Client.Player.GetShield());
	}

	[Fact]
	public void AdventureRankRewardIsClaimedFromItsBoxAndSaved()
	{
		GameRun.LobbyPlayer();
		// Six three-star clears give the 18 stars the first rank box of difficulty 0 needs, so its
		// notice sprite appears.
		ClearNormalStages();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_AdventureModeStart");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_AdventureModeStageSelect_LevelDifficulty0");
		Assert.Contains(Select + "/RankRewardNotice0: sprite", GameRun.Screen());
		int gold = Client.Player.GetGold(), stones = Stack(EnchantStone);

		// The claim pays 1000 gold and 5 enchant stones at once, shows them in the item list
		// popup, and marks the box with its check sprite.
		GameRun.Tap("B1UIAdventureModeStageSelectIdentity.OnClickRewardBox", "@" + Select + "/RankRewardBG0");
		Assert.Equal(gold + 1000, Client.Player.GetGold());
		Assert.Equal(stones + 5, Stack(EnchantStone));
		Assert.Equal("Popup_ItemList", B1LobbyManager.Instance.CurrentPopupName);
		Assert.Contains(Select + "/RankRewardCheck0: sprite", GameRun.Screen());
		GameRun.Tap("B1UIPopupItemListIdentity.OnClickOkOnly");

		// After the restart the claimed flag for rank reward (0, 0, 0) has survived and the next
		// one (0, 0, 1) is still open, which shows only the tapped box was marked.
		GameRun.Restart();
		Assert.True(GameRun.RunUntilScene("LobbyScene", 5f));
		Assert.True(Client.AdventureMode.GetRankRewardAcquired(0, 0, 0));
		Assert.False(Client.AdventureMode.GetRankRewardAcquired(0, 0, 1));
		Assert.Equal(gold + 1000, Client.Player.GetGold());
	}

	[Fact]
	public void AdventurePlayCountAtItsMaximumStopsStartsAndAutoClearAndIsResetWithCashFromTheReadyPopupThreeTimesADay()
	{
		GameRun.LobbyPlayer();
		// Ten clears use every play of the stage, since the label later reads 0 of 10.
		for (int i = 0; i < 10; i++) ClearStage(0, 0, 0, 3);
		Assert.Equal(B1GameResultCode.AdventureMode_PlayCountMax, StartStage(0, 0, 0));
		B1GameResultCode code = B1GameResultCode.NetworkError;
		// Auto clear checks the same play limit as a manual start and is refused with the same
		// code.
		Client.TryAdventureModeStageClearAutoTicket(0, 0, 0, (r, items) => code = r);
		Assert.Equal(B1GameResultCode.AdventureMode_PlayCountMax, code);
		OpenReady(0);
		// With no plays left, the remaining count is drawn in red.
		Assert.Contains(Ready + "/PlayChanceCountLabel: label \"[color #ff0000]0[/color]/10\"", GameRun.Screen());

		// Without the cash for the reset the notice sends the player to the shop and nothing changes.
		Client.Player.DecreaseCash(Client.Player.GetCash());
		// At the limit, Battle Start offers a reset instead of starting, so the scene stays the
		// lobby.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_AdventureModeGameReady_BattleStart");
		Assert.Equal("LobbyScene", EngineHost.ActiveScene);
		Assert.Equal("Popup_Notice", B1LobbyManager.Instance.CurrentPopupName);
		GameRun.Tap("B1LobbyManager.OnClickPopupNoticeOK");
		Assert.Equal(10, Client.AdventureMode.GetStagePlayCount(0, 0, 0));
		Assert.Equal("Popup_Notice", B1LobbyManager.Instance.CurrentPopupName);
		GameRun.Tap("B1LobbyManager.OnClickPopupNoticeCancel");

		// With the cash the notice's OK resets the plays, and the reset is saved.
		Client.Player.IncreaseCash(100);
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_AdventureModeGameReady_BattleStart");
		GameRun.Tap("B1LobbyManager.OnClickPopupNoticeOK");
		Assert.Equal(90, Client.Player.GetCash());
		Assert.Equal(0, Client.AdventureMode.GetStagePlayCount(0, 0, 0));
		Assert.Contains(Ready + "/PlayChanceCountLabel: label \"10/10\"", GameRun.Screen());
		GameRun.Restart();
		Assert.True(GameRun.RunUntilScene("LobbyScene", 5f));
		Assert.Equal(0, Client.AdventureMode.GetStagePlayCount(0, 0, 0));
		// The reset count persists with the play count, which is what the daily limit of three is
		// counted against.
		Assert.Equal(1, Client.AdventureMode.GetStagePlayCountResetCount(0, 0, 0));

		// Three resets a day, at rising prices; a stage not played is not charged.
		Assert.Equal(B1GameResultCode.Success, ResetPlays(0));
		Assert.Equal(90, Client.Player.GetCash());
		ClearStage(0, 0, 0, 3);
		Assert.Equal(B1GameResultCode.Success, ResetPlays(0));
		ClearStage(0, 0, 0, 3);
		Assert.Equal(B1GameResultCode.Success, ResetPlays(0));
		// The two paid resets after single clears cost 60 together, 90 down to 30. With the
		// popup's reset that makes three.
		Assert.Equal(30, Client.Player.GetCash());
		ClearStage(0, 0, 0, 3);
		// The fourth paid reset is refused, and the play from the clear just before stays counted
		// at 1.
		Assert.Equal(B1GameResultCode.AdventureMode_PlayCountResetMax, ResetPlays(0));
		Assert.Equal(1, Client.AdventureMode.GetStagePlayCount(0, 0, 0));
	}

	[Fact]
	public void AdventureAutoClearSpendsATicketAndGivesTheStageRewards()
	{
		GameRun.LobbyPlayer();
		// Auto clear needs the stage cleared with three stars; the rules test shows a rank-1 clear
		// is refused.
		ClearStage(0, 0, 0, 3);
		OpenReady(0);
		int tickets = Stack(AutoClearTicket), gold = Client.Player.GetGold();

		// One ticket is spent and the stage counts one more play, 1 to 2. The label then shows
		// 8/10, and the ticket label shows the new stack.
		GameRun.Tap("B1UIAdventureModeGameReadyIdentity.OnClickAutoClear");
		Assert.Equal(tickets - 1, Stack(AutoClearTicket));
		Assert.Equal(2, Client.AdventureMode.GetStagePlayCount(0, 0, 0));
		Assert.True(Client.Player.GetGold() > gold);
		Assert.Equal("Popup_ItemList", B1LobbyManager.Instance.CurrentPopupName);
		Assert.Contains(Ready + "/AutoClearTicketCountLabel: label \"" + (tickets - 1) + "\"", GameRun.Screen());
		Assert.Contains(Ready + "/PlayChanceCountLabel: label \"8/10\"", GameRun.Screen());
	}

	[Fact]
	public void AdventureAutoReplayStartsTheStageForFiveRunsAfterTheAd()
	{
		GameRun.LobbyPlayer();
		ClearStage(0, 0, 0, 3);
		OpenReady(0);

		// Auto replay goes straight to the game scene, flags the bridge, and sets the client's
		// replay counter to 5 runs.
		GameRun.Tap("B1UIAdventureModeGameReadyIdentity.OnClickAutoReplayBattleStart");
		Assert.True(GameRun.RunUntilScene("GameScene", 3f));
		Assert.True(B1SceneDataBridge.Instance.autoReplayStarted);
		Assert.Equal(5, Client.AdventureMode.GetAutoReplayCount());
	}

	[Fact]
	public void ConquestStartedWithAChosenTeamIsPlayedToItsEndAndSaved()
	{
		GameRun.LobbyPlayer();
		// Conquest needs player level 3 and adventure stage 1-3; clearing all six normal stages
		// gives both.
		ClearNormalStages();
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickConquestMode");
		Assert.Contains(Conquest + "/StageScrollPanel/StageSlot0/StageNameLabel: label \"Orc Fortress\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupConquestModeIdentity.OnClickStageSlot", "@" + Conquest + "/StageScrollPanel/StageSlot0");
		Assert.Equal("Popup_ConquestModeGameReady", B1LobbyManager.Instance.CurrentPopupName);
		uint[] team = ChooseTeam();
		// ChooseTeam picks row 0, slots 0 to 2, of the change list. These match the first three
		// heroes in the character inventory's order.
		for (int i = 0; i < 3; i++) Assert.Equal(Client.CharInven.GetCharacters()[i].GetTableId(), team[i]);

		GameRun.Tap("B1UIPopupConquestModeGameReadyIdentity.OnClickBattleStart");
		Assert.True(GameRun.RunUntilScene("GameScene", 3f));
		Assert.Equal(B1Enums.GameMode.GAMEMODE_CONQUEST, B1SceneDataBridge.Instance.startGameMode);
		// The seeded run is cleared.
		Assert.True(PlayToTheResult());
		BackToTheLobby();

		GameRun.Restart();
		Assert.True(GameRun.RunUntilScene("LobbyScene", 5f));
		// The stage clear flag for conquest stage 0 is read after a restart, so it was saved by
		// the run's end.
		Assert.True(Client.ConquestMode.GetStageClear(0));
	}

	[Fact]
	public void DailyStartedFromTodaysTabIsPlayedToItsEndAndSaved()
	{
		GameRun.LobbyPlayer();
		// Clearing adventure stages 0 and 1 opens daily mode for a new player.
		ClearStage(0, 0, 0, 1);
		ClearStage(0, 0, 1, 1);
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickDailyMode");
		// DayOfWeek runs from 0 (Sunday) to 6, matching the DayTab indices; the tab for today is
		// focused when the popup opens.
		int today = (int)DateTime.Now.DayOfWeek;
		string screen = GameRun.Screen();
		Assert.Contains(Daily + "/DayTab" + today + "/TabFG: sprite", screen);
		Assert.Contains(Daily + "/PlayCountLabel: label \"2/2\"", screen);
		// Cheats are off: the cheat clears are refused (the stage row has no button for its own).
		int gold = Client.Player.GetGold();
		// GameRun.Tap throws ArgumentException when a handler is not on the aimed object or has no
		// button; gold staying put proves neither cheat ran.
		Assert.Throws<ArgumentException>(() => GameRun.Tap("B1UIPopupDailyModeIdentity.OnClickCheatClear", "@" + Daily));
		Assert.Throws<ArgumentException>(() => GameRun.Tap("B1UIPopupDailyModeStageIdentity.OnClickCheatClear"));
		Assert.Equal(gold, Client.Player.GetGold());
		// (today + 1) % 7 wraps the week: on a Saturday, 6 becomes tab 0.
		GameRun.Tap("B1UIPopupDailyModeIdentity.OnClickDayOfWeek", "@" + Daily + "/DayTab" + (today + 1) % 7);
		Assert.Contains(Daily + "/DayTab" + (today + 1) % 7 + "/TabFG: sprite", GameRun.Screen());
		// Another day's stage can't be started: its Start is disabled.
		Assert.Throws<ArgumentException>(() => GameRun.Tap("B1UIPopupDailyModeStageIdentity.OnClickBattleStart", "@" + Daily + "/StageScrollPanel/Stage0/StartButton"));
		// Going back to today's tab re-enables Stage0's Start button before it is tapped.
		GameRun.Tap("B1UIPopupDailyModeIdentity.OnClickDayOfWeek", "@" + Daily + "/DayTab" + today);

		GameRun.Tap("B1UIPopupDailyModeStageIdentity.OnClickBattleStart", "@" + Daily + "/StageScrollPanel/Stage0/StartButton");
		Assert.True(GameRun.RunUntilScene("GameScene", 3f));
		Assert.Equal(B1Enums.GameMode.GAMEMODE_DAILY, B1SceneDataBridge.Instance.startGameMode);
		// The bridge carries the chosen day into the game scene, so the run is charged to today's
		// tab.
		Assert.Equal(today, B1SceneDataBridge.Instance.dailyModeDayOfWeek);
		// The seeded run is lost, and a lost run uses no play ticket.
		Assert.False(PlayToTheResult());
		BackToTheLobby();

		GameRun.Restart();
		Assert.True(GameRun.RunUntilScene("LobbyScene", 5f));
		// Both of today's two tickets are still there after the restart, so the lost run used
		// none.
		Assert.Equal(2, Client.DailyMode.GetTodayPlayTicketCount());
	}

	[Fact]
	public void InfinityStartedFromItsPopupIsPlayedToItsEndAndSaved()
	{
		GameRun.LobbyPlayer();
		ClearNormalStages();
		// Level and experience are recorded before the run to check that it gives exactly 100
		// experience and no level.
		int level = Client.Player.GetLevel(), exp = Client.Player.GetExp();
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickInfinityMode");
		// Infinity points start at 0 of the 10 a reward box needs.
		Assert.Contains(Infinity + "/InfinityPointCountLabel: label \"0/10\"", GameRun.Screen());
		// A handler is tapped only at its own button: not the cheat clear nor the hidden login at the popup.
		int gold = Client.Player.GetGold();
		Assert.Throws<ArgumentException>(() => GameRun.Tap("B1UIPopupInfinityModeIdentity.OnClickCheatClear", "@" + Infinity));
		Assert.Throws<ArgumentException>(() => GameRun.Tap("B1UIPopupInfinityModeIdentity.OnClickLogin", "@" + Infinity));
		Assert.Equal(gold, Client.Player.GetGold());

		GameRun.Tap("B1UIPopupInfinityModeIdentity.OnClickBattleStart");
		Assert.True(GameRun.RunUntilScene("GameScene", 3f));
		Assert.Equal(B1Enums.GameMode.GAMEMODE_INFINITY, B1SceneDataBridge.Instance.startGameMode);
		// Auto battle is switched on so the team fights on its own until the result screen.
		GameRun.Tap("B1PlayerMoveController.OnClickAutoBattle");
		PlayToTheResult();
		// The score is read from the bridge before returning to the lobby, then compared with the
		// saved best and the leaderboard line.
		int score = B1SceneDataBridge.Instance.gameScore;
		// With auto battle the team lasts the clock, and the level's waves keep coming all that time.
		Assert.True(B1SceneDataBridge.Instance.playTimeSec >= 120);
		Assert.True(B1SceneDataBridge.Instance.npcSpawnedCount > 50);
		BackToTheLobby();

		GameRun.Restart();
		Assert.True(GameRun.RunUntilScene("LobbyScene", 5f));
		Assert.Equal(level, Client.Player.GetLevel());
		Assert.Equal(exp + 100, Client.Player.GetExp());
		Assert.Equal(score, Client.InfinityMode.GetBestGameScore());
		Assert.True(Client.InfinityMode.GetInfinityPoint() > 0);

		// The score went to the leaderboard that the home's leaderboard button shows (the first tap signs in).
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickGPGSPad");
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickLeaderBoard", "@UIRoot_LobbyPart/GameScreenPanel/Home/GPGSPanel/LeaderBoardButton");
		using (var log = new EngineLog())
		{
			GameRun.Tap("B1UILobbyHomeIdentity.OnClickLeaderBoard", "@UIRoot_LobbyPart/GameScreenPanel/Home/GPGSPanel/LeaderBoardButton");
			Assert.Contains("leaderboard YOUR_GOOGLE_PLAY_LEADERBOARD_ID: 1. local_player " + score, log.Text);
		}

		// Auto replay, after its ad, takes the stage's shields once.
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickInfinityMode");
		int shield = Client.Player.GetShield();
		GameRun.Tap("B1UIPopupInfinityModeIdentity.OnClickAutoReplayBattleStart");
		Assert.True(GameRun.RunUntilScene("GameScene", 3f));
		// The shield cost comes from stage 0's row of the infinity table rather than a fixed
		// number, and it is taken once for the whole replay.
		Assert.Equal(shield - B1DataNodeHelper.GetInfinityModeTableShieldCount(B1DataNodeHelper.GetInfinityModeTableStageNode(0)), Client.Player.GetShield());
	}

	[Fact]
	public void InfinityRewardBoxIsBoughtWithFullPointsIntoAFreeSlotUnlockedAndOpenedWithCash()
	{
		GameRun.LobbyPlayer();
		ClearNormalStages();
		// Five points are half of the ten a box costs, so the buy below is refused and slot 0
		// stays empty.
		EndInfinity(5, 0);
		B1GameResultCode code = B1GameResultCode.NetworkError;
		Client.TryInfinityModeRewardBoxBuy(r => code = r);
		Assert.Equal(B1GameResultCode.InfinityMode_InfinityPointShortage, code);
		Assert.Null(Client.InfinityMode.GetRewardBox(0));
		EndInfinity(5, 0);
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickInfinityMode");
		Assert.Contains(Infinity + "/InfinityPointCountLabel: label \"10/10\"", GameRun.Screen());

		GameRun.Tap("B1UIPopupInfinityModeIdentity.OnClickInfinityPointRewardBox");
		// Two seconds of frames let the buy through the popup finish before the points and slot
		// are read.
		GameRun.Run(2f);
		Assert.Equal(0, Client.InfinityMode.GetInfinityPoint());
		// A bought box lands locked in the first free slot, and the points drop from 10 to 0.
		Assert.Contains(Infinity + "/RewardBoxSlot0/RewardBox(Clone)/StateLabel: label \"Locked\"", GameRun.Screen());

		GameRun.Tap("B1UIPopupInfinityModeRewardBoxIdentity.OnClickRewardBox", "@" + Infinity + "/RewardBoxSlot0/RewardBox(Clone)");
		Assert.Equal("Popup_InfinityModeRewardBoxInfo", B1LobbyManager.Instance.CurrentPopupName);
		// A second tap on the box while its info shows opens the same popup again; one close still closes it.
		GameRun.Tap("B1UIPopupInfinityModeRewardBoxIdentity.OnClickRewardBox", "@" + Infinity + "/RewardBoxSlot0/RewardBox(Clone)");
		GameRun.Tap("B1UIPopupInfinityModeRewardBoxInfoIdentity.OnClickClose");
		Assert.Equal("Popup_InfinityMode", B1LobbyManager.Instance.CurrentPopupName);
		GameRun.Tap("B1UIPopupInfinityModeRewardBoxIdentity.OnClickRewardBox", "@" + Infinity + "/RewardBoxSlot0/RewardBox(Clone)");
		GameRun.Tap("B1UIPopupInfinityModeRewardBoxInfoIdentity.OnClickRewardList");
		// Each box icon in the reward list switches the rows: icon 0 lists gold 100 to 300, icon 1
		// lists 200 to 600.
		Assert.Contains(RewardList + "/RewardListScroll/RewardListSlot0/RewardDesc: label \"Gold X100 ~ X300\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupInfinityModeRewardListIdentity.OnClickInfinityModeRewardBox", "@" + RewardList + "/RewardBoxIcon1");
		Assert.Contains(RewardList + "/RewardListScroll/RewardListSlot0/RewardDesc: label \"Gold X200 ~ X600\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupInfinityModeRewardListIdentity.OnClickClose");

		// A locked box opens only for the cash of its whole unlock time; once unlocking it is not locked.
		int cash = Client.Player.GetCash(), gold = Client.Player.GetGold();
		// With all cash removed, opening a locked box is refused and the box stays in its slot.
		Client.Player.DecreaseCash(cash);
		Client.TryInfinityModeRewardBoxOpen(0, (r, items) => code = r);
		Assert.Equal(B1GameResultCode.Player_CashShortage, code);
		Assert.NotNull(Client.InfinityMode.GetRewardBox(0));
		Client.Player.IncreaseCash(cash);
		// With the cash back, the locked box's button starts the unlock instead of opening it, and
		// the timer shows 15 minutes left.
		GameRun.Tap("B1UIPopupInfinityModeRewardBoxInfoIdentity.OnClickUnlockStartOrOpen");
		Assert.Equal(B1InfinityModeData.RewardBox.RewardBoxState.Unlocking, Client.InfinityMode.GetRewardBox(0).GetState());
		Assert.Contains(BoxInfo + "/RemainTimePanel/RemainTimeLabel: label \"00:15:00\"", GameRun.Screen());
		Client.TryInfinityModeRewardBoxUnlockStart(0, r => code = r);
		// An unlock cannot be started twice: the box is already unlocking.
		Assert.Equal(B1GameResultCode.InfinityMode_RewardBoxNotLocked, code);

		// Opening the unlocking box now costs 3 cash here, pays gold, empties slot 0 and shows the
		// result popup. Three seconds of frames let that finish.
		GameRun.Tap("B1UIPopupInfinityModeRewardBoxInfoIdentity.OnClickOpenNow");
		GameRun.Run(3f);
		Assert.Equal(cash - 3, Client.Player.GetCash());
		Assert.True(Client.Player.GetGold() > gold);
		Assert.Null(Client.InfinityMode.GetRewardBox(0));
		Assert.Equal("Popup_RewardBoxResult", B1LobbyManager.Instance.CurrentPopupName);
		GameRun.Restart();
		Assert.True(GameRun.RunUntilScene("LobbyScene", 5f));
		Assert.Null(Client.InfinityMode.GetRewardBox(0));
		// Both the empty slot and the cash spent are read after a restart, so the open was saved.
		Assert.Equal(cash - 3, Client.Player.GetCash());

		// Bought boxes fill the free slots; with none left the full points stay.
		for (int i = 0; i < 4; i++)
		{
			EndInfinity(10, 0);
			Client.TryInfinityModeRewardBoxBuy(r => code = r);
			Assert.Equal(B1GameResultCode.Success, code);
		}
		EndInfinity(10, 0);
		Client.TryInfinityModeRewardBoxBuy(r => code = r);
		Assert.Equal(B1GameResultCode.InfinityMode_NotExist_EmptyRewardBoxSlot, code);
		// A refused buy leaves the ten points unspent.
		Assert.Equal(10, Client.InfinityMode.GetInfinityPoint());

		// An ad moves an unlocking box's start back by its own row's reduce time, in the last slot too.
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickInfinityMode");
		// Slot 3 is the last of the four, filled by the fourth buy.
		GameRun.Tap("B1UIPopupInfinityModeRewardBoxIdentity.OnClickRewardBox", "@" + Infinity + "/RewardBoxSlot3/RewardBox(Clone)");
		GameRun.Tap("B1UIPopupInfinityModeRewardBoxInfoIdentity.OnClickUnlockStartOrOpen");
		long start = Client.InfinityMode.GetRewardBox(3).startTimeUTC;
		GameRun.Tap("B1UIPopupInfinityModeRewardBoxInfoIdentity.OnClickReduceTime");
		// The start time is in DateTime ticks. 600 seconds is 6,000,000,000 ticks, so the box's
		// remaining time shrinks by ten minutes.
		Assert.Equal(start - 600 * TimeSpan.TicksPerSecond, Client.InfinityMode.GetRewardBox(3).startTimeUTC);
	}

	[Fact]
	public void InfinityScoreRewardIsObtainedOnceForAReachedGoal()
	{
		GameRun.LobbyPlayer();
		ClearNormalStages();
		// A best score of 6000 passes the 1000 and 5000 goals but not 20000.
		EndInfinity(0, 6000);
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickInfinityMode");
		// Rows: goal 20000, the player's best, goal 5000, goal 1000.
		Assert.Contains(Infinity + "/RankScrollPanel/PointRewardSlot2/ScoreLabel: label \"5000 pt\"", GameRun.Screen());
		int cash = Client.Player.GetCash();

		// Slot 2 is the 5000 goal's row, which is score reward index 1. Obtaining it pays 20 cash
		// and removes the row's label.
		GameRun.Tap("B1UIInfinityModePointRewardSlotIdentity.OnClickRewardObtain", "@" + Infinity + "/RankScrollPanel/PointRewardSlot2/RewardBtn");
		Assert.Equal(cash + 20, Client.Player.GetCash());
		Assert.True(Client.InfinityMode.IsScoreRewardAcquired(1));
		Assert.DoesNotContain("label \"5000 pt\"", GameRun.Screen());
		B1GameResultCode code = B1GameResultCode.NetworkError;
		// A second obtain for the same goal answers Success but pays nothing: cash stays at the
		// earlier 20 more.
		Client.TryInfinityModeScoreRewardObtain(1, r => code = r);
		Assert.Equal(B1GameResultCode.Success, code);
		Assert.Equal(cash + 20, Client.Player.GetCash());
	}

	// ---- rules ----

	[Fact]
	public void NoShieldTicketOrStarsStopsTheStartsAndTheAutoClear()
	{
		GameRun.LobbyPlayer();
		// A rank-1 clear is short of the stars that auto clear needs.
		ClearStage(0, 0, 0, 1);
		B1GameResultCode code = B1GameResultCode.NetworkError;
		Client.TryAdventureModeStageClearAutoTicket(0, 0, 0, (r, items) => code = r);
		Assert.Equal(B1GameResultCode.AdventureMode_AutoClearRankCountShortage, code);

		ClearStage(0, 0, 1, 3);
		// Counts down from the current ticket stack, so every ticket is spent on stage 1 and the
		// next try finds none.
		for (int i = Stack(AutoClearTicket); i > 0; i--)
		{
			Client.TryAdventureModeStageClearAutoTicket(0, 0, 1, (r, items) => code = r);
			Assert.Equal(B1GameResultCode.Success, code);
		}
		Client.TryAdventureModeStageClearAutoTicket(0, 0, 1, (r, items) => code = r);
		Assert.Equal(B1GameResultCode.AdventureMode_AutoClearTicketCountShortage, code);

		// The daily popup is opened before the shields go. The direct daily start in the reset
		// test is answered first with a need for the daily reset.
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickDailyMode");
		Assert.Equal("Popup_DailyMode", B1LobbyManager.Instance.CurrentPopupName);
		// UseShield with the whole count and the current UTC ticks empties the shields, so both
		// starts below are refused for shields.
		Assert.True(Client.Player.UseShield(Client.Player.GetShield(), DateTime.UtcNow.Ticks));
		int plays = Client.AdventureMode.GetStagePlayCount(0, 0, 0);
		Assert.Equal(B1GameResultCode.Player_ShieldShortage, StartStage(0, 0, 0));
		Client.TryDailyModeStageStart((int)DateTime.Now.DayOfWeek, 0, r => code = r);
		Assert.Equal(B1GameResultCode.Player_ShieldShortage, code);
		// Refused starts use no adventure play and no daily ticket.
		Assert.Equal(plays, Client.AdventureMode.GetStagePlayCount(0, 0, 0));
		Assert.Equal(2, Client.DailyMode.GetTodayPlayTicketCount());
	}

	[Fact]
	public void ConquestStartNeedsAWholeLivingTeamAndAPlayTicket()
	{
		GameRun.LobbyPlayer();
		ClearNormalStages();
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickConquestMode");
		GameRun.Tap("B1UIPopupConquestModeIdentity.OnClickStageSlot", "@" + Conquest + "/StageScrollPanel/StageSlot0");
		int shield = Client.Player.GetShield();
		// Starting before any team is chosen brings up a notice instead of the battle.
		GameRun.Tap("B1UIPopupConquestModeGameReadyIdentity.OnClickBattleStart");
		Assert.Equal("Popup_Notice", B1LobbyManager.Instance.CurrentPopupName);
		GameRun.Tap("B1LobbyManager.OnClickPopupNoticeOK");

		// A lost run leaves every hero of the team dead until revived.
		uint[] team = ChooseTeam();
		// The lost run reports each hero's whole total HP as damage, which leaves all three dead
		// and not revived.
		EndConquest(false, team);
		Assert.All(team, id => Assert.True(Client.ConquestMode.GetCharacterDeadAndNotRevived(id)));
		shield = Client.Player.GetShield();
		// A team with dead heroes cannot start. The lobby stays, and no shield is taken.
		GameRun.Tap("B1UIPopupConquestModeGameReadyIdentity.OnClickBattleStart");
		Assert.Equal("Popup_Notice", B1LobbyManager.Instance.CurrentPopupName);
		GameRun.Tap("B1LobbyManager.OnClickPopupNoticeOK");
		Assert.Equal("LobbyScene", EngineHost.ActiveScene);
		Assert.Equal(shield, Client.Player.GetShield());

		int cash = Client.Player.GetCash();
		// The HP potion of team place 0 goes through the ad-or-cash popup. Paying 20 cash revives
		// that hero only; team[1] stays dead.
		GameRun.Tap("B1UIConquestModeCharSlotIdentity.OnClickHPPotion", "@" + ConquestReady + "/CharSlotPanel0/CharSlot(Clone)/CharacterPanel/HPPotionBtn");
		Assert.Equal("Popup_AdsSelect", B1LobbyManager.Instance.CurrentPopupName);
		GameRun.Tap("B1UIPopupAdsSelectIdentity.OnClickCash");
		Assert.Equal(cash - 20, Client.Player.GetCash());
		Assert.False(Client.ConquestMode.GetCharacterDeadAndNotRevived(team[0]));
		Assert.True(Client.ConquestMode.GetCharacterDeadAndNotRevived(team[1]));

		// The day's free play is used by a clear; more plays are bought with cash.
		EndConquest(true, team);
		Assert.Equal(0, Client.ConquestMode.GetStagePlayTicketCount(0));
		B1GameResultCode code = B1GameResultCode.NetworkError;
		Client.TryConquestModeStageStart(0, r => code = r);
		Assert.Equal(B1GameResultCode.ConquestMode_PlayTicketShortage, code);
		Client.TryConquestModeBuyPlayTicket(0, r => code = r);
		Assert.Equal(B1GameResultCode.Success, code);
		Assert.Equal(1, Client.ConquestMode.GetStagePlayTicketCount(0));
		// Cash is down 40 from before the potion: 20 for the revive and 20 for the ticket.
		Assert.Equal(cash - 40, Client.Player.GetCash());
	}

	[Fact]
	public void DailyConquestAndInfinityStartsWaitForTheDailyResetAndTheResetRefillsTheTickets()
	{
		GameRun.LobbyPlayer();
		ClearNormalStages();
		int today = (int)DateTime.Now.DayOfWeek;
		B1GameResultCode daily = B1GameResultCode.NetworkError, conquest = daily, infinity = daily;
		// Each mode's first start after the player is made is refused until its daily reset; that
		// call runs the reset, so the repeat below succeeds.
		Client.TryDailyModeStageStart(today, 0, r => daily = r);
		Client.TryConquestModeStageStart(0, r => conquest = r);
		Client.TryInfinityModeStageStart(false, r => infinity = r);
		Assert.Equal(B1GameResultCode.DailyMode_NeedDailyReset, daily);
		Assert.Equal(B1GameResultCode.ConquestMode_NeedDailyReset, conquest);
		Assert.Equal(B1GameResultCode.InfinityMode_NeedDailyReset, infinity);

		Client.TryDailyModeStageStart(today, 0, r => daily = r);
		Assert.Equal(B1GameResultCode.Success, daily);
		// Two cleared ends use today's two tickets. Another start is short, and a different day is
		// refused as not today.
		for (int i = 0; i < 2; i++) Client.TryDailyModeStageEnd(today, 0, true, 0, 0, 1, 0, false, 60, false, false, 0, (r, items) => daily = r);
		Assert.Equal(0, Client.DailyMode.GetTodayPlayTicketCount());
		Client.TryDailyModeStageStart(today, 0, r => daily = r);
		Assert.Equal(B1GameResultCode.DailyMode_PlayTicketShortage, daily);
		Client.TryDailyModeStageStart((today + 1) % 7, 0, r => daily = r);
		Assert.Equal(B1GameResultCode.DailyMode_NotDayOfWeek, daily);

		// A reset time a day and an hour ahead passes the next reset. UpdateResetTime answers
		// true, refills both tickets and zeroes the clear count.
		Assert.True(Client.DailyMode.UpdateResetTime(DateTime.UtcNow.AddDays(1).AddHours(1).Ticks));
		Assert.Equal(2, Client.DailyMode.GetTodayPlayTicketCount());
		Assert.Equal(0, Client.DailyMode.GetTodayClearCount());
	}

	[Fact]
	public void LockedModesStagesAndDifficultiesOpenNothing()
	{
		GameRun.LobbyPlayer();
		// A fresh player sees the conquest opening level on the home screen.
		Assert.Contains("ConquestModeOpenLabel: label \"Opens at player level 3.\"", GameRun.Screen());
		foreach (string mode in new[] { "Conquest", "Daily", "Infinity" })
		{
			GameRun.Tap("B1UILobbyHomeIdentity.OnClick" + mode + "Mode");
			// A locked mode's button opens no popup, so the current popup name stays empty.
			Assert.Equal("", B1LobbyManager.Instance.CurrentPopupName);
		}

		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_AdventureModeStart");
		// The stage after stage 0 is locked for a fresh player, so its slot answers with a notice.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_AdventureModeStageSelect_StageSlot", "@" + Select + "/StageScrollPanel/StageSlot1");
		Assert.Equal("Popup_Notice", B1LobbyManager.Instance.CurrentPopupName);
		GameRun.Tap("B1LobbyManager.OnClickPopupNoticeOK");
		// A locked difficulty also answers with a notice and leaves the focus on difficulty 0.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_AdventureModeStageSelect_LevelDifficulty1");
		Assert.Equal("Popup_Notice", B1LobbyManager.Instance.CurrentPopupName);
		GameRun.Tap("B1LobbyManager.OnClickPopupNoticeOK");
		Assert.Contains(Select + "/Difficulty0/Focus: sprite", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_AdventureModeStageSelect_Close");

		// Level 3 opens the conquest popup; its stage waits for adventure stage 1-3.
		Client.Player.LevelUp(300);
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickConquestMode");
		Assert.Equal("Popup_ConquestMode", B1LobbyManager.Instance.CurrentPopupName);
		Assert.Contains(Conquest + "/StageScrollPanel/StageSlot0/LockIcon: sprite", GameRun.Screen());
		GameRun.Tap("B1UIPopupConquestModeIdentity.OnClickStageSlot", "@" + Conquest + "/StageScrollPanel/StageSlot0");
		Assert.Equal("Popup_Notice", B1LobbyManager.Instance.CurrentPopupName);
	}

	// ---- helpers ----

	/// <summary>Starts and wins an adventure stage with the given rank style (3 = all three stars).</summary>
	static void ClearStage(int area, int difficulty, int stage, int rankStyle)
	{
		// The stage must start before its end is accepted. The end reports a clear with the given
		// rank style and fixed values for the other positional arguments.
		Assert.Equal(B1GameResultCode.Success, StartStage(area, difficulty, stage));
		B1GameResultCode code = B1GameResultCode.NetworkError;
		Client.TryAdventureModeStageEnd(area, difficulty, stage, true, 100, 100, 100, 0, 0, 100, rankStyle, true, 0, false, 60, false, false, 0, (r, items) => code = r);
		Assert.Equal(B1GameResultCode.Success, code);
	}

	/// <summary>All six normal stages with three stars: player level 4, 18 stars, stage 1-3 cleared.</summary>
	static void ClearNormalStages()
	{
		for (int stage = 0; stage < 6; stage++) ClearStage(0, 0, stage, 3);
	}

	/// <summary>
	/// Returns the result code; NetworkError, the seed, would only stay if the callback never ran.
	/// </summary>
	static B1GameResultCode StartStage(int area, int difficulty, int stage)
	{
		B1GameResultCode code = B1GameResultCode.NetworkError;
		Client.TryAdventureModeStageStart(area, difficulty, stage, false, r => code = r);
		return code;
	}

	/// <summary>Puts the first three heroes of the change list into the three team places of the conquest ready popup.</summary>
	static uint[] ChooseTeam()
	{
		uint[] team = new uint[3];
		for (int i = 0; i < 3; i++)
		{
			// Tapping team place i opens the change list. Choosing row 0, slot i then puts that
			// hero there, and the client is asked which table id it now holds.
			GameRun.Tap("B1UIConquestModeCharSlotIdentity.OnClickSlot", "@" + ConquestReady + "/CharSlotPanel" + i + "/CharSlot(Clone)");
			GameRun.Tap("B1UIConquestModeCharSlotIdentity.OnClickChangeCharacterSlot", "@" + ConquestReady + "/CharChangePanel/CharChangeScrollPanel/Row0/Slot" + i);
			team[i] = Client.ConquestMode.GetTeamCharacterTableId(i);
		}
		return team;
	}

	/// <summary>A conquest run of stage 0; the team reports its whole HP lost on a loss and none on a clear.</summary>
	static void EndConquest(bool clear, uint[] team)
	{
		B1GameResultCode code = B1GameResultCode.NetworkError;
		Client.TryConquestModeStageStart(0, r => code = r);
		Assert.Equal(B1GameResultCode.Success, code);
		int[] damage = new int[3];
		for (int i = 0; i < 3; i++)
		{
			B1CharacterData hero = Client.CharInven.GetCharacter(team[i]);
			// UpdateStatus is called before reading TotalHP so the loss damage equals the hero's
			// current total.
			hero.UpdateStatus();
			damage[i] = clear ? 0 : (int)hero.TotalHP;
		}
		// A clear reports 100 and no damage, a loss 50 and full damage. The remaining arguments
		// are fixed values.
		Client.TryConquestModeStageEnd(0, clear, clear ? 100 : 50, team[0], damage[0], team[1], damage[1], team[2], damage[2], clear ? 0 : 50, 0, 0, 0, 0, clear ? 100 : 0, false, 0, false, 60, false, false, 0, (r, items) => code = r);
		Assert.Equal(B1GameResultCode.Success, code);
	}

	static B1GameResultCode ResetPlays(int stage)
	{
		B1GameResultCode code = B1GameResultCode.NetworkError;
		// Resets a stage of area 0, difficulty 0 and returns the result code.
		Client.TryAdventureModeStagePlayCountReset(0, 0, stage, r => code = r);
		return code;
	}

	/// <summary>An infinity run that ends with the given points and score (the first start also runs the daily reset).</summary>
	static void EndInfinity(int points, int score)
	{
		B1GameResultCode code = B1GameResultCode.NetworkError;
		Client.TryInfinityModeStageStart(false, r => code = r);
		// Any start may meet the pending daily reset; that refusal runs it, so a single retry is
		// enough.
		if (code == B1GameResultCode.InfinityMode_NeedDailyReset) Client.TryInfinityModeStageStart(false, r => code = r);
		Assert.Equal(B1GameResultCode.Success, code);
		// Ends stage 0 with the given infinity points and score; the other values are fixed.
		Client.TryInfinityModeStageEnd(0, 1, true, 0, 0, 0, 0, false, 60, points, score, false, false, 0, (r, items) => code = r);
		Assert.Equal(B1GameResultCode.Success, code);
	}

	/// <summary>
	/// Goes through the stage select on difficulty 0 and stops at the ready popup of the given
	/// stage slot.
	/// </summary>
	static void OpenReady(int stage)
	{
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_AdventureModeStart");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_AdventureModeStageSelect_LevelDifficulty0");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_AdventureModeStageSelect_StageSlot", "@" + Select + "/StageScrollPanel/StageSlot" + stage);
		Assert.Equal("Popup_AdventureModeGameReady", B1LobbyManager.Instance.CurrentPopupName);
	}

	static int Stack(uint itemTableId)
	{
		B1ItemData item = Client.ItemInven.GetStackableItemByTableId(itemTableId);
		// An item that was never given has no stack, which counts as 0.
		return item == null ? 0 : item.GetStackCount();
	}

	/// <summary>
	/// Runs the battle until its result screen; a wiped team gives up on the continue popup.
	/// Answers whether the stage was cleared.
	/// </summary>
	static bool PlayToTheResult()
	{
		// Steps of one second up to 300, until a result line appears; t advances on give-up taps
		// too, so the loop is bounded either way.
		for (float t = 0; t < 300f && !Shows("GameResult/", "/StageNameLabel:"); t += 1f)
		{
			// When the team is wiped the continue popup waits for an answer; giving up lets the
			// result screen come.
			if (Shows("/Popup_ContinuePlay/", "/GiveupLabel:"))
				GameRun.Tap("B1PlayerController.OnClickContinuewPlayGiveup");
			else
				GameRun.Run(1f);
		}
		// Fails the test if 300 steps pass with no result screen. The bridge's clear flag is the
		// answer.
		Assert.True(Shows("GameResult/", "/StageNameLabel:"));
		return B1SceneDataBridge.Instance.stageClear;
	}

	/// <summary>Whether the screen has a line under the first path part that holds the second.</summary>
	static bool Shows(string root, string part)
	{
		// Both parts must be on the same dump line, so a path and a field from different objects
		// do not match.
		foreach (string line in GameRun.Screen().Split('\n'))
			if (line.Contains(root) && line.Contains(part)) return true;
		return false;
	}

	static void BackToTheLobby()
	{
		// OK on the result screen returns to the lobby, and the helper waits up to five seconds
		// for it to load.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_RewardScene_GameResult_OK");
		Assert.True(GameRun.RunUntilScene("LobbyScene", 5f));
	}
}
