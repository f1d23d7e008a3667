using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
	const string Slot = "@UIRoot_LobbyPart/GameScreenPanel/Shop/Panel/Slot";

	[Fact]
	public void RewardedVideoGrantsCrystalsShowsTheRewardAndWaitsOutItsCoolDown()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_TopMenu_CashPoint");
		GameRun.Tap("B1UIShopInvenIdentity.OnClickBuy", Slot + "2");

		// The rewarded video is in slot 2. Crystals go from 300 to 305, and the popup shows the
		// key x5 reward.
		Assert.Equal(305, GameRun.Client.Player.GetCash());
		Assert.Contains("Popup_ItemList/InvenScrollPanel/Slot0/Icon: sprite icon_key", GameRun.Screen());
		Assert.Contains("Popup_ItemList/InvenScrollPanel/Slot0/CountLabel: label \"x5\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupItemListIdentity.OnClickOkOnly");

		// A second tap during the cool down changes no crystals and shows no reward popup.
		GameRun.Tap("B1UIShopInvenIdentity.OnClickBuy", Slot + "2");
		Assert.Equal(305, GameRun.Client.Player.GetCash());
		Assert.DoesNotContain("Popup_ItemList/", GameRun.Screen());
	}

	[Fact]
	public void RealMoneyPurchaseEndsUnpaidWithTheFailureNotice()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_TopMenu_CashPoint");
		GameRun.Tap("B1UIShopInvenIdentity.OnClickBuy", Slot + "0");
		Assert.Contains("Popup_Notice/DescLabel: label \"Buy 100 crystals?\"", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");

		// The declined payment leaves the crystals at 300 and the buy count of 50101 at 0.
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
		// Slot 0 here is the starter package, whose contents are listed before OK.
		Assert.Contains("Popup_ItemList/InvenScrollPanel/Slot2/NameLabel: label \"Heroic Bow\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupItemListIdentity.OnClickOk");
		Assert.Contains("(FailErrorCode : PaymentDeclined)", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		int items = GameRun.Client.ItemInven.GetItemCount();

		// The store answers Complete, yet the crystals, gold, item count and buy count of 50012
		// all stay unchanged. Run(1f) gives any late grant time to show.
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
	public void ShopRefusesAShortageAndShowsADailyItemSoldOut()
	{
		GameRun.LobbyPlayer();

		// The shields for crystals sell once a day: bought, the row shows it sold out and its price.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_TopMenu_Shield");
		// 300 crystals less 15 leaves 285.
		Assert.Contains("Shop/Panel/Slot1/Price: label \"15\"", GameRun.Screen());
		GameRun.Tap("B1UIShopInvenIdentity.OnClickBuy", Slot + "1");
		// The first OK confirms the buy and the second closes the result notice.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.Equal(285, GameRun.Client.Player.GetCash());
		Assert.Contains("Shop/Panel/Slot1/Price: label \"Sold out\"", GameRun.Screen());

		// Two chests of gold at 100 crystals leave 85; the third is refused.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_TopMenu_Gold");
		// 285 less two chests at 100 leaves 85, and the gold goes from 5000 to 29000, at 12000 a
		// chest.
		for (int i = 0; i < 2; ++i)
		{
			GameRun.Tap("B1UIShopInvenIdentity.OnClickBuy", Slot + "1");
			GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
			GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		}
		Assert.Equal(85, GameRun.Client.Player.GetCash());
		Assert.Equal(29000, GameRun.Client.Player.GetGold());
		// 85 crystals are short of 100, so the gold stays at 29000.
		GameRun.Tap("B1UIShopInvenIdentity.OnClickBuy", Slot + "1");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.Contains("Popup_Notice/DescLabel: label \"Not enough crystals. Go to the shop?\"", GameRun.Screen());
		Assert.Equal(29000, GameRun.Client.Player.GetGold());
		// Cancel closes the notice without going to the shop.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_Cancel");
	}
}
