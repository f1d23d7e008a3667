/*
 * Fills the character-info popup with the selected hero's data: a four-section stat sheet, a hero
 * panel with equipment slots, experience, totals and team buttons, inventory slot rows, and
 * resource picking for the item evolve and item compose popups. Each UpdateUI method runs only
 * while its need-update flag is set and clears that flag before drawing, so callers set the flag
 * and then call the method. Stat values come from the character in the client's character
 * inventory, read after UpdateStatus has been called on it. The selection handlers add or remove
 * items in lists the evolve and compose popups read, then set the popup's flag and redraw it. The
 * evolve popup prefab is created once, on first open, and that first open is run one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class B1PopupCharInfo : B1PopupBase
{
	/// <summary>
	/// Rebuilds the detail sheet in four sections: attack, armor, HP and special. Each section sets
	/// a title, a name column and a value column. Both columns are joined with "\n" in the same row
	/// order, so row N of the names lines up with row N of the values. If you add or reorder a
	/// stat, change both columns together.
	/// </summary>
	public void UpdateUIDetailInfo()
	{
		if (GetNeedUpdateUIDetailInfo() == false)
			return;

		// The flag is cleared before the null check. A request made while no character is selected
		// is therefore used up without drawing anything.
		SetNeedUpdateUIDetailInfo(false);

		if (B1LobbyManager.Instance.SelectedCharacter != null)
		{
			uint charID = B1LobbyManager.Instance.SelectedCharacterID;
			// The selected ID must resolve to a character in CharInven, because the result is used
			// directly on the next line.
			var character = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(charID);
			// Called before any Char or Item stat property is read below, so every value on the
			// sheet is read after this refresh.
			character.UpdateStatus();

			var label1 = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Universe_Type);
			var charClass = B1DataNodeHelper.GetCharacterClassStr(character.GetTableId());
			_popupCharInfoIendity.DetailInfoIdentity.ClassTitle.Text = label1;
			_popupCharInfoIendity.DetailInfoIdentity.ClassNameLabel.Text = charClass;
			
			var label2 = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Main_Weapon_Type);
			var wepaonKindName = B1DataNodeHelper.GetCharacterWeaponKindNameStr(character.GetTableId());
			_popupCharInfoIendity.DetailInfoIdentity.MainWeaponTypeTitle.Text = label2;
			_popupCharInfoIendity.DetailInfoIdentity.MainWeaponTypeLabel.Text = wepaonKindName;

			#region Status
			var label_Atk = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Atk);
			var atkLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_Attack);
			var atkCountLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_AttackCount);
			var criticalDamageLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_CriticalDamage);
			var criticalLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_Critical);
			var armorIgnoreLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_ArmorIgnore);
			var bossAtkIncLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_BossAtkInc);

			// The flat stats are cast to int, so fractions are dropped rather than rounded. For
			// example, 152.9 is shown as 152.
			int charAtk = (int)character.CharAtk;
			float charAtkCount = (float)character.CharAtkCountPerSec;
			float charCriticalDamage = character.CharCriticalDamagePercent;
			float charCritical = character.CharCriticalPercent;
			float charArmorIgnore = character.CharArmorIgnorePercent;
			float charBossAtkInc = character.CharBossAtkIncPercent;
			
			// The item bonuses are read separately from the base values. A bonus is shown only as
			// a green suffix, and only when it is greater than zero.
			int itemAtk = (int)character.TotalItemAtk;
			float itemAtkCount = (float)character.TotalItemAtkCountPerSec;
			float itemCriticalDamage = (float)character.ItemCriticalDamagePercent;
			float itemCritical = (float)character.ItemCriticalPercent;
			float itemArmorIgnore = (float)character.ItemArmorIgnorePercent;
			float itemBossAtkInc = (float)character.ItemBossAtkIncPercent;

			_popupCharInfoIendity.DetailInfoIdentity.AtkTitle.Text = label_Atk;

			// Six names are separated by "\n" with no newline after the last one. Their order must
			// match the six value rows built below.
			_popupCharInfoIendity.DetailInfoIdentity.AtkStatusNameLabel.Text =
				B1StringHelper.StrBuilder
				.Append(atkLabel).Append("\n")
				.Append(atkCountLabel).Append("\n")
				.Append(criticalDamageLabel).Append("\n")
				.Append(criticalLabel).Append("\n")
				.Append(armorIgnoreLabel).Append("\n")
				.Append(bossAtkIncLabel)
				.ToString();

			// Each value row is the base value, followed by a green "+bonus" when the item bonus
			// is positive. For example, charAtk 120 with itemAtk 35 gives "120[color #00ff00]
			// +35[/color]\n", and with itemAtk 0 it gives "120\n".
			var builder = B1StringHelper.StrBuilder;
			if (itemAtk > 0f)
			{
				builder = builder.Append(charAtk).Append("[color #00ff00] ").Append("+").Append(itemAtk).Append("[/color]\n");
			}
			else
			{
				builder = builder.Append(charAtk).Append("\n");
			}
			if (itemAtkCount > 0f)
			{
				builder = builder.Append(charAtkCount).Append("[color #00ff00] ").Append("+").Append(itemAtkCount).Append("[/color]\n");
			}
			else
			{
				builder = builder.Append(charAtkCount).Append("%\n");
			}
			if (itemCriticalDamage > 0f)
			{
				builder = builder.Append(charCriticalDamage).Append("%[color #00ff00] ").Append("+").Append(itemCriticalDamage).Append("%[/color]\n");
			}
			else
			{
				builder = builder.Append(charCriticalDamage).Append("%\n");
			}
			// In percent rows the "%" follows both numbers. For example, charCritical 5 with
			// itemCritical 2.5 gives "5%[color #00ff00] +2.5%[/color]\n", and with no bonus it
			// gives "5%\n".
			if (itemCritical > 0f)
			{
				builder = builder.Append(charCritical).Append("%[color #00ff00] ").Append("+").Append(itemCritical).Append("%[/color]\n");
			}
			else
			{
				builder = builder.Append(charCritical).Append("%\n");
			}
			if (itemArmorIgnore> 0f)
			{
				builder = builder.Append(charArmorIgnore).Append("%[color #00ff00] ").Append("+").Append(itemArmorIgnore).Append("%[/color]\n");
			}
			else
			{
				builder = builder.Append(charArmorIgnore).Append("%\n");
			}
			if (itemBossAtkInc > 0f)
			{
				builder = builder.Append(charBossAtkInc).Append("%[color #00ff00] ").Append("+").Append(itemBossAtkInc).Append("%[/color]\n");
			}
			else
			{
				builder = builder.Append(charBossAtkInc).Append("%\n");
			}

			_popupCharInfoIendity.DetailInfoIdentity.AtkStatusCharLabel.Text = builder.ToString();
			#endregion

			#region Armor

			// The armor section uses the same layout as attack. The first row is a flat int with
			// no "%" and the remaining five rows are percentages.
			var label_Def = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Armor);
			var charArmorLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_Armor);
			var dmgDecLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_DmgDec);
			var shortDmgDecLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_ShortDmgDec);
			var longDmgDecLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_LongDmgDec);
			var dodgeIncLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_DodgeInc);
			var bossArmorIncLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_BossArmorInc);

			// The armor value is truncated to int, like attack, while the five reduction, dodge
			// and boss values stay as floats.
			int charArmor = (int)character.CharArmor;
			float charDamageDec = character.CharDamageDecPercent;
			float charShortDMGDec = character.CharShortDistanceDamageDecPercent;
			float charLongDMGDec = character.CharLongDistanceDamageDecPercent;
			float charDodgeInc = character.CharDodgeIncPercent;
			float charBossArmorInc = character.CharBossArmorIncPercent;

			int itemArmor = (int)character.TotalItemArmor;
			float itemDamageDec = character.ItemDamageDecPercent;
			float itemShortDMGDec = character.ItemShortDistanceDamageDecPercent;
			float itemLongDMGDec = character.ItemLongDistanceDamageDecPercent;
			float itemDodgeInc = character.ItemDodgeIncPercent;
			float itemBossArmorInc = character.ItemBossArmorIncPercent;

			_popupCharInfoIendity.DetailInfoIdentity.ArmorTitle.Text = label_Def;

			_popupCharInfoIendity.DetailInfoIdentity.ArmorStatusNameLabel.Text =
				B1StringHelper.StrBuilder
				.Append(charArmorLabel).Append("\n")
				.Append(dmgDecLabel).Append("\n")
				.Append(shortDmgDecLabel).Append("\n")
				.Append(longDmgDecLabel).Append("\n")
				.Append(dodgeIncLabel).Append("\n")
				.Append(bossArmorIncLabel)
				.ToString();

			// Starts a new builder for this section, so the attack values written above do not
			// carry into the armor column.
			builder = B1StringHelper.StrBuilder;
			if (itemArmor > 0f)
			{
				builder = builder.Append(charArmor).Append("[color #00ff00] ").Append("+").Append(itemArmor).Append("[/color]\n");
			}
			else
			{
				builder = builder.Append(charArmor).Append("\n");
			}
			if (itemDamageDec > 0f)
			{
				builder = builder.Append(charDamageDec).Append("%[color #00ff00] ").Append("+").Append(itemDamageDec).Append("%[/color]\n");
			}
			else
			{
				builder = builder.Append(charDamageDec).Append("%\n");
			}
			if (itemShortDMGDec > 0f)
			{
				builder = builder.Append(charShortDMGDec).Append("%[color #00ff00] ").Append("+").Append(itemShortDMGDec).Append("%[/color]\n");
			}
			else
			{
				builder = builder.Append(charShortDMGDec).Append("%\n");
			}
			if (itemLongDMGDec > 0f)
			{
				builder = builder.Append(charLongDMGDec).Append("%[color #00ff00] ").Append("+").Append(itemLongDMGDec).Append("%[/color]\n");
			}
			else
			{
				builder = builder.Append(charLongDMGDec).Append("%\n");
			}
			if (itemDodgeInc > 0f)
			{
				builder = builder.Append(charDodgeInc).Append("%[color #00ff00] ").Append("+").Append(itemDodgeInc).Append("%[/color]\n");
			}
			else
			{
				builder = builder.Append(charDodgeInc).Append("%\n");
			}
			if (itemBossArmorInc > 0f)
			{
				builder = builder.Append(charBossArmorInc).Append("%[color #00ff00] ").Append("+").Append(itemBossArmorInc).Append("%[/color]\n");
			}
			else
			{
				builder = builder.Append(charBossArmorInc).Append("%\n");
			}

			_popupCharInfoIendity.DetailInfoIdentity.ArmorStatusCharLabel.Text = builder.ToString();
			#endregion

			#region HP
			// The HP section has three rows. Its name column uses the section title itself as the
			// first row name, and it ends with a trailing "\n", unlike the other sections.
			var label_HP = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_HP);
			var hpRecovery10SecLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_HPRecovery10Sec);
			var hpRecoveryKillLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_HPRecoveryKill);

			// HP is a flat int. The two recovery values are percentages: one per 10 seconds and
			// one per monster kill.
			int charHP = (int)character.CharHP;
			float charHPRecovery = character.CharHPRecoveryPercentPer10Second;
			float charHPRecoveryMonster = character.CharHPRecoveryPercentPerMonsterKill;

			int itemHP = (int)character.TotalItemHP;
			float itemHPRecovery = character.ItemHPRecoveryPercentPer10Second;
			float itemHPRecoveryMonster = character.ItemHPRecoveryPercentPerMonsterKill;

			_popupCharInfoIendity.DetailInfoIdentity.HPTitle.Text = label_HP;

			_popupCharInfoIendity.DetailInfoIdentity.HPStatusNameLabel.Text =
				B1StringHelper.StrBuilder
				.Append(label_HP).Append("\n")
				.Append(hpRecovery10SecLabel).Append("\n")
				.Append(hpRecoveryKillLabel).Append("\n")
				.ToString();

			builder = B1StringHelper.StrBuilder;
			// As in the other sections, a non-positive item HP shows the base number alone.
			if (itemHP > 0f)
			{
				builder = builder.Append(charHP).Append("[color #00ff00] ").Append("+").Append(itemHP).Append("[/color]\n");
			}
			else
			{
				builder = builder.Append(charHP).Append("\n");
			}
			if (itemHPRecovery > 0f)
			{
				builder = builder.Append(charHPRecovery).Append("%[color #00ff00] ").Append("+").Append(itemHPRecovery).Append("%[/color]\n");
			}
			else
			{
				builder = builder.Append(charHPRecovery).Append("%\n");
			}
			if (itemHPRecoveryMonster > 0f)
			{
				builder = builder.Append(charHPRecoveryMonster).Append("%[color #00ff00] ").Append("+").Append(itemHPRecoveryMonster).Append("%[/color]\n");
			}
			else
			{
				builder = builder.Append(charHPRecoveryMonster).Append("%\n");
			}
			_popupCharInfoIendity.DetailInfoIdentity.HPStatusCharLabel.Text = builder.ToString();
			#endregion
			
			#region Special
			// The special section has six percentage rows. The infinity-mode score values come
			// from the GetCharTotal and GetItemTotal methods rather than from plain properties.
			var label_Special = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Special);
			var skillAtkIncLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_SkillAtkInc);
			var skillCooltimeDecLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_SkillCooltimeDec);
			var teamMoveSpeedLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_TeamMoveSpeed);
			var dropItemObtainRadiusIncLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_DropObtainRadiusInc);
			var goldAcquireIncLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_GoldAcquire);
			var infinityModeScoreIncLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_DetailInfo_Title_Status_Value_InfinityMode);

			// Every special value is cast to float before use, so each one is appended through the
			// float overload with the same formatting.
			float charSkillAtkInc = (float)character.CharSkillAtkIncPercent;
			float charSkillCoolTimeDec = (float)character.CharSkillCoolTimeDecPercent;
			float charTeamMoveSpeed = (float)character.CharTeamMoveSpeedPercent;
			float charDropItemObtainRadiusInc = (float)character.CharDropItemObtainRadiusIncPercent;
			float charGoldAcquireInc = (float)character.CharGoldAcquireIncPercent;
			float charInfinityModeScore = (float)character.GetCharTotalInfinityModeScoreIncPercent();

			float itemSkillAtkInc = (float)character.ItemSkillAtkIncPercent;
			float itemSkillCoolTimeDec = (float)character.ItemSkillCoolTimeDecPercent;
			float itemTeamMoveSpeed = (float)character.ItemTeamMoveSpeedIncPercent;
			float itemDropItemObtainRadiusInc = (float)character.ItemDropItemObtainRadiusIncPercent;
			float itemGoldAcquireInc = (float)character.ItemGoldAcquireIncPercent;
			float itemInfinityModeScore = (float)character.GetItemTotalInfinityModeScoreIncPercent();

			_popupCharInfoIendity.DetailInfoIdentity.SpecialTitle.Text = label_Special;

			_popupCharInfoIendity.DetailInfoIdentity.SpecialStatusNameLabel.Text =
				B1StringHelper.StrBuilder
				.Append(skillAtkIncLabel).Append("\n")
				.Append(skillCooltimeDecLabel).Append("\n")
				.Append(teamMoveSpeedLabel).Append("\n")
				.Append(dropItemObtainRadiusIncLabel).Append("\n")
				.Append(goldAcquireIncLabel).Append("\n")
				.Append(infinityModeScoreIncLabel)
				.ToString();

			builder = B1StringHelper.StrBuilder;
			if (itemSkillAtkInc > 0f)
			{
				builder = builder.Append(charSkillAtkInc).Append("%[color #00ff00] ").Append("+").Append(itemSkillAtkInc).Append("%[/color]\n");
			}
			else
			{
				builder = builder.Append(charSkillAtkInc).Append("%\n");
			}
			if (itemSkillCoolTimeDec > 0f)
			{
				builder = builder.Append(charSkillCoolTimeDec).Append("%[color #00ff00] ").Append("+").Append(itemSkillCoolTimeDec).Append("%[/color]\n");
			}
			else
			{
				builder = builder.Append(charSkillCoolTimeDec).Append("%\n");
			}
			if (itemTeamMoveSpeed > 0f)
			{
				builder = builder.Append(charTeamMoveSpeed).Append("%[color #00ff00] ").Append("+").Append(itemTeamMoveSpeed).Append("%[/color]\n");
			}
			else
			{
				builder = builder.Append(charTeamMoveSpeed).Append("%\n");
			}
			if (itemDropItemObtainRadiusInc > 0f)
			{
				builder = builder.Append(charDropItemObtainRadiusInc).Append("%[color #00ff00] ").Append("+").Append(itemDropItemObtainRadiusInc).Append("%[/color]\n");
			}
			else
			{
				builder = builder.Append(charDropItemObtainRadiusInc).Append("%\n");
			}
			if (itemGoldAcquireInc > 0f)
			{
				builder = builder.Append(charGoldAcquireInc).Append("%[color #00ff00] ").Append("+").Append(itemGoldAcquireInc).Append("%[/color]\n");
			}
			else
			{
				builder = builder.Append(charGoldAcquireInc).Append("%\n");
			}
			if (itemInfinityModeScore > 0f)
			{
				builder = builder.Append(charInfinityModeScore).Append("%[color #00ff00] ").Append("+").Append(itemInfinityModeScore).Append("%[/color]\n");
			}
			else
			{
				builder = builder.Append(charInfinityModeScore).Append("%\n");
			}
			// The value column ends with "\n" after its sixth row, while the name column has no
			// trailing newline.
			_popupCharInfoIendity.DetailInfoIdentity.SpecialStatusCharLabel.Text = builder.ToString();
			#endregion
		}
	}

	/// <summary>
	/// Redraws the hero panel: grade icon, 3D hero position, the four equipment slots, the
	/// experience bar, total stats, the enchant and evolve buttons, and the team buttons. It
	/// returns without drawing if the selected object has no B1LobbyPlayer or the ID has no
	/// character. In both cases the flag has already been cleared.
	/// </summary>
	public void UpdateUIChar()
	{
		if (GetNeedUpdateUIChar() == false)
			return;

		SetNeedUpdateUIChar(false);

		if (B1LobbyManager.Instance.SelectedCharacter != null)
		{
			// The lobby player supplies the equipped item objects for the slots, while the
			// inventory character supplies stats, set-item checks and notices.
			var player = B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(B1LobbyManager.Instance.SelectedCharacter);
			if (player == null)
				return;
			uint tableId = B1LobbyManager.Instance.SelectedCharacterID;
			var character = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(tableId);
			if (character == null)
				return;
			character.UpdateStatus();

			// Grade
			int charGrade = character.GetGrade();
			// The grade number is mapped to an icon sprite name by a static lookup.
			string gradeIconSpriteName = B1GlobalStaticValue.GetIconCharacterGradeSpriteName(charGrade);
			_popupCharInfoIendity.HeroIdentity.Grade.SpriteName = gradeIconSpriteName;

			// Hero
			Vector3 pos = _popupCharInfoIendity.HeroIdentity.HeroPanel.GetManager().GUIToWorldPoint(
							_popupCharInfoIendity.HeroIdentity.HeroPanel, 0.5f, 0.5f);
			// The hero is placed at the centre of HeroPanel: GUI point (0.5, 0.5) is converted to
			// a world position. The overlap layer and animation names are passed through as given.
			B1LobbyUIHelper.SetHeroPosition(pos, _popupCharInfoIendity.HeroIdentity.HeroPanel, _popupCharInfoIendity.HeroIdentity.NameLabel,
				tableId, "GUIPopupOverlap", "Walk");

			// Slot
			var level = Mathf.Max(B1LobbyHelper.ItemCharacterLevel(tableId), 1);
			// The level is clamped to at least 1, so a level of 0 is treated as level 1. Together
			// with maxLevel it decides whether the experience bar shows "MAX".
			var maxLevel = B1DataNodeHelper.GetCharacterMaxLevel(tableId);

			var weaponInvenIdentity = _popupCharInfoIendity.HeroIdentity.WeaponSlot;
			var armorInvenIdentity = _popupCharInfoIendity.HeroIdentity.ArmorSlot;
			var necklaceInvenIdentity = _popupCharInfoIendity.HeroIdentity.NecklaceSlot;
			var ringInvenIdentity = _popupCharInfoIendity.HeroIdentity.RingSlot;

			var weaponInvenIdentityUIComponent =
				B1ObjectHelper.GetSafeComponent<B1UIInvenIdentity>(weaponInvenIdentity);
			// Only the weapon slot is made visible here. The other three slots keep whatever
			// visibility they already had.
			weaponInvenIdentity.IsVisible = true;

			var itemWeapon = player.WeaponObject;
			// Each slot follows the same pattern. If an item is equipped, the slot draws it and
			// turns on the set-option colour when the character counts it as part of an equipped
			// set. If not, the slot hides everything and shows only its own empty placeholder
			// icon.
			if (itemWeapon != null)
			{
				weaponInvenIdentityUIComponent.UpdateUI(player.WeaponObject, uint.MaxValue, true, true, false, false);
				weaponInvenIdentityUIComponent.SetSetOptionTypeColorEnable(character.IsEquippedSetItem(itemWeapon));
			}
			else
			{
				// HideAll clears the slot first, so the placeholder icon is the only visible part
				// of an empty slot.
				weaponInvenIdentityUIComponent.HideAll();
				B1GlobalHelper.SetImage(weaponInvenIdentityUIComponent.Icon, B1LobbyManager.Instance.GetItemSlotIconNameWeapon());
				weaponInvenIdentityUIComponent.Icon.IsVisible = true;
			}

			var armorInvenIdentityUIComponent =  B1ObjectHelper.GetSafeComponent<B1UIInvenIdentity>(armorInvenIdentity);  
			var itemArmor = player.ArmorObject;
			if (itemArmor != null)
			{
				armorInvenIdentityUIComponent.UpdateUI(itemArmor, uint.MaxValue, true, true, false, false);
				armorInvenIdentityUIComponent.SetSetOptionTypeColorEnable(character.IsEquippedSetItem(itemArmor));
			}
			else
			{
				armorInvenIdentityUIComponent.HideAll();
				B1GlobalHelper.SetImage(armorInvenIdentityUIComponent.Icon, B1LobbyManager.Instance.GetItemSlotIconNameArmor());
				armorInvenIdentityUIComponent.Icon.IsVisible = true;
			}

			var necklaceInvenIdentityUIComponent =  B1ObjectHelper.GetSafeComponent<B1UIInvenIdentity>(necklaceInvenIdentity);
			var itemNecklace = player.AccessoryNecklaceObject;
			if (itemNecklace != null)
			{
				necklaceInvenIdentityUIComponent.UpdateUI(itemNecklace, uint.MaxValue, true, true, false, false);
				necklaceInvenIdentityUIComponent.SetSetOptionTypeColorEnable(character.IsEquippedSetItem(itemNecklace));
			}
			else
			{
				necklaceInvenIdentityUIComponent.HideAll();
				B1GlobalHelper.SetImage(necklaceInvenIdentityUIComponent.Icon, B1LobbyManager.Instance.GetItemSlotIconNameNecklace());
				necklaceInvenIdentityUIComponent.Icon.IsVisible = true;
			}

			var ringInvenIdentityUIComponent =  B1ObjectHelper.GetSafeComponent<B1UIInvenIdentity>(ringInvenIdentity);
			var itemRing = player.AccessoryRingObject;
			if (itemRing != null)
			{
				ringInvenIdentityUIComponent.UpdateUI(itemRing, uint.MaxValue, true, true, false, false);
				ringInvenIdentityUIComponent.SetSetOptionTypeColorEnable(character.IsEquippedSetItem(itemRing));
			}
			else
			{
				ringInvenIdentityUIComponent.HideAll();
				B1GlobalHelper.SetImage(ringInvenIdentityUIComponent.Icon, B1LobbyManager.Instance.GetItemSlotIconNameRing());
				ringInvenIdentityUIComponent.Icon.IsVisible = true;
			}

			// Exp
			bool maxedLevel = level >= maxLevel;
			// The bar is updated only when it exists. At max level it is full and the label reads
			// "MAX". Otherwise the fill is exp / needExp clamped to 0..1: exp 150 and needExp 200
			// give 0.75 and "150/200", and exp 250 gives a full bar with "250/200".
			if (_popupCharInfoIendity.HeroIdentity.ExpBar != null)
			{
				var expBar = _popupCharInfoIendity.HeroIdentity.ExpBar;
				if (maxedLevel)
				{
					expBar.Value = 1;
					_popupCharInfoIendity.HeroIdentity.ExpLabel.Text = "MAX";
				}
				else
				{
					var exp = B1LobbyHelper.ItemCharacterExp(tableId);

					// The level node is looked up by the character's status table ID and the same
					// clamped level as above. The required experience is then read from that node.
					var nextLevelNode = B1DataNodeHelper.GetCharacterStatusTableCharLevelNode(B1DataNodeHelper.GetCharacterTableStatusTableID(tableId),
						Mathf.Max(B1LobbyHelper.ItemCharacterLevel(tableId), 1));
					var needTotalExp = B1DataNodeHelper.GetCharacterStatusTableNeedExpAccum(
						B1DataNodeHelper.GetCharacterTableStatusTableID(tableId),Mathf.Max(
							B1LobbyHelper.ItemCharacterLevel(tableId), 1));
					var needExp = B1DataNodeHelper.GetCharacterStatusTableNeedExp(nextLevelNode);
					var progress = Mathf.Max(exp - needExp, 0);

					expBar.Value = Mathf.Clamp((float) exp / needExp, 0f, 1f);
					_popupCharInfoIendity.HeroIdentity.ExpLabel.Text = B1StringHelper.StrBuilder.Append(exp.ToString()).Append("/").Append(needExp.ToString())
					.ToString();
				}
			}

			var hpLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_CharInfo_Status_HP);
			var hp = (int) character.TotalHP;
			var atkLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_CharInfo_Status_Atk);
			var atk = (int) character.TotalAtk;
			var armorLabel = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_CharInfo_Status_Armor);
			var armor = (int) character.TotalArmor;
			
			// The names go in the order attack, armor, HP, matching the value label below. Both
			// end with a trailing "\n".
			_popupCharInfoIendity.HeroIdentity.StatNameLabel.Text =
				B1StringHelper.StrBuilder
				.Append(atkLabel).Append("\n")
				.Append(armorLabel).Append("\n")
				.Append(hpLabel).Append("\n")
				.ToString();
			// Totals are truncated to int before display, so they may differ from the sum of the
			// truncated detail values.
			_popupCharInfoIendity.HeroIdentity.StatValueLabel.Text =
				B1StringHelper.StrBuilder
				.Append(atk).Append("\n")
				.Append(armor).Append("\n")
				.Append(hp).Append("\n")
				.ToString();

			// Check enchant or evolve
			bool curForm = character.GetEnchantLevel() >= character.GetMaxEnchantLevel();
			// Exactly one of enchant or evolve is shown: evolve once the enchant level reaches the
			// maximum, enchant before that. The notice icons are set from their own checks,
			// independent of which button is visible.
			_popupCharInfoIendity.HeroIdentity.CharEnchantBtn.IsVisible = !curForm;
			_popupCharInfoIendity.HeroIdentity.CharEnchantBtnNoticeIcon.IsVisible = character.HasEnchantNotice();
			_popupCharInfoIendity.HeroIdentity.CharEvolveBtn.IsVisible = curForm;
			_popupCharInfoIendity.HeroIdentity.CharEvolveBtnNoticeIcon.IsVisible = character.HasEvolveNotice();

			// Team buttons
			bool isInTeam = (B1LobbyHelper.LeaderID == tableId) || (B1LobbyHelper.SecondaryID == tableId) ||
				(B1LobbyHelper.ThirdID == tableId);
			// The hero counts as in the team if its ID matches the leader, secondary or third
			// position. The join button shows only when it is not in the team.
			B1GlobalHelper.SetVisible(_popupCharInfoIendity.HeroIdentity.TeamJoinButton, !isInTeam);

			// The leader cannot leave, so the exit button shows only for the secondary and third
			// members.
			bool exitVisible = isInTeam && B1LobbyHelper.LeaderID != tableId;
			B1GlobalHelper.SetVisible(_popupCharInfoIendity.HeroIdentity.TeamExitButton, exitVisible);

			// Counts filled team positions, where uint.MaxValue marks an empty one. With a leader
			// and a secondary set and the third empty, the count is 2, so a team member sees the
			// position-change button. A lone leader (count 1) does not.
			int charCount = 0;
			if (B1LobbyHelper.LeaderID != uint.MaxValue)
				++charCount;
			if (B1LobbyHelper.SecondaryID != uint.MaxValue)
				++charCount;
			if (B1LobbyHelper.ThirdID != uint.MaxValue)
				++charCount;
			bool posChangeVisible = isInTeam && charCount >= 2;
			B1GlobalHelper.SetVisible(_popupCharInfoIendity.HeroIdentity.TeamPosChangeButton, posChangeVisible);
		}
	}

	public bool GetNeedUpdateUISkill()
	{
		return _needUpdateUISkill;
	}

	/// <summary>
	/// Setting the skill flag to true also flags the bottom category for redraw. Setting it to
	/// false leaves the bottom flag unchanged.
	/// </summary>
	public void SetNeedUpdateUISkill(bool needUpdate)
	{
		_needUpdateUISkill = needUpdate;

		if (needUpdate)
		{
			SetNeedUpdateUIBottomCategory(true);
		}
	}

	/// <summary>
	/// The per-frame update refreshes only the skill point timer. The flag-gated UpdateUI methods
	/// are not driven from here.
	/// </summary>
	public override void Update()
	{
		UpdateUISkillPointRemainTime();
	}

	/// <summary>
	/// Each inventory tab sets its category first and then rebuilds the inventory, so the rebuild
	/// reads the new category.
	/// </summary>
	public void OnClickInvenTabEquipmentAll()
	{
		SetInvenCategory(InvenCategory.IC_EquipmentAllItem);
		UpdateUIInventory();
	}

	public void OnClickInvenTabEquipmentOnly()
	{
		SetInvenCategory(InvenCategory.IC_EquipmentOnlyItem);
		UpdateUIInventory();
	}

	public void OnClickInvenTabResource()
	{
		SetInvenCategory(InvenCategory.IC_ResourceItem);
		UpdateUIInventory();
	}

	/// <summary>
	/// Splits the flat list of inventory indices into rows of five and hands the rows to the
	/// panel's virtual scroller. Before that, it gives the template tile and every current row
	/// control the same usable-mark and description settings. The shared row list is cleared on
	/// each call, so it reflects only the latest call.
	/// </summary>
	public void UpdateUIInvenSlot(List<int> itemInvenIndexList, dfScrollPanel slotRowPanel, bool usableMarkX = true, bool invenSlotDescVisible = false)
	{
		int maxInvenSlotColumn = 5;
		int invenSlotRowIndex = 0;

		_invenSlotRowBakingList.Clear();

		for (int i = 0; i < itemInvenIndexList.Count; i++)
		{
			// Integer division assigns the row: with 12 items, indices 0-4 go to row 0, 5-9 to row
			// 1, and 10-11 to row 2, giving three rows where the last row holds two.
			invenSlotRowIndex = (int)i / maxInvenSlotColumn;

			// A new row list is added only when the index enters a row that does not exist yet.
			// Because indices rise by one, rows are created in order.
			if (invenSlotRowIndex >= _invenSlotRowBakingList.Count)
			{
				_invenSlotRowBakingList.Add(new List<int>());
			}

			_invenSlotRowBakingList[invenSlotRowIndex].Add(itemInvenIndexList[i]);
		}

		// The virtual-scrolling template tile gets the same base settings as the row controls
		// already in the panel.
		var slotControlComponentFirst = B1ObjectHelper.GetSafeComponent<B1UIInvenSlotRowIdenty>(slotRowPanel.VirtualScrollingTile);
		slotControlComponentFirst.SetInventoryBase(usableMarkX, invenSlotDescVisible);

		var scrollData = slotRowPanel.GetVirtualScrollData<List<int>>();
		if (scrollData != null)
		{
			for (int i = 0; i < scrollData.Tiles.Count; i++)
			{
				var slotControlComponent = scrollData.Tiles[i] as B1UIInvenSlotRowIdenty;
				slotControlComponentFirst.SetInventoryBase(usableMarkX, invenSlotDescVisible);
			}
		}

		// Every child control of the panel is expected to carry a B1UIInvenSlotRowIdenty, because
		// the component is used without a null check.
		for (int i = 0; i < slotRowPanel.Controls.Count; i++)
		{
			slotControlComponentFirst = slotRowPanel.Controls[i].GetComponent<B1UIInvenSlotRowIdenty>();
			slotControlComponentFirst.SetInventoryBase(usableMarkX, invenSlotDescVisible);
		}

		// 인벤토리 스크롤을 항상 최상단으로 보여지게 만들고 싶으면 Virtual 되기전에 아래 함수 호출해야 함
		// Virtual 될때 어차피 리스트가 다시 잡히니까
		if (_invenSlotRowBakingList.Count > 0)
		{
			slotRowPanel.ScrollToTop();
		}

		// Virtualize receives the list of rows, not the flat list, so each virtual tile represents
		// one row of up to five items.
		slotRowPanel.Virtualize(_invenSlotRowBakingList);
	}

	/// <summary>
	/// Toggles an inventory item as an evolve resource for _evolveItem. It does nothing when there
	/// is no evolve target or when the click is on the target itself. If the target is already at
	/// max evolve, it shows a notice and stops. An item that is already picked is removed. Any
	/// other item is added only if its table ID is required by the evolve node and a required slot
	/// for it is still open.
	/// </summary>
	public void SelectItemEvolveResourceItem(B1UIInvenIdentity selectedInvenSlotIdentity)
	{
		if (_evolveItem == null)
			return;
		
		if (_evolveItem == selectedInvenSlotIdentity.GetItem())
		{
			return;
		}

		if (_evolveItem.IsMaxEvolveState())
		{
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_ItemEvolve_ToastNotice_Title),
				B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_ItemEvolve_ToastNotice_Desc_MaxLv), B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_Lobby_Confirm), null);
			return;
		}

		// Removing a pick clears the selection on both the item data and the slot UI, then redraws
		// the popup and exits before any of the add checks.
		for (int i = 0; i < _evolveResourceItemList.Count; ++i)
		{
			if (_evolveResourceItemList[i] == selectedInvenSlotIdentity.GetItem())
			{
				selectedInvenSlotIdentity.GetItem().SetSelected(false);
				selectedInvenSlotIdentity.SetSelected(false);
				_evolveResourceItemList.RemoveAt(i);
				
				SetNeedUpdateUIItemEvolvePopup(true);
				UpdateUIItemEvolvePopup();
				return;
			}
		}

		var evolveLinkID = _evolveItem.GetEvolveLinkID();
		var evolveLinkNode = B1DataNodeHelper.GetItemEvolveTableEvolveNode(evolveLinkID);
		bool isLinkedResource = false;
		// The number of resource slots in the popup limits how many node entries are read. A table
		// ID of 0 or uint.MaxValue marks an unused entry.
		for (int i = 0; i < _popupCharInfoIendity.PopupItemEvolveIdentity.EvolveResourceItemSlotList.Length; ++i)
		{
			uint tableID = B1DataNodeHelper.GetItemEvolveTableResourceItemTableId(evolveLinkNode, i);
			if (tableID != 0 && tableID != uint.MaxValue)
			{
				if (tableID == selectedInvenSlotIdentity.GetTableId())
				{
					isLinkedResource = true;
					break;
				}
			}
		}

		bool containsResourceAtLinkedIndex = false;
		if (isLinkedResource)
		{
			// 이미 선택한 아이템이 링크된 레벨인지 확인
			List<B1ItemData> tempItemList = B1GlobalStaticValue.TempItemList;
			// TempItemList is a shared static list, so it is cleared before being filled and holds
			// only the current picks when the matching runs.
			tempItemList.Clear();
			tempItemList.AddRange(_evolveResourceItemList);

			// Each non-empty required slot uses up one matching pick from a copy of the picks. The
			// scan stops at the first slot with no match, and the add goes ahead. For example, if
			// the node needs A and B and the picks are A, A is used up and B finds no match, so
			// the click is accepted. If the picks are A and B, every slot matches and the method
			// returns.
			for (int i = 0; i < _popupCharInfoIendity.PopupItemEvolveIdentity.EvolveResourceItemSlotList.Length; ++i)
			{
				containsResourceAtLinkedIndex = false;
				uint tableID = B1DataNodeHelper.GetItemEvolveTableResourceItemTableId(evolveLinkNode, i);
				if (tableID != 0 && tableID != uint.MaxValue)
				{
					containsResourceAtLinkedIndex = true;
					for (int j = 0; j < tempItemList.Count; ++j)
					{
						if (tempItemList[j].GetTableId() == tableID)
						{
							tempItemList.RemoveAt(j);
							containsResourceAtLinkedIndex = false;
							break;
						}
					}
				}
				if (containsResourceAtLinkedIndex)
					break;
			}
			if (containsResourceAtLinkedIndex == false)
				return;
		}
		else
		{
			return;
		}

		// The new pick is marked selected on the item data and on the slot UI, then added and
		// shown in the redrawn popup.
		selectedInvenSlotIdentity.GetItem().SetSelected(true);
		selectedInvenSlotIdentity.SetSelected(true);
		_evolveResourceItemList.Add(selectedInvenSlotIdentity.GetItem());
		SetNeedUpdateUIItemEvolvePopup(true);
		UpdateUIItemEvolvePopup();
	}

	/// <summary>
	/// Toggles an inventory item as a compose resource. Every click clears the previous compose
	/// result. A selected item is deselected. Otherwise an item is added only while the list is
	/// shorter than the popup's slot count. Items of level 2 or higher go through a confirmation
	/// popup first.
	/// </summary>
	public void SelectItemComposePopupResourceItem(B1UIInvenIdentity selectedInvenSlotIdentity)
	{
		_composeResultItem = null;

		// 이미 선택되어있다면 선택을 취소합니다.
		B1ItemData itemData = null;
		// The list is matched by item reference. If a match is found, itemData is non-null, which
		// sends the flow to the deselect branch below.
		for (int i = 0; i < _selectedItemComposeResourceItemList.Count; ++i)
		{
			if (_selectedItemComposeResourceItemList[i] == selectedInvenSlotIdentity.GetItem())
			{
				itemData = _selectedItemComposeResourceItemList[i];
				itemData.SetSelected(false);
				selectedInvenSlotIdentity.SetSelected(false);
				_selectedItemComposeResourceItemList.RemoveAt(i);
				break;
			}
		}
		
		// 이미 선택되어있지않다면 합성 창에 리스트에 추가합니다.
		if (itemData == null)
		{
			// When every compose slot is filled, a new item is ignored without any redraw.
			if (_selectedItemComposeResourceItemList.Count >= _popupCharInfoIendity.PopupItemComposeIdentity.ItemSlotControlList.Length)
				return;

			// For level 2 and above, nothing changes until the player confirms. Selecting, adding
			// and redrawing all happen inside the OK callback, and cancel passes null, so
			// cancelling adds nothing. The question text comes from the compose node of the
			// selected grade tab.
			if (selectedInvenSlotIdentity.GetItem().GetLevel() >= 2)
			{
				var composeNode = B1DataNodeHelper.GetItemComposeTableComposeNode(_curSelectedComposePopupSelectedGradeTabIndex);
				var title = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_ItemEvolve_Extract_Extract);

				var question = B1DataNodeHelper.GetItemComposeTableExtractQuestionDesc(composeNode);
				var ok = B1DataNodeHelper.GetSystemMessage(B1DataNodeType.SystemStringTableMessageType.SysMsg_Lobby_Confirm);
				
				B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(title, question, ok, () =>
				{
					selectedInvenSlotIdentity.GetItem().SetSelected(true);
					selectedInvenSlotIdentity.SetSelected(true);
					_selectedItemComposeResourceItemList.Add(selectedInvenSlotIdentity.GetItem());
					
					SetNeedUpdateUIItemComposePopup(true);
					UpdateUIItemComposePopup();
				}, null);
			}
			else
			{
				selectedInvenSlotIdentity.GetItem().SetSelected(true);
				selectedInvenSlotIdentity.SetSelected(true);
				_selectedItemComposeResourceItemList.Add(selectedInvenSlotIdentity.GetItem());
				
				SetNeedUpdateUIItemComposePopup(true);
				UpdateUIItemComposePopup();
			}
		}
		else
		{
			// Deselecting also marks the compose popup for update and redraws it, so the removed
			// item leaves its slot.
			SetNeedUpdateUIItemComposePopup(true);
			UpdateUIItemComposePopup();
		}
	}

	/// <summary>
	/// Opens the item evolve popup and does nothing if there is no lobby manager. On first use, it
	/// loads the prefab, runs it through the popup GUI manager's resolution handling, adds it to
	/// the panel at 640 x 1060, and keeps its identity. That first open then runs one frame later
	/// through a coroutine on the lobby manager. Later opens run immediately.
	/// </summary>
	private void OpenItemEvolvePopup()
	{
		if (B1LobbyManager.Instance != null)
		{
			if (_popupCharInfoIendity.PopupItemEvolveIdentity == null)
			{
				dfGUIManager m = B1LobbyManager.Instance.GetPopupGUIManager().GetComponent<dfGUIManager>();
				GameObject o = Resources.Load("Prefabs/Popup_ItemEvolve") as GameObject;
				var component = o.GetComponent<dfControl>();
				component.IsVisible = false;
				m.ResolutionPerform(component);
				component = _popupCharInfoIendity.Panel.AddPrefab(o, Vector3.zero, 640f, 1060f);
				_popupCharInfoIendity.PopupItemEvolveIdentity = component.GetComponent<B1UIPopupItemEvolveIdentity>();
				//Refresh 문제의 해결을 위한 delay 강제 추가입니다.
				B1LobbyManager.Instance.StartCoroutine(OpenItemEvolvePopupInternalCoroutine());
			}
			else
			{
				OpenItemEvolvePopupInternal();
			}
		}
	}

	/// <summary>
	/// Waits one frame and then opens, so the newly added popup is set up before it is filled.
	/// </summary>
	private IEnumerator OpenItemEvolvePopupInternalCoroutine()
	{
		yield return null;
		OpenItemEvolvePopupInternal();
	}

	/// <summary>
	/// Hides the selected 3D character, takes the selected item as the evolve target, and shows the
	/// popup. _evolveItem is set before the popup redraw, which reads it. The bottom bar is then
	/// switched to the inventory in the evolve state before the bottom bar and inventory are
	/// redrawn.
	/// </summary>
	private void OpenItemEvolvePopupInternal()
	{
		B1LobbyManager.Instance.SelectedCharacter.SetActive(false);
		_evolveItem = B1LobbyManager.Instance.SelectedItemObjet;
		_popupCharInfoIendity.PopupItemEvolveIdentity.gameObject.SetActive(true);
		_popupCharInfoIendity.PopupItemEvolveIdentity.PopupPanel.IsVisible = true;
		SetNeedUpdateUIItemEvolvePopup(true);
		UpdateUIItemEvolvePopup();

		SetBottomCategory(BottomCategory.BC_Inventory);
		SetInvenState(InvenState.IS_ItemEvolve);
		UpdateUIBottom();
		UpdateUIInventory();
	}

	/// <summary>
	/// A plain accessor for the evolve popup's redraw flag, which UpdateUIItemEvolvePopup checks.
	/// </summary>
	public bool GetNeedUpdateUIItemEvolvePopup()
	{
		return _needUpdateUIItemEvolvePopup;
	}

	/// <summary>
	/// Unlike SetNeedUpdateUISkill, this setter changes only its own flag and flags nothing else.
	/// </summary>
	public void SetNeedUpdateUIItemEvolvePopup(bool needUpdateUI)
	{
		_needUpdateUIItemEvolvePopup = needUpdateUI;
	}
}
