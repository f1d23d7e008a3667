using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Heroes: the team section (hero list, buying a hero), the team position popup, the character info
/// popup (details, skills, skill points) and hero growth (level-up, enchant, evolve with items).
/// </summary>
public class HeroTests
{
	const string Team = "@UIRoot_LobbyPart/GameScreenPanel/Hero/ScrollPanel/";
	const string CharInfo = "UIRoot_Popup/GameScreenPanel/Popup_CharInfo/";
	const string Notice = "Popup_Notice/DescLabel: label ";

	static B1GameClient Client => GameRun.Client;

	[Fact]
	public void TeamSectionListsEveryHeroAndBuyingOneSpendsCrystalsAndSaves()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_TeamManagement");
		string screen = GameRun.Screen();
		Assert.Contains("Hero/ScrollPanel/Row0/Slot0/NameLabel: label \"Arthur\"", screen);
		Assert.Contains("Hero/ScrollPanel/Row0/Slot0/LevelLabel: label \"Lv.1\"", screen);
		Assert.Contains("Hero/ScrollPanel/Row2/Slot1/NameLabel: label \"Morgana\"", screen);
		Assert.DoesNotContain("Row1/Slot1/LevelLabel", screen);

		// A hero the player does not own asks to be bought (300 crystals: its stage is not cleared).
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Team_HeroSlot", Team + "Row1/Slot1");
		Assert.Contains(Notice + "\"Buy Percival?\"", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.Contains(Notice + "\"You bought Percival.\"", GameRun.Screen());
		Assert.Contains("Hero/ScrollPanel/Row1/Slot1/LevelLabel: label \"Lv.1\"", GameRun.Screen());
		Assert.Equal(0, Client.Player.GetCash());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");

		// An owned hero's slot opens its info, wearing its default weapon.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Team_HeroSlot", Team + "Row1/Slot1");
		Assert.Contains(CharInfo + "HeroIdentity/NameLabel: label \"Percival\"", GameRun.Screen());
		Assert.Contains(CharInfo + "HeroIdentity/WeaponSlot/Icon: sprite icon_sword_1", GameRun.Screen());

		BackToLobby();
		Assert.NotNull(Client.CharInven.GetCharacter(4));
		Assert.Equal(0, Client.Player.GetCash());
	}

	[Fact]
	public void TeamPositionPopupJoinsSwapsAndTheInfoPopupTakesAHeroOut()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");
		GameRun.Tap("B1UIPopupCharInfoIdentity.OnClickCharInfoMoveRight");
		Assert.Contains(CharInfo + "HeroIdentity/TeamJoinButton: button \"Join team\"", GameRun.Screen());

		GameRun.Tap("B1UIPopupCharInfoHeroIdentity.OnClickTeamJoin");
		Assert.Contains("Popup_CharPosition(Clone)/TitleLabel: label \"Join the team\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupTeamPositionIdentity.OnClickSecondarySlot");
		GameRun.Tap("B1UIPopupTeamPositionIdentity.OnClickOK");
		AssertTeam(1, 2, uint.MaxValue);
		Assert.Contains(CharInfo + "HeroIdentity/TeamExitButton: button \"Leave team\"", GameRun.Screen());

		// Richard takes the lead; Arthur moves to his place.
		GameRun.Tap("B1UIPopupCharInfoHeroIdentity.OnClickTeamPosChange");
		Assert.Contains("Popup_CharPosition(Clone)/TitleLabel: label \"Change position\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupTeamPositionIdentity.OnClickLeaderSlot");
		GameRun.Tap("B1UIPopupTeamPositionIdentity.OnClickOK");
		AssertTeam(2, 1, uint.MaxValue);

		GameRun.Tap("B1UIPopupCharInfoIdentity.OnClickCharInfoMoveLeft");
		GameRun.Tap("B1UIPopupCharInfoHeroIdentity.OnClickTeamExit");
		AssertTeam(2, uint.MaxValue, uint.MaxValue);

