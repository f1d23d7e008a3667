using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
	const string Slot = "@UIRoot_LobbyPart/GameScreenPanel/Shop/Panel/Slot";

	[Fact]
	public void CrystalsBuyGoldAndTheBuyIsSaved()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_TopMenu_Gold");
		Assert.Contains("Shop/Panel/Slot0/Title: label \"1000 gold\"", GameRun.Screen());

		GameRun.Tap("B1UIShopInvenIdentity.OnClickBuy", Slot + "0");
		Assert.Contains("Popup_Notice/DescLabel: label \"Buy 1000 gold?\"", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");

		Assert.Contains("Popup_Notice/DescLabel: label \"You bought 1000 gold.\"", GameRun.Screen());
		Assert.Equal(6000, GameRun.Client.Player.GetGold());
		Assert.Equal(290, GameRun.Client.Player.GetCash());
		GameRun.Restart();
		GameRun.RunUntilScene("LobbyScene", 10f);
		Assert.Equal(6000, GameRun.Client.Player.GetGold());
		Assert.Equal(290, GameRun.Client.Player.GetCash());
	}

	[Fact]
	public void RewardedVideoGrantsCrystalsAndShowsTheReward()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Shop");
		// The video rows (tab 4) have no tab control; this is the call their buy button makes.
		Shop().SlotSelected(50403);
		GameRun.Run(1f);

		Assert.Equal(305, GameRun.Client.Player.GetCash());
		Assert.Contains("Popup_ItemList/InvenScrollPanel/Slot0/Icon: sprite icon_key", GameRun.Screen());
		Assert.Contains("Popup_ItemList/InvenScrollPanel/Slot0/CountLabel: label \"x5\"", GameRun.Screen());
	}

	[Fact]
	public void RealMoneyPurchaseEndsUnpaidWithTheFailureNotice()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_TopMenu_CashPoint");
		GameRun.Tap("B1UIShopInvenIdentity.OnClickBuy", Slot + "0");
		Assert.Contains("Popup_Notice/DescLabel: label \"Buy 100 crystals?\"", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");

		Assert.Contains("(FailErrorCode : PaymentDeclined)", GameRun.Screen());
		Assert.Equal(300, GameRun.Client.Player.GetCash());
		Assert.Equal(0, GameRun.Client.Shop.GetBuyCount(50101));
	}

	[Fact]
	public void APaidStoreAnswerStillGrantsNothingBecauseTheReceiptIsRefused()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_Shop");
		GameRun.Tap("B1UIShopInvenIdentity.OnClickBuy", Slot + "0");
		Assert.Contains("Popup_ItemList/InvenScrollPanel/Slot2/NameLabel: label \"Heroic Bow\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupItemListIdentity.OnClickOk");
		Assert.Contains("(FailErrorCode : PaymentDeclined)", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		int items = GameRun.Client.ItemInven.GetItemCount();

		PurchaseProcessingResult answer = StandInStore.CompletePurchaseForTest("b1_package_starter", "{\"Store\":\"GooglePlay\",\"Payload\":\"test\"}");
		GameRun.Run(1f);

		Assert.Equal(PurchaseProcessingResult.Complete, answer);
		Assert.Equal(300, GameRun.Client.Player.GetCash());
		Assert.Equal(5000, GameRun.Client.Player.GetGold());
		Assert.Equal(items, GameRun.Client.ItemInven.GetItemCount());
		Assert.Equal(0, GameRun.Client.Shop.GetBuyCount(50012));
		Assert.DoesNotContain("Purchase complete", GameRun.Screen());
	}

	[Fact]
	public void ShopRefusesAShortageASoldOutItemAndAVideoInItsCoolDown()
	{
		GameRun.LobbyPlayer();

		// Three chests of gold at 100 crystals spend the 300; the fourth is refused.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_TopMenu_Gold");
		for (int i = 0; i < 3; ++i)
		{
			GameRun.Tap("B1UIShopInvenIdentity.OnClickBuy", Slot + "1");
			GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
			GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		}
		Assert.Equal(0, GameRun.Client.Player.GetCash());
		Assert.Equal(41000, GameRun.Client.Player.GetGold());
		GameRun.Tap("B1UIShopInvenIdentity.OnClickBuy", Slot + "1");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.Contains("Popup_Notice/DescLabel: label \"Not enough crystals. Go to the shop?\"", GameRun.Screen());
		Assert.Equal(41000, GameRun.Client.Player.GetGold());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_Cancel");

		// The shields for gold sell once a day: bought, the row shows it sold out.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_TopMenu_Shield");
		GameRun.Tap("B1UIShopInvenIdentity.OnClickBuy", Slot + "1");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.Equal(39000, GameRun.Client.Player.GetGold());
		Assert.Contains("Shop/Panel/Slot1/Price: label \"Sold out\"", GameRun.Screen());

		// A package the player already has (as the STARTER coupon grants one) shows no buy button.
		MonoSingleton<B1UIAPManager>.Instance.TakeShopGoods(50017);
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		GameRun.Tap("B1UILobbyShopIdentity.OnClickPackageTab");
		Assert.Contains("Shop/Panel/Slot2/Price: label \"Sold out\"", GameRun.Screen());
		GameRun.Tap("B1UIShopInvenIdentity.OnClickBuy", Slot + "2");
		string popup = GameRun.Screen();
		Assert.Contains("Popup_ItemList/OkOnlyBtn: button", popup);
		Assert.DoesNotContain("Popup_ItemList/OkCancelBtn", popup);
		GameRun.Tap("B1UIPopupItemListIdentity.OnClickOkOnly");

		// A rewarded video waits out its cool-down.
		int cash = GameRun.Client.Player.GetCash();
		Shop().SlotSelected(50403);
		GameRun.Run(1f);
		GameRun.Tap("B1UIPopupItemListIdentity.OnClickOkOnly");
		Assert.Equal(cash + 5, GameRun.Client.Player.GetCash());
		Shop().SlotSelected(50403);
		GameRun.Run(1f);
		Assert.Equal(cash + 5, GameRun.Client.Player.GetCash());
		Assert.DoesNotContain("Popup_ItemList/", GameRun.Screen());
	}

	static B1LobbyShop Shop() => B1LobbyManager.Instance.GetLobby("Shop") as B1LobbyShop;
}
