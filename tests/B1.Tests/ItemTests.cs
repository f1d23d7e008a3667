using UnityEngine;
using Xunit;

/// <summary>
/// Items in the character info popup: the bag and the hero's equipment (equip, unequip, sell, extend),
/// item level-up, enchant, evolve, compose, extract and the list of stages where an item drops.
/// </summary>
public class ItemTests
{
	const string CharInfo = "UIRoot_Popup/GameScreenPanel/Popup_CharInfo/";
	/// <summary>
	/// The text after this prefix is the label's quoted content.
	/// </summary>
	const string Notice = "Popup_Notice/DescLabel: label ";

	/// <summary>
	/// This reads GameRun.Client on every use, so after a restart it gives the client that is
	/// current then.
	/// </summary>
	static B1GameClient Client => GameRun.Client;

	[Fact]
	public void EquipUnequipSellAndExtendThroughTheItemPopupAndSave()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");
		// Slot 0 holds the weapon and slot 1 the armor, matching the EquippedWeapon and
		// EquippedArmor taps.
		B1CharacterData arthur = Client.CharInven.GetCharacter(1);
		B1ItemData armor = arthur.GetEquippedItemBySlotIndex(1);
		B1ItemData oldSword = arthur.GetEquippedItemBySlotIndex(0);

		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_CharInfo_EquippedArmor");
		Assert.Contains("Popup_Item(Clone)/unequipBtn: button \"Unequip\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupItemIdentity.OnClickItemUnequip");
		Assert.Null(arthur.GetEquippedItemBySlotIndex(1));
		Assert.Contains(CharInfo + "HeroIdentity/ArmorSlot/Icon: sprite Icon_SlotArmor", GameRun.Screen());
		// Unequipping moves the armor into the bag: 10 items become 11 of 40.
		Assert.Contains(CharInfo + "InvenIdentity/InvenSlotCountLabel: label \"11/40\"", GameRun.Screen());

		// Back on, into the empty place; a sword from the bag takes the worn one's place, which goes
		// to the bag.
		TapItem(armor);
		Assert.Contains("Popup_Item(Clone)/equipBtn: button \"Equip\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupItemIdentity.OnClickItemEquip");
		Assert.Same(armor, arthur.GetEquippedItemBySlotIndex(1));
		B1ItemData sword = Bag(10101);
		TapItem(sword);
		GameRun.Tap("B1UIPopupItemIdentity.OnClickItemEquip");
		Assert.Same(sword, arthur.GetEquippedItemBySlotIndex(0));
		// The sword that was worn is now the only one with that id in the bag.
		Assert.Same(oldSword, Bag(10101));
		Assert.Contains(CharInfo + "InvenIdentity/InvenSlotCountLabel: label \"10/40\"", GameRun.Screen());

		TapItem(oldSword);
		GameRun.Tap("B1UIPopupItemIdentity.OnClickItemSell");
		Assert.Contains(Notice + "\"[sprite icon_gold]110\\n\\nSell this item?\"", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		// The sell price of 110 is added to the starting 5000.
		Assert.Equal(5110, Client.Player.GetGold());
		Assert.Null(Bag(10101));
		Assert.Contains(CharInfo + "InvenIdentity/InvenSlotCountLabel: label \"9/40\"", GameRun.Screen());

		GameRun.Tap("B1UIPopupCharInfoInvenIdentity.OnClickItemInvenExtend");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		// The first extend costs 50 of the starting 300 crystals and adds 20 places, 40 to 60.
		Assert.Equal(250, Client.Player.GetCash());
		Assert.Contains(CharInfo + "InvenIdentity/InvenSlotCountLabel: label \"9/60\"", GameRun.Screen());

		BackToLobby();
		Assert.Equal(5110, Client.Player.GetGold());
		Assert.Equal(250, Client.Player.GetCash());
		Assert.Equal(1, Client.ItemInven.GetExtendLevel());
		Assert.Equal(9, Client.ItemInven.GetOccupyItemCount());
		// After the restart the armor is still worn in slot 1.
		Assert.Equal(11101u, Client.CharInven.GetCharacter(1).GetEquippedItemBySlotIndex(1).GetTableId());
	}