		BackToLobby();
		AssertTeam(2, uint.MaxValue, uint.MaxValue);
		Assert.Contains("Home/LeaderNameLabel: label \"Richard\"", GameRun.Screen());
	}

	[Fact]
	public void CharInfoShowsTheHeroAndASkillLevelUpSpendsAPointAndAnArcstone()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");
		string screen = GameRun.Screen();
		Assert.Contains(CharInfo + "HeroIdentity/NameLabel: label \"Arthur\"", screen);
		Assert.Contains(CharInfo + "HeroIdentity/ExpLabel: label \"0/40\"", screen);
		Assert.Contains(CharInfo + "InvenIdentity/InvenSlotCountLabel: label \"10/40\"", screen);
		GameRun.Tap("B1ButtonEventReceiver.Onclick_Popup_CharInfo_Inven_ResourceTab");

		GameRun.Tap("B1UIPopupCharInfoIdentity.OnClickBottomCategoryDetailInfo");
		Assert.Contains(CharInfo + "DetailInfoIdentity/ClassNameLabel: label \"Knight\"", GameRun.Screen());
		Assert.DoesNotContain(CharInfo + "InvenIdentity/InvenSlotCountLabel", GameRun.Screen());

		GameRun.Tap("B1UIPopupCharInfoIdentity.OnClickBottomCategorySkill");
		screen = GameRun.Screen();
		Assert.Contains("SkillIdentity/ScrollPanel/SkillSlot0/NameLabel: label \"Moon Slash\"", screen);
		Assert.Contains("SkillIdentity/ScrollPanel/SkillSlot1/LevelLabel: label \"Lv.0/20\"", screen);
		Assert.Contains("SkillIdentity/SkillPointLabel: label \"10/10\"", screen);

		int arcstones = Client.ItemInven.GetStackableItemByTableId(20301).GetStackCount();
		GameRun.Tap("B1UIPopupCharInfoSkillSlotIdentity.OnClickSkillLevelUp", "@" + CharInfo + "SkillIdentity/ScrollPanel/SkillSlot1");
		screen = GameRun.Screen();
		Assert.Contains("SkillIdentity/ScrollPanel/SkillSlot1/LevelLabel: label \"Lv.1/20\"", screen);
		Assert.Contains("SkillIdentity/SkillPointLabel: label \"9/10\"", screen);
		Assert.Equal(arcstones - 1, Client.ItemInven.GetStackableItemByTableId(20301).GetStackCount());
		// The bag (on the tab of stones since the start) shows the stones spent at once.
		GameRun.Tap("B1UIPopupCharInfoIdentity.OnClickBottomCategoryInventory", "@" + CharInfo + "InventoryBtn");
		Assert.Contains("Slot2/CountLabel: label \"x" + (arcstones - 1) + "\"", GameRun.Screen());

		// The arrows step to the next owned hero.
		GameRun.Tap("B1UIPopupCharInfoIdentity.OnClickCharInfoMoveRight");
		Assert.Contains(CharInfo + "HeroIdentity/NameLabel: label \"Richard\"", GameRun.Screen());

		BackToLobby();
		Assert.Equal(1, Client.CharInven.GetCharacter(1).GetSkillLevel(201u));
		Assert.Equal(9, Client.Player.GetSkillPoint());
	}

	[Fact]
	public void HeroLevelUpEnchantAndEvolveSpendTheChosenMaterials()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");

		// Level-up: the picker lists the exp orbs; one orb (60 exp) lifts Arthur to level 2 for 100 gold.
		GameRun.Tap("B1UIPopupCharInfoHeroIdentity.OnClickOpenCharLevelUpPopup");
		TapInvenSlot(0);
		Assert.Contains("Popup_CharLevelUp(Clone)/LevelLabel: label \"Lv.1   [sprite Icon_Arrow_Right]  Lv.2\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupCharLevelUpIdentity.OnClickCharLevelUp");
		Assert.Equal(2, Client.CharInven.GetCharacter(1).GetLevel());
		Assert.Equal(4900, Client.Player.GetGold());
		Assert.Equal(2, Orbs());
		Assert.Contains(CharInfo + "HeroIdentity/ExpLabel: label \"60/80\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupCharLevelUpIdentity.OnClickClose");

		// Enchant: a big orb (2000 exp) fills the enchant bar to its top.
		Client.ItemInven.AddItem(new B1ItemData(40103, Client.GameData.GetFixedRandomData()), false);
		GameRun.Tap("B1UIPopupCharInfoHeroIdentity.OnClickOpenCharEnchantPopup");
		TapInvenSlot(0);
		GameRun.Tap("B1UIPopupCharEnchantIdentity.OnClickCharEnchant");
		GameRun.Run(2f);
		B1CharacterData arthur = Client.CharInven.GetCharacter(1);
		Assert.Equal(arthur.GetMaxEnchantLevel(), arthur.GetEnchantLevel());
		Assert.Contains("Popup_CharEnchant(Clone)/EnchantExpBarLabel: label \"MAX\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupCharEnchantIdentity.OnClickClose");
		Assert.Contains(CharInfo + "HeroIdentity/CharEvolveBtn: button \"Evolve\"", GameRun.Screen());

		// Evolve to grade 2: five arcstones and 5000 gold.
		Client.Player.IncreaseGold(5000);
		int gold = Client.Player.GetGold();
		GameRun.Tap("B1UIPopupCharInfoHeroIdentity.OnClickOpenCharEvolvePopup");
		Assert.Contains("Popup_CharEvolve(Clone)/GoldLabel: label \"5000\"", GameRun.Screen());
		Assert.Contains("Popup_CharEvolve(Clone)/ResourceSlot0/ResourceItemTemplate(Clone)/CountLabel: label \"10/5\"", GameRun.Screen());
		GameRun.Tap("B1UIPopupCharEvolveIdentity.OnClickCharEvolve");
		GameRun.Run(2f);
		Assert.Equal(2, Client.CharInven.GetCharacter(1).GetGrade());
		Assert.Equal(gold - 5000, Client.Player.GetGold());
		Assert.Equal(5, Client.ItemInven.GetStackableItemByTableId(20301).GetStackCount());
		Assert.Contains("Popup_CharEvolve(Clone)/CharGrade: sprite Icon_CharacterGrade2of6", GameRun.Screen());

		BackToLobby();
		arthur = Client.CharInven.GetCharacter(1);
		Assert.Equal(2, arthur.GetLevel());
		Assert.Equal(2, arthur.GetGrade());
	}

	[Fact]
	public void BuyingAHeroNeedsCrystalsOrGoldOnceItsStageIsCleared()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_BottomMenu_TeamManagement");

		// Robin's stage is not cleared: crystals; Morgana is sold for crystals only, and none are left.
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Team_BuyHero", Team + "Row2/Slot0");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.NotNull(Client.CharInven.GetCharacter(5));
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Team_BuyHero", Team + "Row2/Slot1");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.Contains(Notice + "\"Not enough crystals. Go to the shop?\"", GameRun.Screen());
		Assert.Null(Client.CharInven.GetCharacter(6));
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_Cancel");

		// Once Percival's stage is cleared he costs 20000 gold instead.
		Client.AdventureMode.GetOrCreateStageData(0, 0, 2).rankStyle = 1;
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Team_BuyHero", Team + "Row1/Slot1");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.Contains(Notice + "\"Not enough gold. Go to the shop?\"", GameRun.Screen());
		Assert.Null(Client.CharInven.GetCharacter(4));
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_Cancel");
		Client.Player.IncreaseGold(15000);
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Team_BuyHero", Team + "Row1/Slot1");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		Assert.NotNull(Client.CharInven.GetCharacter(4));
		Assert.Equal(0, Client.Player.GetGold());
		Assert.Equal(0, Client.Player.GetCash());
	}

	[Fact]
	public void TheLeaderAloneShowsNoExitNorPlaceChangeToTap()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");
		Assert.DoesNotContain("TeamExitButton", GameRun.Screen());
		Assert.DoesNotContain("TeamPosChangeButton", GameRun.Screen());

		Assert.Throws<ArgumentException>(() => GameRun.Tap("B1UIPopupCharInfoHeroIdentity.OnClickTeamExit"));
		Assert.Throws<ArgumentException>(() => GameRun.Tap("B1UIPopupCharInfoHeroIdentity.OnClickTeamPosChange"));
		AssertTeam(1, uint.MaxValue, uint.MaxValue);
	}

	[Fact]
	public void SkillPointsRunOutIntoTheRechargeWhichNeedsCrystalsOrAnAd()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");
		GameRun.Tap("B1UIPopupCharInfoIdentity.OnClickBottomCategorySkill");
		Client.Player.SetSkillPoint(0);
		Client.Player.SetCash(10);

		GameRun.Tap("B1UIPopupCharInfoSkillSlotIdentity.OnClickSkillLevelUp", "@" + CharInfo + "SkillIdentity/ScrollPanel/SkillSlot1");
		Assert.Equal(0, Client.CharInven.GetCharacter(1).GetSkillLevel(201u));
		Assert.Contains("Popup_AdsSelect/DescLabel: label \"Refill all skill points?\"", GameRun.Screen());

		// The recharge costs 20 crystals.
		GameRun.Tap("B1UIPopupAdsSelectIdentity.OnClickCash");
		Assert.Contains(Notice + "\"Not enough crystals. Go to the shop?\"", GameRun.Screen());
		Assert.Equal(0, Client.Player.GetSkillPoint());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_Cancel");

		GameRun.Tap("B1UIPopupAdsSelectIdentity.OnClickAds");
		Assert.Equal(10, Client.Player.GetSkillPoint());
		Assert.Equal(10, Client.Player.GetCash());
		Assert.Contains("SkillIdentity/SkillPointLabel: label \"10/10\"", GameRun.Screen());

		// A skill at its top level takes no more.
		Client.CharInven.GetCharacter(1).SetSkillLevel(201u, 20);
		GameRun.Tap("B1UIPopupCharInfoSkillSlotIdentity.OnClickSkillLevelUp", "@" + CharInfo + "SkillIdentity/ScrollPanel/SkillSlot1");
		Assert.Contains(Notice + "\"This skill is already at its max level.\"", GameRun.Screen());
		Assert.Equal(10, Client.Player.GetSkillPoint());
	}

	[Fact]
	public void HeroGrowthPopupsStopAtTheLimits()
	{
		GameRun.LobbyPlayer();
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");
		B1CharacterData arthur = Client.CharInven.GetCharacter(1);

		// Evolving needs the top enchant level first: until then its button is hidden and refused.
		Assert.Throws<ArgumentException>(() => GameRun.Tap("B1UIPopupCharInfoHeroIdentity.OnClickOpenCharEvolvePopup"));
		Assert.DoesNotContain("Popup_CharEvolve", GameRun.Screen());

		// Enchanting with no gold for the orb is refused and keeps the orb.
		Client.Player.SetGold(0);
		GameRun.Tap("B1UIPopupCharInfoHeroIdentity.OnClickOpenCharEnchantPopup");
		TapInvenSlot(0);
		GameRun.Tap("B1UIPopupCharEnchantIdentity.OnClickCharEnchant");
		Assert.Contains(Notice + "\"Not enough gold. Go to the shop?\"", GameRun.Screen());
		Assert.Equal(0, arthur.GetEnchantLevel());
		Assert.Equal(3, Orbs());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_Cancel");
		GameRun.Tap("B1UIPopupCharEnchantIdentity.OnClickClose");

		// At the top enchant level, or the top level, the popups do not open.
		arthur.SetEnchantLevel(arthur.GetMaxEnchantLevel());
		GameRun.Tap("B1UIPopupCharInfoHeroIdentity.OnClickOpenCharEnchantPopup");
		Assert.DoesNotContain("Popup_CharEnchant(Clone)/", GameRun.Screen());
		Assert.Contains(Notice + "\"The hero is already at the maximum.\"", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");
		arthur.SetLevel(arthur.GetMaxLevel());
		GameRun.Tap("B1UIPopupCharInfoHeroIdentity.OnClickOpenCharLevelUpPopup");
		Assert.DoesNotContain("Popup_CharLevelUp(Clone)/", GameRun.Screen());
		Assert.Contains(Notice + "\"The hero is already at the maximum.\"", GameRun.Screen());
		GameRun.Tap("B1ButtonEventReceiver.OnClick_PopupNotice_OK");

		// At the top grade there is no evolving either (the reopened popup shows the evolve button).
		arthur.SetGrade(arthur.GetMaxGrade());
		GameRun.Tap("B1UIPopupCharInfoIdentity.OnClickClose");
		GameRun.Tap("B1ButtonEventReceiver.OnClick_LobbyScene_Home_LeaderSlot");
		GameRun.Tap("B1UIPopupCharInfoHeroIdentity.OnClickOpenCharEvolvePopup");
		Assert.DoesNotContain("Popup_CharEvolve(Clone)/", GameRun.Screen());
		Assert.Contains(Notice + "\"This hero is already at the highest grade.\"", GameRun.Screen());
	}

	static int Orbs()
	{
		int count = 0;
		for (int i = 0; i < Client.ItemInven.GetItemCount(); ++i)
			if (Client.ItemInven.GetItem(i).GetTableId() == 40101) count++;
		return count;
	}

	static void TapInvenSlot(int index)
	{
		GameRun.Tap("B1ButtonEventReceiver.OnClick_Popup_CharInfo_InvenSlot",
			"@" + CharInfo + "InvenIdentity/InvenSlotScrollPanel/Row" + (index / 5) + "/Slot" + (index % 5));
	}

	static void AssertTeam(uint leader, uint second, uint third)
	{
		Assert.Equal(new[] { leader, second, third },
			new[] { Client.Player.GetTeamCharacterTableId(0), Client.Player.GetTeamCharacterTableId(1), Client.Player.GetTeamCharacterTableId(2) });
	}

	static void BackToLobby()
	{
		GameRun.Restart();
		Assert.True(GameRun.RunUntilScene("LobbyScene", 10f));
	}
}
