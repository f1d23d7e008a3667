using Xunit;

public class GachaTests
{
	const string Slots = "@UIRoot_LobbyPart/GameScreenPanel/Gacha/GachaSlotScrollPanel/";

	[Fact]
	public void PremiumDrawSpendsCashAddsTheItemAndSaves()
	{
		GameRun.LobbyPlayer();
		int pieces = Pieces();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Gacha");
		Assert.Contains("GachaSlot2/DescLabel: label \"Premium summon\"", GameRun.Screen());

		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Gacha_Buy_Premium1");
		Assert.Contains("Popup_Notice/DescLabel: label \"Summon one premium item?\"", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		GameRun.Run(3f);

		Assert.Equal(200, GameRun.Client.Player.GetCash());
		B1ItemData drawn = Assert.Single(GameRun.Client.GetLastGachaItems());
		int after = Pieces();
		Assert.True(after > pieces);
		string screen = GameRun.Screen();
		Assert.Contains("Popup_RewardBoxResult/GachaBoxSlotPanel/GachaBoxSlot/Icon: sprite " + drawn.GetIconName() + "\n", screen);
		Assert.Contains("Popup_RewardBoxResult/PricePanel/PriceLabel: label \"100\"", screen);

		GameRun.Restart();
		GameRun.RunUntilScene("LobbyScene", 10f);
		Assert.Equal(200, GameRun.Client.Player.GetCash());
		Assert.Equal(after, Pieces());
	}

	// Items in the bag, a stack counting as its size.
	static int Pieces()
	{
		int pieces = 0;
		for (int i = 0; i < GameRun.Client.ItemInven.GetItemCount(); ++i)
		{
			B1ItemData item = GameRun.Client.ItemInven.GetItem(i);
			pieces += item.GetStackEnable() ? item.GetStackCount() : 1;
		}
		return pieces;
	}

	[Fact]
	public void DrawsNeedCashOrATicketAndAdDrawsWaitForTheCoolDown()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Gacha");
		int pieces = Pieces();

		// Ten premium draws cost 900 crystals; the player has 300.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Gacha_Buy_Premium10");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		GameRun.Run(3f);
		Assert.Equal(300, GameRun.Client.Player.GetCash());
		Assert.Equal(pieces, Pieces());
		Assert.DoesNotContain("Popup_RewardBoxResult/", GameRun.Screen());
		Assert.Contains("Popup_Notice/DescLabel: label \"Not enough crystals. Go to the shop?\"", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.Contains("Shop/Panel/Slot0/Title: label \"100 crystals\"", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Gacha");

		// A held normal-summon ticket pays for the normal draw without asking.
		int tickets = GameRun.Client.ItemInven.GetStackableItemByTableId(30202).GetStackCount();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Gacha_Buy_Normal1");
		GameRun.Run(3f);
		Assert.Equal(300, GameRun.Client.Player.GetCash());
		Assert.Equal(tickets - 1, TicketCount());
		Assert.Contains("Popup_RewardBoxResult/GachaBoxSlotPanel/GachaBoxSlot/Icon: sprite", GameRun.Screen());
		GameRun.Tap("B1UIPopupRewardBoxResultIdentity.OnClickOK", "@UIRoot_Popup/GameScreenPanel/Popup_RewardBoxResult/GachaOKBtn");

		// The free summon plays a rewarded video, then draws; a second try waits out its cool-down.
		int before = CountOfDrawn();
		GameRun.Tap("B1UIGachaIdentity.OnClickBuy", Slots + "GachaSlot4/BuyBtn");
		GameRun.Run(3f);
		Assert.Equal(before + 1, CountOfDrawn());
		GameRun.Tap("B1UIPopupRewardBoxResultIdentity.OnClickOK");
		GameRun.Tap("B1UIGachaIdentity.OnClickBuy", Slots + "GachaSlot4/BuyBtn");
		GameRun.Run(3f);
		Assert.Equal(before + 1, CountOfDrawn());
		Assert.Equal(300, GameRun.Client.Player.GetCash());
	}

	static int TicketCount()
	{
		B1ItemData ticket = GameRun.Client.ItemInven.GetStackableItemByTableId(30202);
		return ticket == null ? 0 : ticket.GetStackCount();
	}

	// Items drawn so far from the free summon (gacha table 5).
	static int CountOfDrawn() => GameRun.Client.Gacha.GetGachaTryCount(5);
}
