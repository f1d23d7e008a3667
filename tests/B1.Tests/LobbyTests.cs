/*
 * Drives the login scene and the lobby through GameRun: it taps the handlers bound to controls,
 * presses keys on the engine host, and then reads the rendered screen dump, the lobby manager's
 * current popup and section names, and the player's data. Every test first calls NewPlayer or
 * LobbyPlayer, so each one starts from a new data folder. Some tests reach into statics or private
 * fields by reflection to set up a case, and reset the statics afterwards. The helpers at the end
 * turn a key press into a one-second run, find the first live instance of a view type, and build
 * the hierarchy path that an "@" argument of Tap names.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Login and the lobby shell: the login scene, the home, the menus and the popup stack with the back
/// key, and the popups of the home and the options (notice, attendance, buffs, options, language,
/// cloud save, exit, leaderboards, help).
/// </summary>
public class LobbyTests
{
	[Fact]
	public void LoginStartsANewPlayerAndTakesASavedOneStraightToTheLobby()
	{
		GameRun.NewPlayer();
		// NewPlayer already ran one second after loading LoginScene; two more seconds check that a
		// player without a save stays on the login scene until Start is tapped.
		GameRun.Run(2f);
		Assert.Equal("LoginScene", EngineHost.ActiveScene);
		Assert.Contains("StartBtnLabel: label \"Start\"", GameRun.Screen());
		GameRun.Tap("B1Login.OnClickStart");
		// For a new player, Start leads to GameScene and not to the lobby; RunUntilScene steps in
		// half-second runs for up to three seconds.
		Assert.True(GameRun.RunUntilScene("GameScene", 3f));

		// LobbyPlayer points B1_DATA at a second new folder, so nothing from the first part
		// carries over.
		GameRun.LobbyPlayer();
		GameRun.Client.Player.IncreaseGold(123);
		// The save is written before Restart, which keeps the same data folder, so the login scene
		// finds it and goes straight to LobbyScene.
		GameRun.Client.Save();
		int gold = GameRun.Client.Player.GetGold();

		GameRun.Restart();
		Assert.True(GameRun.RunUntilScene("LobbyScene", 5f));
		Assert.Equal(gold, GameRun.Client.Player.GetGold());
		// The label formats gold with group separators in the invariant culture, so 1234 would
		// appear as "1,234".
		Assert.Contains("GoldLabel: label \"" + gold.ToString("N0", CultureInfo.InvariantCulture) + "\"", GameRun.Screen());
	}

	[Fact]
	public void CloudLoadAtLoginBringsTheCloudGameToANewInstall()
	{
		GameRun.LobbyPlayer();
		GameRun.Client.Player.IncreaseGold(777);
		GameRun.Client.Save();
		int gold = GameRun.Client.Player.GetGold();
		// The cloud save is requested after the sign-in, and its callback result is read only
		// after the one-second run below.
		B1GooglePlayGameManager.Instance.Login(result => { });
		var saved = B1GameResultCode.UnknownError;
		GameRun.Client.RequestCloudSaveGame((result, save) => saved = result);
		GameRun.Run(1f);
		Assert.Equal(B1GameResultCode.System_CloudSaveSuccess, saved);
		// Deleting the local save makes the restart behave like a new install, so only the cloud
		// copy can bring the gold back.
		File.Delete(Path.Combine(GameRun.Client.GetSaveFilePath(), "save.sav"));

		GameRun.Restart();
		GameRun.Run(1f);
		Assert.Equal("LoginScene", EngineHost.ActiveScene);
		// The first Load and its OK lead to notice 3976, the same message that follows the sign-in
		// in the options' cloud save; only the second Load with its OK brings the cloud game into
		// the lobby.
		GameRun.Tap("B1Login.OnClickLoad");
		GameRun.Tap("B1Login.OnClickPopupNoticeOk");
		Assert.Contains(B1DataNodeHelper.GetSystemMessage(3976), GameRun.Screen());
		GameRun.Tap("B1Login.OnClickPopupNoticeOk");
		GameRun.Tap("B1Login.OnClickLoad");
		GameRun.Tap("B1Login.OnClickPopupNoticeOk");

		Assert.True(GameRun.RunUntilScene("LobbyScene", 5f));
		Assert.Equal(gold, GameRun.Client.Player.GetGold());
	}

	[Fact]
	public void BackKeyOnTheLoginButtonsAsksToQuit()
	{
		GameRun.NewPlayer();
		GameRun.Run(1f);
		// Escape on the login buttons shows the quit question (message 811); Cancel removes it
		// without a quit request, and OK sets QuitRequested.
		Key(KeyCode.Escape);
		Assert.Contains(B1DataNodeHelper.GetSystemMessage(811), GameRun.Screen());
		GameRun.Tap("B1Login.OnClickPopupNoticeCancel");
		Assert.DoesNotContain(B1DataNodeHelper.GetSystemMessage(811), GameRun.Screen());
		Assert.False(EngineHost.QuitRequested);

		Key(KeyCode.Escape);
		GameRun.Tap("B1Login.OnClickPopupNoticeOk");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void HomeShowsThePlayerWithClosedPopupsHiddenAndALevelUpOnReturn()
	{
		GameRun.LobbyPlayer();
		string screen = GameRun.Screen();
		// The level label is message 1175 followed directly by the level number, so a new player's
		// label ends in "1".
		Assert.Contains("Home/PlayerLevelLabel: label \"" + B1DataNodeHelper.GetSystemMessage(1175) + "1\"", screen);
		Assert.Contains("Home/PlayerLevelExpLabel: label \"0/" + GameRun.Client.Player.GetNeedExp() + "\"", screen);
		Assert.Contains("InfinityModeOpenLabel", screen);
		// No "Popup_" path in the dump means that no popup panel is rendered on the home.
		Assert.DoesNotContain("Popup_", screen);
		// LiveBuild: the cheat button is hidden, so it can't be tapped, and there is no cheat popup.
		Assert.False(((B1UILobbyHomeIdentity)UnityEngine.Object.FindObjectsOfType(typeof(B1UILobbyHomeIdentity))[0]).CheatButton.gameObject.activeSelf);
		// Tap refuses the cheat handler both with an explicit path to the hidden button and
		// without any path.
		Assert.Throws<ArgumentException>(() => GameRun.Tap("B1UILobbyHomeIdentity.OnClickCheat", "@UIRoot_LobbyPart/GameScreenPanel/Home/CheatButton"));
		Assert.Throws<ArgumentException>(() => GameRun.Tap("B1UILobbyHomeIdentity.OnClickCheat"));
		// Only a control's handler is tapped, and only at a control bound to it: not a method of
		// the game's, nor a view's handler at another view's button.
		Assert.Throws<ArgumentException>(() => GameRun.Tap("B1GameClient.InitializeNewGame", "@UIRoot_LobbyPart/GameScreenPanel/Bottom_Menu/HomeButton"));
		// OnClickDailyMode is a real handler of the home view, but the HomeButton is not bound to
		// it, so the tap is refused and no popup opens.
		Assert.Throws<ArgumentException>(() => GameRun.Tap("B1UILobbyHomeIdentity.OnClickDailyMode", "@UIRoot_LobbyPart/GameScreenPanel/Bottom_Menu/HomeButton"));
		Assert.Equal(string.Empty, Lobby.CurrentPopupName);
		// An open popup's event block covers the lobby part.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Option_Open", "@UIRoot_LobbyPart/GameScreenPanel/Bottom_Menu/OptionButton");
		// With the option popup open, the gacha button lies under the popup's event block, so the
		// tap throws and the lobby stays on Home.
		Assert.Throws<ArgumentException>(() => GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Gacha", "@UIRoot_LobbyPart/GameScreenPanel/Bottom_Menu/GachaButton"));
		Assert.Equal("Home", Lobby.CurrentLobbyName);
		Key(KeyCode.Escape);
		Assert.Equal(string.Empty, Lobby.CurrentPopupName);

		// Back from a stage with enough exp for level 4: the home shows the level-up and opens infinity mode.
		GameRun.Client.Player.LevelUp(100000);
		Assert.True(GameRun.Client.Player.GetLevel() >= 4);
		// The detour through the shop back to home is what makes the home show the level-up notice
		// (title message 720) and hide the infinity-mode lock label.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Shop");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Home");
		screen = GameRun.Screen();
		Assert.Equal("Popup_Notice", Lobby.CurrentPopupName);
		Assert.Contains("TitleLabel: label \"" + B1DataNodeHelper.GetSystemMessage(720) + "\"", screen);
		Assert.DoesNotContain("InfinityModeOpenLabel", screen);
	}

	[Fact]
	public void AFirstClearOfAnAreasLastStageAsksForAReviewOnce()
	{
		GameRun.LobbyPlayer();
		// A static that a story left on in an earlier test of this process.
		B1TutorialHelper._storyPlaying = false;
		// The finally block resets the static return state and the review flag, so later tests in
		// the same process see no pending first clear.
		try
		{
			// Back from the first clear of area 0's stage 15.
			B1GlobalStaticValue.ApplyAdvModeRewardSceneGotoHome(0, 14, 0);
			// The flag marks the first clear that asks for a review; the return to home shows
			// question 3984, and its OK leads to notice 3987.
			B1GlobalStaticValue.AdvModeLastPlayStageFirstClearForRequestReview = true;
			GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Shop");
			GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Home");
			Assert.Contains(B1DataNodeHelper.GetSystemMessage(3984), GameRun.Screen());
			GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
			Assert.Contains(B1DataNodeHelper.GetSystemMessage(3987), GameRun.Screen());
			GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
			Assert.Contains(EngineHost.OpenedUrls, url => url.StartsWith("market://"));
			Assert.True(GameRun.Client.User.GetUserReviewRequestAccepeted());

			// Accepted once: the next first clear asks nothing.
			B1GlobalStaticValue.AdvModeLastPlayStageFirstClearForRequestReview = true;
			GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Shop");
			GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Home");
			Assert.Equal(string.Empty, Lobby.CurrentPopupName);
		}
		finally
		{
			// Passing -1 for area, stage and the last argument clears the return point set at the
			// start of the test.
			B1GlobalStaticValue.ApplyAdvModeRewardSceneGotoHome(-1, -1, -1);
			B1GlobalStaticValue.AdvModeLastPlayStageFirstClearForRequestReview = false;
		}
	}

	[Fact]
	public void BackKeyClosesThePopupsOneByOneThenReturnsHomeThenOpensTheExitPopup()
	{
		GameRun.LobbyPlayer();
		// The top menu's gold button opens the Shop section and hides the Home panel.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_TopMenu_Gold");
		Assert.Equal("Shop", Lobby.CurrentLobbyName);
		Assert.False(Lobby.GetPanel("Home").gameObject.activeSelf);

		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Option_Open");
		GameRun.Tap("B1UIPopupSystemOptionIdentity.OnClickCoupon");
		Assert.Equal("Popup_Coupon", Lobby.CurrentPopupName);
		// Back closes the top of the popup stack first: Coupon returns to Option, and the next
		// back closes Option while the section stays on Shop.
		Key(KeyCode.Escape);
		Assert.Equal("Popup_Option", Lobby.CurrentPopupName);
		Assert.False(Lobby.GetPanel("Popup_Coupon").gameObject.activeSelf);
		Key(KeyCode.Escape);
		Assert.Equal(string.Empty, Lobby.CurrentPopupName);
		Assert.Equal("Shop", Lobby.CurrentLobbyName);

		// With no popup open, back from a section other than Home returns to Home, and back on
		// Home opens the exit popup.
		Key(KeyCode.Escape);
		Assert.Equal("Home", Lobby.CurrentLobbyName);
		Assert.True(Lobby.GetPanel("Home").gameObject.activeSelf);
		Key(KeyCode.Escape);
		Assert.Equal("Popup_GameExit", Lobby.CurrentPopupName);
	}

	[Fact]
	public void ExitPopupClosesOnCancelAndQuitsOnOk()
	{
		GameRun.LobbyPlayer();
		Key(KeyCode.Escape);
		Assert.Contains("GameExitQuestionDescLabel: label \"" + B1DataNodeHelper.GetSystemMessage(3979) + "\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupGameExitIdentity.OnClickCancel");
		Assert.Equal(string.Empty, Lobby.CurrentPopupName);
		Assert.False(EngineHost.QuitRequested);

		Key(KeyCode.Escape);
		GameRun.Tap("B1UIPopupGameExitIdentity.OnClickOk");
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void BuffsAreBoughtWithCashOrAnAdAndAShortageOfCashSendsToTheShop()
	{
		GameRun.LobbyPlayer();
		B1PlayerData player = GameRun.Client.Player;
		B1DataNode info = B1DataNodeHelper.GetPlayerInfoTable();
		int cash = player.GetCash();
		// A cash purchase takes exactly the auto-skill buff price from the player info table and
		// starts a positive remaining time; OK closes the notice it leaves.
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickAutoSkillBuffApplyByCash");
		Assert.Equal(cash - B1DataNodeHelper.GetPlayerInfoTableAutoSkillBuffRechargePriceCash(info), player.GetCash());
		Assert.True(player.GetAutoSkillBuffReminTimeSec() > 0);
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");

		// For the ad path, the test checks only the buff's remaining time and its description
		// label on the home.
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickAutoReplayBuffApplyByAds");
		Assert.True(player.GetAutoReplayBuffReminTimeSec() > 0);
		Assert.Contains("Home/AutoReplayBuffPanel/AutoReplayBuffDescLabel", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");

		// No cash: the notice tells so; Cancel stays home, OK goes to the shop.
		player.SetCash(0);
		int replaySec = player.GetAutoReplayBuffReminTimeSec();
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickAutoReplayBuffApplyByCash");
		Assert.Contains(B1DataNodeHelper.GetSystemMessage(807), GameRun.Screen());
		// The check uses <= because the remaining time may count down during the one-second run,
		// but it must not grow without cash.
		Assert.True(player.GetAutoReplayBuffReminTimeSec() <= replaySec);
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_Cancel");
		Assert.Equal("Home", Lobby.CurrentLobbyName);
		// The second shortage, this time on the skill buff, is answered with OK, which switches to
		// the Shop while the cash stays at zero.
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickAutoSkillBuffApplyByCash");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.Equal("Shop", Lobby.CurrentLobbyName);
		Assert.Equal(0, player.GetCash());
	}

	[Fact]
	public void AttendanceRewardIsClaimedOnceAndRestPointsCountTheTimeAway()
	{
		GameRun.LobbyPlayer();
		B1PlayerData player = GameRun.Client.Player;
		// The player leaves the app for an hour (the logout time the pause kept, set an hour back):
		// one rest point for each 360 s away.
		EngineHost.ApplicationPause(true);
		// The pause stores the logout time in ticks in this private field; moving it back by
		// TicksPerHour before the resume makes the game count an hour away.
		FieldInfo logout = typeof(B1AttendanceData).GetField("_lastLogoutTimeUtc", BindingFlags.Instance | BindingFlags.NonPublic);
		logout.SetValue(GameRun.Client.Attendance, (long)logout.GetValue(GameRun.Client.Attendance) - TimeSpan.TicksPerHour);
		EngineHost.ApplicationPause(false);
		GameRun.Run(1f);
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickEvent");
		// An hour away is 3600 s, and 3600 / 360 gives 10 rest points out of 100.
		Assert.Contains("RestPointLabel: label \"10/100\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupAttendanceIdentity.OnClickClose");

		GameRun.Tap("B1UILobbyHomeIdentity.OnClickEvent");
		Assert.Equal("Popup_Attendance", Lobby.CurrentPopupName);
		Assert.Contains("ConsecutiveLoginRewardNotice: sprite", GameRun.Screen());
		int gold = player.GetGold(), cash = player.GetCash(), shield = player.GetShield();

		GameRun.Tap("B1UIPopupAttendanceIdentity.OnClickConsecutiveLoginReward");
		Assert.Equal("Popup_ItemList", Lobby.CurrentPopupName);
		// The reward may be gold, cash or shield, so the test checks only that their sum rises.
		Assert.True(player.GetGold() + player.GetCash() + player.GetShield() > gold + cash + shield);
		Key(KeyCode.Escape);
		Assert.DoesNotContain("ConsecutiveLoginRewardNotice: sprite", GameRun.Screen());

		gold = player.GetGold();
		GameRun.Tap("B1UIPopupAttendanceIdentity.OnClickConsecutiveLoginReward");
		// A second claim on the same day is refused with message 1394 and leaves the gold
		// unchanged.
		Assert.Contains(B1DataNodeHelper.GetSystemMessage(1394), GameRun.Screen());
		Assert.Equal(gold, player.GetGold());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");

		// The fourth day's reward is a summon: it lands in the bag even when the bag is full.
		B1ItemInvenData bag = GameRun.Client.ItemInven;
		// Reflection sets the login streak to 4 and marks its reward as unclaimed, so the next
		// claim counts as a new fourth-day reward.
		typeof(B1AttendanceData).GetField("_consecutiveLoginDayCount", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GameRun.Client.Attendance, 4);
		typeof(B1AttendanceData).GetField("_consecutiveLoginRewardAcquired", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GameRun.Client.Attendance, false);
		// The bag is filled with item 40101 until IsItemInvenFull returns true, so the summon has
		// to land beyond the full count.
		while (!bag.IsItemInvenFull())
			bag.AddItem(new B1ItemData(40101, GameRun.Client.GameData.GetFixedRandomData()), false);
		int items = bag.GetOccupyItemCount();
		GameRun.Tap("B1UIPopupAttendanceIdentity.OnClickConsecutiveLoginReward");
		Assert.Equal(items + 1, bag.GetOccupyItemCount());
	}

	[Fact]
	public void OptionChangesAreKeptInPlayerPrefs()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Option_Open");
		// Live finds the option view once its popup is open; the view's controls give the paths
		// that the tab taps need.
		var identity = Live<B1UIPopupSystemOptionIdentity>();
		// OnClickTab chooses a tab by the control it is tapped from, so each tap passes the path
		// of that tab's button.
		GameRun.Tap("B1UIPopupSystemOptionIdentity.OnClickTab", "@" + PathOf(identity.OptionTabBtn));
		Assert.True(identity.BGMOnOffCheck.IsVisible);
		GameRun.Tap("B1UIPopupSystemOptionIdentity.OnClickBGMOnOffCheck");
		Assert.False(identity.BGMOnOffCheck.IsVisible);
		// The slider value is set directly, and tapping its handler then stores that value.
		identity.SoundEffectSlider.Value = 40;
		GameRun.Tap("B1UIPopupSystemOptionIdentity.OnClickSoundEffectSlider");
		GameRun.Tap("B1UIPopupSystemOptionIdentity.OnClickTab", "@" + PathOf(identity.ControlTabBtn));
		GameRun.Tap("B1UIPopupSystemOptionIdentity.OnClickControlTypeVirtualPadOnCheck");
		GameRun.Tap("B1UIPopupSystemOptionIdentity.OnClickSkillButtonPositionRightOnCheck");
		Key(KeyCode.Escape);

		// Each default differs from the value the test expects, so a key that was never written
		// fails the check.
		Assert.Equal(0, PlayerPrefs.GetInt("BGMOnOff", 1));
		Assert.Equal(40, PlayerPrefs.GetInt("EffectSoundVolume", 100));
		Assert.Equal((int)B1PlayerMoveController.ControlType.CT_VirtualPad, PlayerPrefs.GetInt("ControlType", -1));
		Assert.Equal(1, PlayerPrefs.GetInt("SkillButtonRight", 0));

		// After a restart the popup reads the prefs back, so the BGM check stays hidden and the
		// slider shows 40.
		GameRun.Restart();
		Assert.True(GameRun.RunUntilScene("LobbyScene", 5f));
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Option_Open");
		identity = Live<B1UIPopupSystemOptionIdentity>();
		GameRun.Tap("B1UIPopupSystemOptionIdentity.OnClickTab", "@" + PathOf(identity.OptionTabBtn));
		Assert.False(identity.BGMOnOffCheck.IsVisible);
		Assert.Equal(40f, identity.SoundEffectSlider.Value);
	}

	[Fact]
	public void LanguageChosenInTheOptionsReloadsTheLobbyInThatLanguage()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Option_Open");
		GameRun.Tap("B1UIPopupSystemOptionIdentity.OnClickLanguage");
		string screen = GameRun.Screen();
		// Brackets around a name mark the current language.
		Assert.Contains("LanguageListPanel/English: button \"[ English ]\"", screen);
		Assert.Contains("LanguageListPanel/Korean: button \"Korean\"", screen);

		// The tap comes from the Korean entry beneath the language list panel.
		GameRun.Tap("B1UIPopupLanguageIdentity.OnClickLanguage", "@" + PathOf(Live<B1UIPopupLanguageIdentity>().LanguageListPanel) + "/Korean");
		// One more second lets the lobby reload in the new language before the checks.
		GameRun.Run(1f);
		Assert.Equal("LobbyScene", EngineHost.ActiveScene);
		Assert.Equal("Korean", I2.Loc.LocalizationManager.CurrentLanguage);
		Assert.Contains("InfinityModeOpenLabel: label \"플레이어 레벨 4에 열립니다.\"", GameRun.Screen());
		Assert.Equal(string.Empty, Lobby.CurrentPopupName);
		// The shop's own tab caption and the gold buy question, its particle marker resolved.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_TopMenu_Gold");
		Assert.Contains("Shop/Tabs/Tab2: button \"골드\"", GameRun.Screen());
		// Slot1 of the gold tab asks the gold purchase question, and Cancel closes it.
		GameRun.Tap("B1UIShopInvenIdentity.OnClickBuy", "@UIRoot_LobbyPart/GameScreenPanel/Shop/Panel/Slot1");
		Assert.Contains("골드를 구매하시겠습니까?", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_Cancel");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Option_Open");
		Assert.Contains("GameInfoTabPanel/CouponBtn: button \"쿠폰\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupSystemOptionIdentity.OnClickLanguage");
		// After the switch, the brackets move to the Korean entry.
		Assert.Contains("LanguageListPanel/Korean: button \"[ Korean ]\"", GameRun.Screen());
	}

	[Fact]
	public void CloudSaveThenLoadBringsTheSavedGameBack()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Option_Open");
		// Not signed in: the notice's OK signs in, then the save goes through.
		GameRun.Tap("B1UIPopupSystemOptionIdentity.OnClickSave");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.Contains(B1DataNodeHelper.GetSystemMessage(3976), GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		GameRun.Tap("B1UIPopupSystemOptionIdentity.OnClickSave");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.Contains(B1DataNodeHelper.GetSystemMessage(3971), GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		// This gold amount was saved to the cloud; the 500 added afterwards exists only locally,
		// and the cloud load is expected to undo it.
		int gold = GameRun.Client.Player.GetGold();

		GameRun.Client.Player.IncreaseGold(500);
		GameRun.Client.Save();
		GameRun.Tap("B1UIPopupSystemOptionIdentity.OnClickLoad");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.Contains(B1DataNodeHelper.GetSystemMessage(3974), GameRun.Screen());
		// OK goes through the login scene, which loads the game, to the lobby.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.True(GameRun.RunUntilScene("LobbyScene", 5f));
		Assert.Equal(gold, GameRun.Client.Player.GetGold());
	}

	[Fact]
	public void LeaderboardsSignInOnTheFirstTapAndFriendsAreInvited()
	{
		GameRun.LobbyPlayer();
		// The pad opens the sign-in panel; the first leaderboard tap signs in and leaves no popup
		// open.
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickGPGSPad");
		Assert.True(Live<B1UILobbyHomeIdentity>().GPGSPanel.IsVisible);
		GameRun.Tap("B1UILobbyHomeIdentity.OnClickLeaderBoard", "@UIRoot_LobbyPart/GameScreenPanel/Home/GPGSPanel/LeaderBoardButton");
		Assert.True(B1GooglePlayGameManager.Instance.IsLoggedIn());
		Assert.Equal(string.Empty, Lobby.CurrentPopupName);
		// Input is free again after the sign-in: the back key works.
		Key(KeyCode.Escape);
		Assert.Equal("Popup_GameExit", Lobby.CurrentPopupName);
		Key(KeyCode.Escape);

		// The Friend section's invite button invites Facebook friends.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Friend");
		GameRun.Tap("B1UILobbyFriendIdentity.OnClickInviteFacebook", "@UIRoot_LobbyPart/GameScreenPanel/Friend/InviteFacebookButton");
		// Inviting friends ends in a notice whose description reports the invitation.
		Assert.Contains("Popup_Notice/DescLabel: label \"Your friends were invited.\"", GameRun.Screen());
	}

	[Fact]
	public void HelpShowsTheControlsText()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Option_Open");
		GameRun.Tap("B1UIPopupSystemOptionIdentity.OnClickControlsHelp");
		Assert.Equal("Popup_Help", Lobby.CurrentPopupName);
		// The dump writes a label's line breaks as "\n", so the expected message has its newlines
		// escaped to match.
		Assert.Contains("Popup_Help/DescLabel: label \"" + B1DataNodeHelper.GetSystemMessage(1373).Replace("\n", "\\n") + "\"", GameRun.Screen());
	}

	static B1LobbyManager Lobby => B1LobbyManager.Instance;

	/// <summary>
	/// Presses the key on the host and runs one second, so the game handles it before the next
	/// assertion.
	/// </summary>
	static void Key(KeyCode key)
	{
		EngineHost.PressKey(key);
		GameRun.Run(1f);
	}

	/// <summary>
	/// Returns the first object of type T that FindObjectsOfType reports; First throws if there is
	/// none.
	/// </summary>
	static T Live<T>() where T : UnityEngine.Object => (T)UnityEngine.Object.FindObjectsOfType(typeof(T)).First();

	/// <summary>
	/// Walks up the parent chain to the root and joins the names with "/", so a button under Panel
	/// under Root gives "Root/Panel/Button"; callers add the "@" prefix.
	/// </summary>
	static string PathOf(Component c)
	{
		string path = c.name;
		for (Transform t = c.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}
}
