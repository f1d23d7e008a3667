using System;
using System.Reflection;
using Xunit;

public class QuestTests
{
	/// <summary>
	/// Quest rows are tapped by this prefix plus "QuestRow", the index from FindRow and the button
	/// name.
	/// </summary>
	const string Rows = "@UIRoot_LobbyPart/GameScreenPanel/Quest/Panel/";

	[Fact]
	public void GoldBoughtWithCrystalsCompletesTheDailyQuestWhoseClaimIsSavedAndWhichStartsAgainAtTheReset()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_TopMenu_Gold");
		Assert.Contains("Shop/Panel/Slot0/Title: label \"1000 gold\"", GameRun.Screen());
		GameRun.Tap("B1UIShopInvenIdentity.OnClickBuy", "@UIRoot_LobbyPart/GameScreenPanel/Shop/Panel/Slot0");
		Assert.Contains("Popup_Notice/DescLabel: label \"Buy 1000 gold?\"", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.Contains("Popup_Notice/DescLabel: label \"You bought 1000 gold.\"", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		// The lobby player starts with 5000 gold and 300 crystals, so 1000 gold for 10 crystals
		// leaves 6000 and 290.
		Assert.Equal(6000, GameRun.Client.Player.GetGold());
		Assert.Equal(290, GameRun.Client.Player.GetCash());

		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Quest");
		string list = GameRun.Screen();
		Assert.Contains("QuestRow0/TitleLabel: label \"Buy gold\"", list);
		Assert.Contains("QuestRow0/ProgressLabel: label \"1/1\"", list);
		Assert.Contains("QuestRow0/CompleteBtn: button", list);
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Quest_Complete", Rows + "QuestRow0/CompleteBtn");
		string reward = GameRun.Screen();
		Assert.Contains("Popup_ItemList/InvenScrollPanel/Slot0/Icon: sprite icon_shield", reward);
		Assert.Contains("Popup_ItemList/InvenScrollPanel/Slot0/CountLabel: label \"x2\"", reward);
		// The shield count rises by the reward's x2, to 23.
		Assert.Equal(23, GameRun.Client.Player.GetShield());
		GameRun.Tap("B1UIPopupItemListIdentity.OnClickOkOnly");
		Assert.DoesNotContain("label \"Buy gold\"", GameRun.Screen());

		// The buy and the claim are saved.
		GameRun.Restart();
		GameRun.RunUntilScene("LobbyScene", 10f);
		Assert.Equal(6000, GameRun.Client.Player.GetGold());
		Assert.Equal(290, GameRun.Client.Player.GetCash());
		Assert.Equal(23, GameRun.Client.Player.GetShield());
		// After the claim the quest's group index is 1; the reset below brings it back to 0.
		GameRun.Client.Quest.GetQuestInfo(1104, out int claimedGroup, out int claimedValue);
		Assert.Equal(1, claimedGroup);
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Quest");

		// The daily reset time comes: the lobby tells so and lists the daily quest again, unstarted.
		typeof(B1QuestData).GetField("_nextDailyResetTimeUTC", BindingFlags.Instance | BindingFlags.NonPublic)
			.SetValue(GameRun.Client.Quest, DateTime.UtcNow.Ticks - 1);
		GameRun.Run(1f);
		string screen = GameRun.Screen();
		Assert.Contains("Popup_Notice/DescLabel: label \"The quests have been reset.\"", screen);
		Assert.Contains("TitleLabel: label \"Buy gold\"", screen);
		GameRun.Client.Quest.GetQuestInfo(1104, out int groupIndex, out int value);
		Assert.Equal(0, groupIndex);
		Assert.Equal(0, value);
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");

		// The starter package's daily crystals need the package: claiming goes to the packages.
		int row = FindRow("Starter bonus");
		// Kept to show that the claim grants no crystals without the package.
		int cash = GameRun.Client.Player.GetCash();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Quest_Complete", Rows + "QuestRow" + row + "/CompleteBtn");
		Assert.Contains("Shop/Panel/Slot0/Title: label \"Starter package\"", GameRun.Screen());
		Assert.Equal(cash, GameRun.Client.Player.GetCash());
	}

	// The index of the quest row with that title.
	static int FindRow(string title)
	{
		string screen = GameRun.Screen();
		// Only rows 0 to 29 are searched, and a title further down counts as missing. The "/"
		// after the index keeps row 1 from matching row 10.
		for (int i = 0; i < 30; ++i)
			if (screen.Contains("QuestRow" + i + "/TitleLabel: label \"" + title + "\""))
				return i;
		throw new Xunit.Sdk.XunitException("no quest row " + title);
	}
}