	[Fact]
	public void ItemLevelUpFeedsExpOrbsToTheItemForGold()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");
		B1ItemData sword = Bag(10101);
		TapItem(sword);
		GameRun.Tap("B1UIPopupItemIdentity.OnClickItemLevelUp");
		// The picker lists only the exp orbs.
		Assert.Contains(CharInfo + "InvenIdentity/InvenSlotScrollPanel/Row0/Slot2/Icon: sprite icon_exp_orb_1", GameRun.Screen());
		// Nothing is in Slot3, so the picker ends after three entries.
		Assert.DoesNotContain(CharInfo + "InvenIdentity/InvenSlotScrollPanel/Row0/Slot3/Icon", GameRun.Screen());
		TapInvenSlot(0);
		TapInvenSlot(1);
		// Two orbs at 100 exp each give 200 exp, and the gold cost matches it at 200.
		Assert.Contains("Popup_ItemLevelUp(Clone)/ItemExpAcquireLabel: label \"Exp gained : 200\"", GameRun.Screen());
		Assert.Contains("Popup_ItemLevelUp(Clone)/LevelUpGoldLabel: label \"200\"", GameRun.Screen());

		GameRun.Tap("B1UIPopupItemLevelUpIdentity.OnClickItemLevelUp");
		// Game time is run forward so the result is in before the checks.
		GameRun.Run(2f);
		Assert.Equal(3, sword.GetLevel());
		// 5000 - 200 = 4800. Two of the three orbs are used, leaving one.
		Assert.Equal(4800, Client.Player.GetGold());
		Assert.Equal(1, Count(40101));
		Assert.Contains("Popup_ItemLevelUp(Clone)/ItemSlot/LevelLabel: label \"Lv.3\"", GameRun.Screen());

