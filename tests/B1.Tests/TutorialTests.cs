using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby after the prologue (B1LobbyHome.RecursiveProcessTutorial): the stories, played by taps
/// on their prompt; the lobby tutorials, walked through the one control each step highlights (moved
/// over a touch block screen, with a binding to the tutorial made at run time); tutorials passed
/// over because their goal is already met.
/// </summary>
public class TutorialTests
{
	const string Prompt = "UIRoot_PopupTop/GameScreenPanel/Popup_Tutorial(Clone)/TutorialPanel_Top/";
	const string Touch = "@UIRoot_PopupTop/GameScreenPanel/Popup_Tutorial(Clone)/TouchScreen";

	static B1GameClient Client => GameRun.Client;
	static B1UILobbySceneTutorialIdentity Tutorial => B1LobbyManager.Instance.TutorialIdentity;

	[Fact]
	public void StoriesAfterThePrologueAndAfterStageClearsPlayOnTapsAndAreSaved()
	{
		PrologueDone(() => { });
		using (var log = new EngineLog())
		{
			// Story 1, two lines, each shown until the next tap on the prompt.
			string screen = GameRun.Screen();
			Assert.Contains(Prompt + "TutorialPanel_Top_Desc: label \"" + B1DataNodeHelper.GetSystemMessage(100340) + "\"", screen);
			Assert.Contains(Prompt + "TutorialPanel_Top_Portrait: sprite Portrait_Knight", screen);
			// The prompt's touch screen covers the lobby behind it; a tap on it shows the next line.
			Assert.Throws<ArgumentException>(() => GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_TeamManagement", "@UIRoot_LobbyPart/GameScreenPanel/Bottom_Menu/TeamButton"));
			GameRun.Tap("B1UILobbySceneTutorialIdentity.OnTouchEvent", Touch);
			Assert.Contains(Prompt + "TutorialPanel_Top_Desc: label \"" + B1DataNodeHelper.GetSystemMessage(100341) + "\"", GameRun.Screen());
			GameRun.Tap("B1UILobbySceneTutorialIdentity.OnTouchEvent");
			Assert.True(Client.Tutorial.GetStoryCompleted(1));
			// Story 2 waits for stage 0-0-0; the stage tutorial highlights the adventure button.
			Assert.False(Client.Tutorial.GetStoryCompleted(2));
			Assert.DoesNotContain(Prompt, GameRun.Screen());
			Assert.Equal("GameReadyButton", Tutorial.CurrentEventControl.name);
			// Only the highlighted control takes a tap: the touch screen is hidden, and the block
			// screen covers the rest of the lobby.
			Assert.Throws<ArgumentException>(() => GameRun.Tap("B1UILobbySceneTutorialIdentity.OnTouchEvent", Touch));
			Assert.Throws<ArgumentException>(() => GameRun.Tap("B1UILobbySceneTutorialIdentity.OnTouchEvent"));
			Assert.Throws<ArgumentException>(() => GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Gacha", "@UIRoot_LobbyPart/GameScreenPanel/Bottom_Menu/GachaButton"));
			Assert.Equal("Home", B1LobbyManager.Instance.CurrentLobbyName);

			// Back from a first clear of stage 0-0-0: story 2, then tutorial 2 (its goal met) is
			// saved as done and the team tutorial begins.
			ClearStage(0);
			GameRun.Restart();
			Assert.True(GameRun.RunUntilScene("LobbyScene", 10f));
			Assert.Contains(Prompt + "TutorialPanel_Top_Desc: label \"" + B1DataNodeHelper.GetSystemMessage(100342) + "\"", GameRun.Screen());
			GameRun.Tap("B1UILobbySceneTutorialIdentity.OnTouchEvent", Touch);
			GameRun.Tap("B1UILobbySceneTutorialIdentity.OnTouchEvent", Touch);
			Assert.True(Client.Tutorial.GetStoryCompleted(2));
			Assert.True(Client.Tutorial.GetTutorialCompleted(2));
			Assert.False(Client.Tutorial.GetStoryCompleted(3));
			Assert.Equal("TeamButton", Tutorial.CurrentEventControl.name);
			log.AssertNoErrors();
		}

		// Saved: the next start plays no story again.
		GameRun.Restart();
		Assert.True(GameRun.RunUntilScene("LobbyScene", 10f));
		Assert.True(Client.Tutorial.GetStoryCompleted(1) && Client.Tutorial.GetStoryCompleted(2));
		Assert.DoesNotContain(Prompt, GameRun.Screen());
		Assert.Equal("TeamButton", Tutorial.CurrentEventControl.name);
	}

	[Fact]
	public void TeamTutorialWalksTheHighlightedControlsAndAddsHeroTwo()
	{
		PrologueDone(() =>
		{
			ClearStage(0);
			Client.TryTutorialComplete(2, r => { });
			Stories(1, 2);
		});
		Assert.Equal(uint.MaxValue, Client.Player.GetTeamCharacterTableId(1));

		using (var log = new EngineLog())
		{
			TapHighlighted("TeamButton", "B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_TeamManagement");
			TapHighlighted("Slot1", "B1ButtonEventReceiver.OnClick_LobbyScene_Team_HeroSlot");
			Assert.Contains("Popup_CharInfo/HeroIdentity/NameLabel: label \"Richard\"", GameRun.Screen());
			TapHighlighted("TeamJoinButton", "B1UIPopupCharInfoHeroIdentity.OnClickTeamJoin");
			TapHighlighted("SecondPositionButton", "B1UIPopupTeamPositionIdentity.OnClickSecondarySlot");
			TapHighlighted("OKButton", "B1UIPopupTeamPositionIdentity.OnClickOK");
			Assert.Equal(2u, Client.Player.GetTeamCharacterTableId(1));
			TapHighlighted("CloseButton", "B1UIPopupCharInfoIdentity.OnClickClose");
			Assert.Null(B1LobbyManager.Instance._CurrentPopup);
			TapHighlighted("HomeButton", "B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Home");
			log.AssertNoErrors();
		}

		// Home saw the team filled: tutorial 3 saved, the next stage tutorial up; the Home button
		// back in its menu.
		Assert.True(Client.Tutorial.GetTutorialCompleted(3));
		Assert.Equal("GameReadyButton", Tutorial.CurrentEventControl.name);
		Assert.Equal("Bottom_Menu", B1LobbyManager.Instance.GetPanel("Bottom_Menu").GetComponent<B1UILobbyBottomMenuIdentity>().HomeButton.transform.parent.name);
		GameRun.Restart();
		Assert.True(GameRun.RunUntilScene("LobbyScene", 10f));
		Assert.True(Client.Tutorial.GetTutorialCompleted(3));
		Assert.Equal(2u, Client.Player.GetTeamCharacterTableId(1));
		Assert.Equal("GameReadyButton", Tutorial.CurrentEventControl.name);
	}

	[Fact]
	public void GachaAndBowTutorialsEquipTheDrawnBowAndEndInThePlainLobby()
	{
		PrologueDone(() =>
		{
			for (int stage = 0; stage < 3; stage++) ClearStage(stage);
			foreach (uint id in new uint[] { 2, 3, 4, 5, 6 }) Client.TryTutorialComplete(id, r => { });
			Stories(1, 2, 3);
			Client.TryPlayerTeamSetting(1, 2, 3, r => { });
		});

		using (var log = new EngineLog())
		{
			// Tutorial 7: gacha 1's buy button, whose first draw holds the grade 3 bow.
			TapHighlighted("GachaButton", "B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Gacha");
			B1UIGachaIdentity gacha1 = UnityEngine.Object.FindObjectsOfType(typeof(B1UIGachaIdentity)).Cast<B1UIGachaIdentity>().Single(g => g.GetGachaTableId() == 1);
			Assert.Same(gacha1.BuyBtn, Tutorial.CurrentEventControl);
			TapHighlighted("BuyBtn", "B1ButtonEventReceiver.OnClick_LobbyScene_Gacha_Buy_Normal1");
			GameRun.Run(2f);
			TapHighlighted("GachaOKBtn", "B1UIPopupRewardBoxResultIdentity.OnClickOK");
			TapHighlighted("HomeButton", "B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Home");
			Assert.True(Client.Tutorial.GetTutorialCompleted(7));

			// Tutorial 9: the left partner's info, the bow in the bag, equip, close, closing words.
			TapHighlighted("TeamPositionPartnerLeft", "B1ButtonEventReceiver.OnClick_LobbyScene_Home_SecondarySlot");
			Assert.Contains("TutorialTouchBlockScreen/Slot0/Icon: sprite icon_bow_3", GameRun.Screen());
			TapHighlighted("Slot0", "B1ButtonEventReceiver.OnClick_Popup_CharInfo_InvenSlot");
			TapHighlighted("equipBtn", "B1UIPopupItemIdentity.OnClickItemEquip");
			Assert.Equal(10203u, Client.CharInven.GetCharacter(2).GetEquippedItem(B1Enums.ItemTypeID.Weapon).GetTableId());
			TapHighlighted("CloseButton", "B1UIPopupCharInfoIdentity.OnClickClose");
			string words = B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetTutorialTableDescLinkID(9, 4));
			Assert.Contains(Prompt + "TutorialPanel_Top_Desc: label \"" + words + "\"", GameRun.Screen());
			GameRun.Tap("B1UILobbySceneTutorialIdentity.OnTouchEvent", Touch);
			log.AssertNoErrors();
		}

		Assert.True(Client.Tutorial.GetAllTutorialCompleted());
		Assert.DoesNotContain("Popup_Tutorial(Clone)/", GameRun.Screen());
		Assert.Null(B1LobbyManager.Instance._CurrentPopup);

		// A second start: the plain lobby, no tutorial popup made.
		GameRun.Restart();
		Assert.True(GameRun.RunUntilScene("LobbyScene", 10f));
		Assert.Null(B1LobbyManager.Instance.TutorialIdentity);
		Assert.Equal(10203u, Client.CharInven.GetCharacter(2).GetEquippedItem(B1Enums.ItemTypeID.Weapon).GetTableId());
	}

	[Fact]
	public void TutorialsWhoseGoalIsAlreadyMetArePassedAndSaved()
	{
		// Stages 0-0-0..2 cleared, heroes 3 and 2 in the team, gacha 1 drawn: every lobby tutorial's
		// goal is met, and tutorial 9 has no hero 2 on the left to give the bow to.
		PrologueDone(() =>
		{
			for (int stage = 0; stage < 3; stage++) ClearStage(stage);
			Stories(1, 2, 3);
			Client.TryPlayerTeamSetting(1, 3, 2, r => { });
			Client.TryGacha(1, false, (r, items) => Assert.Equal(B1GameResultCode.Success, r));
		});
		foreach (uint id in new uint[] { 2, 3, 4, 5, 6, 7, 9 })
			Assert.True(Client.Tutorial.GetTutorialCompleted(id), "tutorial " + id);
		// None was shown: the tutorial popup was never made.
		Assert.Null(B1LobbyManager.Instance.TutorialIdentity);

		GameRun.Restart();
		Assert.True(GameRun.RunUntilScene("LobbyScene", 10f));
		Assert.True(Client.Tutorial.GetAllTutorialCompleted());
		Assert.Null(B1LobbyManager.Instance.TutorialIdentity);
	}

	/// <summary>A player who has just finished the prologue, after the given saved changes, in the lobby.</summary>
	static void PrologueDone(Action changes)
	{
		GameRun.NewPlayer();
		Client.Load();
		Client.TryTutorialComplete(1, r => { });
		changes();
		GameRun.Restart();
		Assert.True(GameRun.RunUntilScene("LobbyScene", 10f));
	}

	static void Stories(params uint[] ids)
	{
		foreach (uint id in ids) Client.TryStoryComplete(id, r => { });
	}

	/// <summary>A first clear of normal stage 0-0-stage, reported as the game's result does.</summary>
	static void ClearStage(int stage)
	{
		B1GameResultCode start = B1GameResultCode.NetworkError, end = B1GameResultCode.NetworkError;
		Client.TryAdventureModeStageStart(0, 0, stage, false, r => start = r);
		Client.TryAdventureModeStageEnd(0, 0, stage, true, 100, 100, 100, 0, 0, 100, 3, false, 0, false, 60, false, false, 0, (r, items) => end = r);
		Assert.Equal(B1GameResultCode.Success, start);
		Assert.Equal(B1GameResultCode.Success, end);
	}

	/// <summary>
	/// A tap on the control the current step highlights (over a touch block screen), as the host's
	/// input line with the control's path does: in one frame, the handler the control is bound to
	/// and the Click that the tutorial's run-time binding listens to.
	/// </summary>
	static void TapHighlighted(string name, string handler)
	{
		dfControl control = Tutorial.CurrentEventControl;
		Assert.NotNull(control);
		Assert.Equal(name, control.name);
		Assert.Equal("TutorialTouchBlockScreen", control.transform.parent.name);
		HostInput.Tap(handler, "@" + PathOf(control.transform));
		GameRun.Run(1f);
	}

	static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
}