		BackToLobby();
		Assert.Equal(3, Bag(10101).GetLevel());
		Assert.Equal(1, Count(40101));
	}

	[Fact]
	public void AnExpOrbsPopupTellsTheExpItGives()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");
		// TapItem finds only active slots, so the tab that shows the orb is opened first.
		GameRun.Tap("B1ButtonEventReceiver.Onclick_Popup_CharInfo_Inven_ResourceTab");
		TapItem(Bag(40101));
		Assert.Contains("Popup_Item(Clone)/desc2Label: label \"Gives 100 exp (10% chance of a great success).\"", GameRun.Screen());
	}

	[Fact]
	public void ItemEnchantSpendsAnEnchantStoneAndGold()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");
		B1ItemData sword = Bag(10101);
		TapItem(sword);
		GameRun.Tap("B1UIPopupItemIdentity.OnClickItemEnchant");
		Assert.Contains("Popup_ItemEnchant(Clone)/EnchantPriceLabel: label \"300\"", GameRun.Screen());
		Assert.Contains("Popup_ItemEnchant(Clone)/ResourceSlot0/ResourceItemSlotTemplate(Clone)/CountLabel: label \"10/1\"", GameRun.Screen());

		GameRun.Tap("B1UIPopupItemEnchantIdentity.OnClickItemEnchant");
		GameRun.Run(2f);
		Assert.Equal(1, sword.GetEnchantLevel());
		// 5000 - 300 = 4700 and one stone of ten is used. The next enchant costs twice as much,
		// 600.
		Assert.Equal(4700, Client.Player.GetGold());
		Assert.Equal(9, Count(20101));
		Assert.Contains("Popup_ItemEnchant(Clone)/EnchantItemSlot/EnchantLevelLabel: label \"+1\"", GameRun.Screen());
		Assert.Contains("Popup_ItemEnchant(Clone)/EnchantPriceLabel: label \"600\"", GameRun.Screen());

		BackToLobby();
		Assert.Equal(1, Bag(10101).GetEnchantLevel());
		Assert.Equal(9, Count(20101));
	}

	[Fact]
	public void ItemEvolveNeedsAMaxLevelItemAndTakesItsCrystals()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");
		B1ItemData sword = Bag(10101);
		TapItem(sword);
		GameRun.Tap("B1UIPopupItemIdentity.OnClickItemEvolve");
		Assert.Contains("Popup_ItemEvolve(Clone)/NextItemName: label \"Old Sword +1\"", GameRun.Screen());
		Assert.Contains("Popup_ItemEvolve(Clone)/ResourceSlot0/ResourceItemTemplate(Clone)/CountLabel: label \"0/3\"", GameRun.Screen());
		// Tapping the first slot fills the crystal slot: 5 held against 3 needed.
		TapInvenSlot(0);
		Assert.Contains("Popup_ItemEvolve(Clone)/ResourceSlot0/ResourceItemTemplate(Clone)/CountLabel: label \"5/3\"", GameRun.Screen());

		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_CharInfo_ItemEvolve_Evolve");
		Assert.Contains(Notice + "\"Raise the item to its max level first.\"", GameRun.Screen());
		// The refused evolve leaves the item as it was.
		Assert.Equal(0, sword.GetGradePlusLevel());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");

		// The level is set directly, so this test needs no orbs to reach the max level.
		sword.SetLevel(sword.GetMaxLevel());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_CharInfo_ItemEvolve_Evolve");
		GameRun.Run(2f);
		Assert.Equal(1, sword.GetGradePlusLevel());
		Assert.Equal(2, Count(20201));
		// The evolve took 3 of the 5 crystals and 1000 gold.
		Assert.Equal(4000, Client.Player.GetGold());
		Assert.Contains("Popup_ItemEvolve(Clone)/CurrentItemSlot/LevelLabel: label \"Lv.5 (+1)\"", GameRun.Screen());

		BackToLobby();
		Assert.Equal(1, Bag(10101).GetGradePlusLevel());
		Assert.Equal(2, Count(20201));
	}

	[Fact]
	public void ComposeTurnsThreeItemsOfAGradeIntoOneOfTheNext()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_CharInfo_EquippedArmor");
		GameRun.Tap("B1UIPopupItemIdentity.OnClickItemUnequip");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_CharInfo_PopupItem_ComposeOpen");
		Assert.Contains("Popup_ItemCompose(Clone)/ComposeDescLabel: label \"Put in 3 items of grade 1.\"", GameRun.Screen());
		Assert.Contains("Popup_ItemCompose(Clone)/GradeTab0/Focus: sprite tab_focus", GameRun.Screen());
		TapInvenSlot(0);
		TapInvenSlot(1);
		TapInvenSlot(2);
		Assert.Contains("Popup_ItemCompose(Clone)/ResourceSlot2/ComposeResultItemSlot(Clone)/Icon: sprite", GameRun.Screen());

		GameRun.Tap("B1UIPopupItemComposeIdentity.OnClickCompose");
		GameRun.Run(3f);
		// The compose cost 1000 gold.
		Assert.Equal(4000, Client.Player.GetGold());
		// Unequipping the armor made 11 items. Three went into the compose and one came out: 11 -
		// 3 + 1 = 9.
		Assert.Equal(9, Client.ItemInven.GetOccupyItemCount());
		Assert.Equal(0, EquipmentOfGrade(1));
		Assert.Equal(1, EquipmentOfGrade(2));
		Assert.Contains("Popup_ItemCompose(Clone)/ComposeResultItemNameLabel: label", GameRun.Screen());

		// The "@" target picks which grade tab the handler receives.
		GameRun.Tap("B1UIPopupItemComposeIdentity.OnClickGradeTab", "@" + CharInfo + "Popup_ItemCompose(Clone)/GradeTab1");
		Assert.Contains("Popup_ItemCompose(Clone)/ComposeDescLabel: label \"Put in 3 items of grade 2.\"", GameRun.Screen());
		Assert.Contains("Popup_ItemCompose(Clone)/GradeTab1/Focus: sprite tab_focus", GameRun.Screen());

		BackToLobby();
		Assert.Equal(4000, Client.Player.GetGold());
		Assert.Equal(1, EquipmentOfGrade(2));
	}

	[Fact]
	public void ExtractGivesBackExpOrbsAndResetsTheItem()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");
		B1ItemData sword = Bag(10101);
		int gold = Client.Player.GetGold();
		// Level 3 holds 150 exp; the gold extract gives back half, 75, under the smallest orb's
		// 100: the preview shows one orb, and the payout gives it.
		sword.SetLevel(3);
		GameRun.Tap("B1UIPopupCharInfoInvenIdentity.OnClickItemExtract");
		TapItem(sword);
		Assert.Contains("Popup_ItemExtract(Clone)/ExtractPriceLabel: label \"260\"", GameRun.Screen());
		Assert.Contains("Popup_ItemExtract(Clone)/ExtractResultScrollPanel/Row0/Slot0/Icon: sprite icon_exp_orb_1", GameRun.Screen());
		// Cash extract costs 10 instead of 260. The check is switched back to gold before
		// extracting, so the payout below is in gold.
		GameRun.Tap("B1UIPopupItemExtractIdentity.OnClickCashExtractCheck");
		Assert.Contains("Popup_ItemExtract(Clone)/ExtractPriceLabel: label \"10\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupItemExtractIdentity.OnClickGoldExtractCheck");

		GameRun.Tap("B1UIPopupItemExtractIdentity.OnClickExtract");
		GameRun.Run(2f);
		Assert.Contains(Notice + "\"Extraction complete.\"", GameRun.Screen());
		Assert.Equal(gold - 260, Client.Player.GetGold());
		// The orb count goes from 3 to 4, the single orb the preview showed.
		Assert.Equal(4, Count(40101));
		Assert.Equal(1, sword.GetLevel());
		Assert.Equal(0, sword.GetEnchantLevel());

		BackToLobby();
		Assert.Equal(gold - 260, Client.Player.GetGold());
		Assert.Equal(4, Count(40101));
	}

	[Fact]
	public void EarningListShowsWhereAMaterialDropsAndOpensThatStage()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");
		TapItem(Bag(10101));
		GameRun.Tap("B1UIPopupItemIdentity.OnClickItemEnchant");
		GameRun.Tap("B1UIPopupItemEnchantIdentity.OnClickResourceItemSlot", "@" + CharInfo + "Popup_ItemEnchant(Clone)/ResourceSlot0");
		string list = "UIRoot_PopupTop/GameScreenPanel/Popup_ItemEarningList(Clone)/";
		Assert.Contains(list + "ItemName: label \"Enchant Stone\"", GameRun.Screen());
		Assert.Contains(list + "ItemCount: label \"Owned: 10\"", GameRun.Screen());
		Assert.Contains(list + "ItemListPanel/StageSlot0/StageNameLabel: label \"Meadow Path\"", GameRun.Screen());

		GameRun.Tap("B1UIPopupItemEarningListIdentity.OnClickStageSlot", "@" + list + "ItemListPanel/StageSlot0");
		// A stage in the list opens that stage's ready popup. Both popups are closed before going
		// on.
		Assert.Contains("Popup_AdventureModeGameReady/StageName: label \"[Normal] Meadow Path\"", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_AdventureModeGameReady_Close");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_ItemEarningList_Close");
		Assert.DoesNotContain("Popup_ItemEarningList(Clone)/", GameRun.Screen());

		// The evolve popup's button lists where the item itself drops.
		GameRun.Tap("B1UIPopupItemEnchantIdentity.OnClickClose");
		GameRun.Tap("B1UIPopupItemIdentity.OnClickItemEvolve");
		GameRun.Tap("B1UIPopupItemEvolveIdentity.OnClickItemEvolveResourceEanrningBtn");
		Assert.Contains(list + "ItemName: label \"Old Sword\"", GameRun.Screen());
	}

	[Fact]
	public void AFullBagRefusesUnequipAndEquippedItemsCannotBeSold()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");
		// Items are added straight into the bag until it is full, without going through the UI.
		while (!Client.ItemInven.IsItemInvenFull())
			Client.ItemInven.AddItem(new B1ItemData(40101, Client.GameData.GetFixedRandomData()), false);
		B1CharacterData arthur = Client.CharInven.GetCharacter(1);

		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_CharInfo_EquippedArmor");
		GameRun.Tap("B1UIPopupItemIdentity.OnClickItemUnequip");
		Assert.Contains(Notice + "\"The bag is full.\"", GameRun.Screen());
		// The refused unequip leaves the armor worn.
		Assert.NotNull(arthur.GetEquippedItemBySlotIndex(1));
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");

		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_CharInfo_EquippedWeapon");
		GameRun.Tap("B1UIPopupItemIdentity.OnClickItemSell");
		Assert.Contains(Notice + "\"Equipped items cannot be sold.\"", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.NotNull(arthur.GetEquippedItemBySlotIndex(0));
		// Gold is still the starting 5000, so nothing was sold.
		Assert.Equal(5000, Client.Player.GetGold());
	}

	[Fact]
	public void ExtendingTheBagNeedsCrystalsAndStopsAtTheTopLevel()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");
		// 40 crystals is less than the first extend's 50.
		Client.Player.SetCash(40);
		GameRun.Tap("B1UIPopupCharInfoInvenIdentity.OnClickItemInvenExtend");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.Contains(Notice + "\"Not enough crystals. Go to the shop?\"", GameRun.Screen());
		Assert.Equal(0, Client.ItemInven.GetExtendLevel());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_Cancel");

		// 50 + 100 + 150 crystals take it to the top (100 places).
		Client.Player.SetCash(300);
		// The three extends cost 50, 100 and 150, using all 300 crystals. Each adds 20 places: 40,
		// 60, 80, 100.
		for (int i = 0; i < 3; i++)
		{
			GameRun.Tap("B1UIPopupCharInfoInvenIdentity.OnClickItemInvenExtend");
			GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		}
		Assert.Equal(0, Client.Player.GetCash());
		Assert.Contains(CharInfo + "InvenIdentity/InvenSlotCountLabel: label \"10/100\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupCharInfoInvenIdentity.OnClickItemInvenExtend");
		Assert.Contains(Notice + "\"The bag cannot be expanded any further.\"", GameRun.Screen());
		Assert.Equal(3, Client.ItemInven.GetExtendLevel());
	}

	[Fact]
	public void ItemUpgradesStopAtTheItemsLimitsAndShortages()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");
		B1ItemData sword = Bag(10101);

		// The enchant level cannot pass the item's level (1).
		TapItem(sword);
		GameRun.Tap("B1UIPopupItemIdentity.OnClickItemEnchant");
		GameRun.Tap("B1UIPopupItemEnchantIdentity.OnClickItemEnchant");
		GameRun.Run(2f);
		GameRun.Tap("B1UIPopupItemEnchantIdentity.OnClickItemEnchant");
		Assert.Contains(Notice + "\"This item is already at the max enchant level.\"", GameRun.Screen());
		// The second enchant is refused: one stone used, nine left.
		Assert.Equal(1, sword.GetEnchantLevel());
		Assert.Equal(9, Count(20101));
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		GameRun.Tap("B1UIPopupItemEnchantIdentity.OnClickClose");

		// A level-up with no gold keeps the orbs.
		Client.Player.SetGold(0);
		GameRun.Tap("B1UIPopupItemIdentity.OnClickItemLevelUp");
		TapInvenSlot(0);
		GameRun.Tap("B1UIPopupItemLevelUpIdentity.OnClickItemLevelUp");
		Assert.Contains(Notice + "\"Not enough gold. Go to the shop?\"", GameRun.Screen());
		Assert.Equal(1, sword.GetLevel());
		Assert.Equal(3, Count(40101));
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_Cancel");
		GameRun.Tap("B1UIPopupItemLevelUpIdentity.OnClickClose");

		// At its top level the level-up popup does not open.
		sword.SetLevel(sword.GetMaxLevel());
		GameRun.Tap("B1UIPopupItemIdentity.OnClickItemLevelUp");
		Assert.Contains(Notice + "\"The item is already at its max level.\"", GameRun.Screen());
		Assert.DoesNotContain("Popup_ItemLevelUp(Clone)/", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		GameRun.Tap("B1UIPopupItemIdentity.OnClickClose");

		// Compose takes exactly three items; extract needs an item chosen.
		Client.Player.SetGold(5000);
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_CharInfo_PopupItem_ComposeOpen");
		// Only one item is put in, fewer than the three a compose takes.
		TapItem(Bag(11101));
		GameRun.Tap("B1UIPopupItemComposeIdentity.OnClickCompose");
		Assert.Contains(Notice + "\"Not enough items to compose.\"", GameRun.Screen());
		Assert.Equal(5000, Client.Player.GetGold());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		GameRun.Tap("B1UIPopupItemComposeIdentity.OnClickClose");
		GameRun.Tap("B1UIPopupCharInfoInvenIdentity.OnClickItemExtract");
		GameRun.Tap("B1UIPopupItemExtractIdentity.OnClickExtract");
		Assert.Contains(Notice + "\"Choose an item to extract.\"", GameRun.Screen());
		// Cash is still the starting 300.
		Assert.Equal(300, Client.Player.GetCash());
	}

	/// <summary>The first bag item with that table id, or null.</summary>
	static B1ItemData Bag(uint tableId)
	{
		// This returns the first match only. A null result therefore means the bag holds no item
		// with that id at all.
		for (int i = 0; i < Client.ItemInven.GetItemCount(); ++i)
			if (Client.ItemInven.GetItem(i).GetTableId() == tableId) return Client.ItemInven.GetItem(i);
		return null;
	}

	/// <summary>Bag pieces with that table id, a stack counting as its size.</summary>
	static int Count(uint tableId)
	{
		int count = 0;
		for (int i = 0; i < Client.ItemInven.GetItemCount(); ++i)
		{
			B1ItemData item = Client.ItemInven.GetItem(i);
			// A stack counts its full size and any other item counts one, so three orbs read as 3
			// whichever way they are held.
			if (item.GetTableId() == tableId) count += item.GetStackEnable() ? item.GetStackCount() : 1;
		}
		return count;
	}

	static int EquipmentOfGrade(int grade)
	{
		int count = 0;
		for (int i = 0; i < Client.ItemInven.GetItemCount(); ++i)
			if (Client.ItemInven.GetItem(i).GetEquipEnable() && Client.ItemInven.GetItem(i).GetGrade() == grade) count++;
		return count;
	}

	static void TapInvenSlot(int index)
	{
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_CharInfo_InvenSlot",
			"@" + CharInfo + "InvenIdentity/InvenSlotScrollPanel/Row" + (index / 5) + "/Slot" + (index % 5));
	}

	/// <summary>Taps the bag slot that shows the item.</summary>
	static void TapItem(B1ItemData item)
	{
		foreach (B1UIInvenIdentity slot in Object.FindObjectsOfType(typeof(B1UIInvenIdentity)))
		{
			// Only slots two levels under InvenSlotScrollPanel and active in the hierarchy count.
			// Other B1UIInvenIdentity objects, or hidden ones, may hold the same item, and tapping
			// one of them would not pick it from the bag.
			if (slot.GetItem() == item && slot.gameObject.activeInHierarchy && slot.transform.parent.parent.name == "InvenSlotScrollPanel")
			{
				GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_CharInfo_InvenSlot", "@" + PathOf(slot.transform));
				return;
			}
		}
		Assert.Fail("no bag slot shows the item");
	}

	/// <summary>
	/// This builds the full hierarchy path from the root down, the form the "@" target takes.
	/// </summary>
	static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

	static void BackToLobby()
	{
		// Checks after this call run on what the game holds after the restart. The tests therefore
		// look characters and items up again instead of using references taken before.
		GameRun.Restart();
		// If the lobby is not reached within 10 seconds of game time, the test fails here.
		Assert.True(GameRun.RunUntilScene("LobbyScene", 10f));
	}
}
