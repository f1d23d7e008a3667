/*
 * Fills an item detail popup from a B1ItemData and routes its buttons back to the character-info
 * popup. UpdateUI reads the item's stats and table rows, then sets the name, icons, enchant and
 * grade marks, level and experience, power text, option and set-bonus lines, and which action
 * buttons and notice badges show. Equippable items and other items, such as stackables or summon
 * cards, take separate branches in most sections. The click handlers play a button sound, then
 * forward to the character-info popup, most of them only when it is the lobby's current popup.
 * UpdateUI stores the last item and character ID in fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class B1UIPopupItemIdentity : MonoBehaviour
{
	//Panels
	[SerializeField] public dfControl Panel;

	[SerializeField] public dfControl nameLabel;
	[SerializeField] public dfControl iconSprite;
	[SerializeField] public dfControl iconBGGradeSprite;
	[SerializeField] public dfLabel enchantLevelLabel;
	[SerializeField] public dfSprite grade;
	[SerializeField] public dfSprite SetOptionTypeIcon;
	[SerializeField] public dfLabel equipClass;	// 장착 가능 캐릭터명.
	[SerializeField] public dfLabel desc1Label;
	[SerializeField] public dfProgressBar expBar;
	[SerializeField] public dfLabel expLabel;
	[SerializeField] public dfControl atkCountPerSec;
	[SerializeField] public dfLabel desc2Label;
	[SerializeField] public dfLabel desc2SubLabel;
	[SerializeField] public dfLabel optionDesc;
	[SerializeField] public dfLabel sellPrice;

	[SerializeField] public dfButton LevelUpBtn;
	[SerializeField] public dfControl LevelUpBtnNotice;
	[SerializeField] public dfButton enchantBtn;
	[SerializeField] public dfControl enchantBtnNotice;
	[SerializeField] public dfButton evolveBtn;
	[SerializeField] public dfControl evolveBtnNotice;
	[SerializeField] public dfButton sellBtn;
	[SerializeField] public dfButton equipBtn;
	[SerializeField] public dfButton unequipBtn;
	[SerializeField] public dfButton closeBtn;

	/// <summary>
	/// Last item passed to UpdateUI; the set-bonus count compares equipped items to it by
	/// reference, not by ID.
	/// </summary>
	private B1ItemData _item;
	/// <summary>
	/// 0xffffffff equals uint.MaxValue and is the "no character" default; the set-bonus section
	/// treats both 0 and this value as no character.
	/// </summary>
	private uint _selectedCharacterID = 0xffffffff;

	/// <summary>
	/// A null item returns at once, so the popup keeps showing whatever the previous call set.
	/// </summary>
	public void UpdateUI(B1ItemData item, uint selectedCharacterID = 0xffffffff)
	{
		if (item == null)
		{
			return;
		}

		// Hidden first so labels from a previously shown item do not linger; the branches below
		// switch back on only those that apply.
		desc1Label.IsVisible = false;
		desc2Label.IsVisible = false;
		desc2SubLabel.IsVisible = false;

		this._item = item;
		this._selectedCharacterID = selectedCharacterID;

		uint itemID = this._item.GetTableId();
		int enchantLevel = this._item.GetEnchantLevel();
		int grade = this._item.GetGrade();
		int rarity = this._item.GetRarity();
		int level = this._item.GetLevel();

		B1DataNode itemNode = B1DataNodeHelper.GetItemNode(itemID);
		bool isEquip = this._item.GetEquipEnable();
		string itemName = this._item.GetItemFullName (true, false);
		// 세트 옵션 아이템 정보가 세팅 되었다면 설정을 한다
		B1DataNode setOptionNode = null;
		string setOptionTypeIconName = null;
		// Both 0 and uint.MaxValue mean the item has no set. Only then are setOptionNode and the
		// icon name filled; left null, they hide SetOptionTypeIcon and skip the set-bonus lines
		// further down.
		if (this._item.GetSetOptionTableId () != 0 && this._item.GetSetOptionTableId () != uint.MaxValue) {
			setOptionNode = B1DataNodeHelper.GetSetOptionTableOptionNode (this._item.GetSetOptionTableId ());
			setOptionTypeIconName = B1DataNodeHelper.GetSetOptionTableOptionTypeIconName (setOptionNode);

			// The prefix message is joined directly before the item name, with no separator added.
			uint setOptionPrefixLinkID = B1DataNodeHelper.GetSetOptionTablePrefixNameLinkID(setOptionNode);
			string setOptionPrefixString = B1DataNodeHelper.GetSystemMessage (setOptionPrefixLinkID);
			// 아이템 이름 앞에 수식어 추가
			itemName = B1StringHelper.StrBuilder
				.Append (setOptionPrefixString)	
				.Append (itemName)
				.ToString ();
		}

		// The name colour comes from the item's grade, not its rarity.
		B1GlobalHelper.SetText (nameLabel, itemName, B1GlobalHelper.GetItemNameColor (grade));

		if (this.SetOptionTypeIcon != null) {
			if (string.IsNullOrEmpty (setOptionTypeIconName)) {
				this.SetOptionTypeIcon.IsVisible = false;
			} else {
				this.SetOptionTypeIcon.IsVisible = true;
				this.SetOptionTypeIcon.SpriteName = setOptionTypeIconName;
			}
		}

		// A level of 3 shows "+3"; level 0 or below hides the label and leaves its text unchanged.
		enchantLevelLabel.IsVisible = enchantLevel > 0;
		if(enchantLevel > 0)
            enchantLevelLabel.Text = B1StringHelper.StrBuilder.Append("+").Append(enchantLevel).ToString();

		uint itemEquipCharID = B1DataNodeHelper.GetItemEquipCharacterID(itemID);

		equipClass.IsVisible = isEquip;
		if (isEquip)
		{
			// A zero character ID or an item without an equip character shows system message 2001
			// in green. Otherwise the class name is green on a match and red if not; the default
			// 0xffffffff is not 0, so it lands on the red path.
			if(selectedCharacterID == 0 || itemEquipCharID == 0) 
			{
				string strmsg = B1DataNodeHelper.GetSystemMessage(2001);
				B1GlobalHelper.SetText (equipClass, strmsg, Color.green); 

			}
			else {
				//아이템 착용 클래스에 맞는 캐릭터 이름, 레벨제한 없이 보여줌.
				string text = B1DataNodeHelper.GetCharacterItemEquipClassStr (itemEquipCharID);
				if (selectedCharacterID == itemEquipCharID) {
					B1GlobalHelper.SetText (equipClass, text,  Color.green);
				} else {
					B1GlobalHelper.SetText (equipClass, text, Color.red);
				}
			}


		}

		B1GlobalHelper.SetImage(this.iconBGGradeSprite, B1LobbyManager.Instance.ItemRarityBGName(rarity));
		B1GlobalHelper.SetImage(this.iconSprite, B1DataNodeHelper.GetItemIconName(itemID));
		// Shown for equippable items first, then narrowed below: the attack rate is read from the
		// enchant table at level 1, whatever the item's own level, and a rate of 0 or less hides
		// it.
		this.atkCountPerSec.IsVisible = isEquip;
		ushort enchantLevelMax = B1DataNodeHelper.GetItemEnchantLevelMax(itemID);
		if (isEquip)
		{
			uint enchantLinkID = B1DataNodeHelper.GetItemEnchantLinkID(itemID);
			float atkSpeed = B1DataNodeHelper.GetItemEnchantTableAtkSpeed(enchantLinkID, 1);
			if (atkSpeed > 0.0f) 
			{
				this.atkCountPerSec.IsVisible = true;
				// Always two decimals, e.g. 1.5 becomes "1.50", before it is placed into message
				// 111.
				string atkCountPerSec = string.Format ("{0:0.00}", atkSpeed);
				B1GlobalHelper.SetText(this.atkCountPerSec, B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(111), atkCountPerSec), true);
			}
			else 
			{
				this.atkCountPerSec.IsVisible = false;
			}
		}

		// For an item that is both stackable and equippable, this stack text is overwritten by the
		// level line further down.
		bool isStackable = item.GetStackEnable();
		if(isStackable)
		{
			int stackCount = this._item.GetStackCount();
			this.desc1Label.IsVisible = true;
			this.desc1Label.Text = B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(112), stackCount.ToString());
		}

		if (isEquip)
		{
			int addonRangeMin;
			int addonRangeMax;
			int personalScoreMul;
			int qualityScoreMul;
			int power;
			// The out values drive both power labels: power is the displayed number, and
			// personalScoreMul is shown against the addonRangeMin~addonRangeMax range.
			bool b = B1ItemData.GetEquipmentItemPower (this._item.GetTableId (), this._item.GetQualityPercent (), this._item.GetLevel (), this._item.GetEnchantLevel (), this._item.GetGradePlusLevel (), out personalScoreMul, out addonRangeMin, out addonRangeMax, out qualityScoreMul, out power);
			string PowerString;
			uint systemMessagePowerDesc = this._item.GetPowerDescLinkId();
			string powerDescStr = B1DataNodeHelper.GetSystemMessage(systemMessagePowerDesc);
			// A roll at the top of its range is wrapped in an orange colour tag. Example: personal
			// 10 with range 5~10 gives a highlighted power line and a sub label of "10 (5~10)".
			if (personalScoreMul == addonRangeMax) {
				PowerString = B1StringHelper.StrBuilder
					.Append ("[color #ffaa00]")
					.Append (powerDescStr)
					.Append (" ")
					.Append (power)
					.Append ("[/color]")
					.ToString ();
			} else {
				PowerString = B1StringHelper.StrBuilder
					.Append (powerDescStr)
					.Append (" ")
					.Append (power)
					.ToString ();
			}
			this.desc2Label.Text = PowerString;
			this.desc2Label.IsVisible = true;

			this.desc2SubLabel.Text = B1StringHelper.StrBuilder
				.Append(personalScoreMul)
				.Append (" (")
				.Append(addonRangeMin)
				.Append("~")
				.Append(addonRangeMax)
				.Append(")")
				.ToString ();
			this.desc2SubLabel.IsVisible = true;
		}
		else
		{
			// Non-equippable items show a power line only when power1 is positive; the description
			// message is used as a format string filled with power1 and power2.
			int power1 = this._item.GetPower1();

			this.desc2Label.IsVisible = power1 > 0;
			if (power1 > 0)
			{
				// Summon Card
				int power2 = this._item.GetPower2();
				uint systemMessagePowerDesc = this._item.GetPowerDescLinkId();
				string powerDescStr = B1DataNodeHelper.GetSystemMessage(systemMessagePowerDesc);
				powerDescStr = B1GlobalHelper.HandleFormat(powerDescStr, power1.ToString(), power2.ToString());
				this.desc2Label.Text = powerDescStr;
				this.desc2Label.IsVisible = true;
			}
		}



		// Grades below 1 hide the grade sprite and leave its sprite name unchanged.
		this.grade.IsVisible = grade >= 1;
		if(grade >= 1)
			this.grade.SpriteName = B1GlobalStaticValue.GetIconItemPopupGradeSpriteName(grade);

		if (isEquip)
		{
			desc1Label.IsVisible = true;
			string strLevel =  B1DataNodeHelper.GetSystemMessage(1383);
			// Level text is the message followed by current/max, e.g. level 5 of 20 appends
			// "5/20".
			var text = B1StringHelper.StrBuilder.Append(strLevel).Append(item.GetLevel()).Append(@"/")
				.Append(item.GetMaxLevel()).ToString();
			this.desc1Label.Text = text;
		}

		this.expBar.IsVisible = isEquip;
		if (isEquip)
		{
			// The next level is clamped to the maximum, so at max level the required experience is
			// read from the current level's row.
			int nextLevel = Mathf.Min(this._item.GetLevel() + 1, this._item.GetMaxLevel());
			B1DataNode node1 = B1DataNodeHelper.GetItemEnchantTableIndexNode(this._item.GetEnchantLinkId(), this._item.GetLevel());
			B1DataNode node2 = B1DataNodeHelper.GetItemEnchantTableIndexNode(this._item.GetEnchantLinkId(), nextLevel);
			int maxExp = B1DataNodeHelper.GetItemEnchantTableLevelUpExp(node2);
			int exp = this._item.GetExp();
			// Percentage is floored: exp 45 with maxExp 120 gives 37.5, shown as "37%", with the
			// bar at 0.37.
			int expPercent = Mathf.FloorToInt ((float)exp / (float)maxExp * 100);
			this.expLabel.Text = B1StringHelper.StrBuilder.Append(expPercent).Append("%").ToString();
			this.expBar.Value = expPercent / 100f;
		}

		if (isEquip)
		{
			// 무한던전 점수 증가 표시
			var tmpSb = B1StringHelper.StrBuilder2;
			int totalInfinityScoreIncPercent = this._item.GetTotalInfinityScoreIncPercent ();
			var s = B1DataNodeHelper.GetSystemMessage (5524);
			s = B1GlobalHelper.HandleFormat (s, totalInfinityScoreIncPercent.ToString ());
			// The infinity-dungeon score line always comes first and ends in a newline, so the
			// first option needs no separator of its own.
			tmpSb = tmpSb.Append(s).Append("\n");
			var optionList = this._item.GetOptionList();
			if (optionList != null)
			{
				for (int i = 0; i < optionList.Count; ++i)
				{
					uint optionID = optionList[i].Key;
					int optionValue = optionList[i].Value;

					uint specialOptionID = B1DataNodeHelper.GetItemOptionTableSpecialOpionID(optionID,grade, optionValue);
					string opitonDesc = B1DataNodeHelper.GetSpecialOptionDescStr(specialOptionID);

					int optionMaxLevel = B1DataNodeHelper.GetItemOptionTableOptionLevelStep(optionID, grade);
					// Options at their top level step are tinted yellow (#ffe200) and all others
					// white.
					bool isOptionMaxLevel = B1DataNodeHelper.IsOptionLevelMax(optionMaxLevel, optionValue);

					if (i > 0)
					{
                        tmpSb = tmpSb.Append("\n");
					}

					if(isOptionMaxLevel)
					{
                        tmpSb = tmpSb.Append("[color #ffe200]").Append(opitonDesc).Append("[/color]");
					}
					else
					{
                        tmpSb = tmpSb.Append("[color #ffffff]").Append(opitonDesc).Append("[/color]");
					}
				}
				//세트옵션이 있다면
				if (setOptionNode != null) {
					// A separating newline is added only when at least one regular option was
					// written above.
					if (optionList.Count > 0) {
                        tmpSb = tmpSb.Append("\n");
					}
					int setCount = 0;
					bool issetItem = false;
					// Pieces are counted only when this item is equipped and a real character ID
					// was passed in. The loop counts every equipped item sharing this set ID, this
					// item included, and separately checks that this very instance is among them.
					if (this._item.GetEquipped () && selectedCharacterID != 0 && selectedCharacterID != uint.MaxValue) {
						B1CharacterData charData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter (selectedCharacterID);
						List<B1ItemData> equipItemsList = charData.GetEquippedItems ();
						for (int i = 0; i < equipItemsList.Count; ++i) {
							if (this._item.GetSetOptionTableId () == equipItemsList [i].GetSetOptionTableId ()) {
								setCount++;
							}
							// 갖고 있는 아이템과 비교해서 현재 정보를 보고 있는 아이템을 갖고 있는지를 판단한다.
							if (this._item == equipItemsList [i]) {
								issetItem = true;
							}
						}
					}
					// set2 표시
					string setOptionTitle = B1DataNodeHelper.GetSystemMessage (
						B1DataNodeHelper.GetSetOptionTableSet2OptionTitleLinkID (setOptionNode));					

					uint setOptionSubOptionID = B1DataNodeHelper.GetSetOptionTableSet2SpecialOptionId (setOptionNode);
					string setOptionSubOptionStr = B1DataNodeHelper.GetSpecialOptionDescStr (setOptionSubOptionID);
					// Each tier turns green only when the count equals it exactly. With three
					// matching pieces, only the set3 line is green, and the set2 and set4 lines
					// stay grey. All three tier lines are always written, each ending in a
					// newline.
					if (setCount == 2 && issetItem) {
                        tmpSb = tmpSb.Append ("[sprite ")
							.Append (setOptionTypeIconName)
							.Append ("][color #00ff00]")
							.Append (setOptionTitle)
							.Append (" ")
							.Append (setOptionSubOptionStr)
							.Append("[/color]")
							.Append ("\n");
					} else {
                        tmpSb = tmpSb.Append ("[sprite ")
							.Append (setOptionTypeIconName)
							.Append ("][color #aaaaaa]")
							.Append (setOptionTitle)
							.Append (" ")
							.Append (setOptionSubOptionStr)
							.Append("[/color]")
							.Append ("\n");
					}

					// set3 표시...
					setOptionTitle = B1DataNodeHelper.GetSystemMessage (
						B1DataNodeHelper.GetSetOptionTableSet3OptionTitleLinkID (setOptionNode));
					setOptionSubOptionID = B1DataNodeHelper.GetSetOptionTableSet3SpecialOptionId (setOptionNode);
					setOptionSubOptionStr = B1DataNodeHelper.GetSpecialOptionDescStr (setOptionSubOptionID);
					if (setCount == 3 && issetItem) {
                        tmpSb = tmpSb.Append ("[sprite ")
							.Append (setOptionTypeIconName)
							.Append ("][color #00ff00]")
							.Append (setOptionTitle)
							.Append (" ")
							.Append (setOptionSubOptionStr)
							.Append("[/color]")
							.Append ("\n");
					} else {
                        tmpSb = tmpSb.Append ("[sprite ")
							.Append (setOptionTypeIconName)
							.Append ("][color #aaaaaa]")
							.Append (setOptionTitle)
							.Append (" ")
							.Append (setOptionSubOptionStr)
							.Append("[/color]")
							.Append ("\n");
					}

					// set4 표시
					setOptionTitle = B1DataNodeHelper.GetSystemMessage (
						B1DataNodeHelper.GetSetOptionTableSet4OptionTitleLinkID (setOptionNode));
					setOptionSubOptionID = B1DataNodeHelper.GetSetOptionTableSet4SpecialOptionId (setOptionNode);
					setOptionSubOptionStr = B1DataNodeHelper.GetSpecialOptionDescStr (setOptionSubOptionID);
					if (setCount == 4 && issetItem) {
                        tmpSb = tmpSb.Append ("[sprite ")
							.Append (setOptionTypeIconName)
							.Append ("][color #00ff00]")
							.Append (setOptionTitle)
							.Append (" ")
							.Append (setOptionSubOptionStr)
							.Append("[/color]")
							.Append ("\n");
					} else {
                        tmpSb = tmpSb.Append ("[sprite ")
							.Append (setOptionTypeIconName)
							.Append ("][color #aaaaaa]")
							.Append (setOptionTitle)
							.Append (" ")
							.Append (setOptionSubOptionStr)
							.Append("[/color]")
							.Append ("\n");
					}

				}

				// Written only when the option list exists; a null list blanks optionDesc, so the
				// infinity score line is dropped as well.
				B1GlobalHelper.SetText(this.optionDesc, tmpSb.ToString(), true);
			}
			else
			{
				B1GlobalHelper.SetText(this.optionDesc, string.Empty, true);
			}
		}
		else
		{
			// Non-equippable items show their table description in the option area instead of
			// options.
			uint itemDescLinkID = B1DataNodeHelper.GetItemDescLinkID(itemID);
			string desctext = B1DataNodeHelper.GetSystemMessage(itemDescLinkID);
			B1GlobalHelper.SetText(this.optionDesc, desctext, true);
		}

		// Popup layouts lacking any of these buttons stop here, so button and badge visibility is
		// left as it was.
		if (this.LevelUpBtn == null || this.enchantBtn == null || this.evolveBtn == null || this.equipBtn == null || this.unequipBtn == null || this.sellBtn == null)
		{
			return;
		}

		this.LevelUpBtn.IsVisible = isEquip;
		this.enchantBtn.IsVisible = isEquip;
		this.evolveBtn.IsVisible = isEquip;

		int enchantLevelMaxAttr = B1DataNodeHelper.GetUShortAttribute(itemNode, "EnchantLevelMax");
		int rarityMax = B1DataNodeHelper.GetUShortAttribute(itemNode, "RarityMax");
		uint compResultID = B1DataNodeHelper.GetItemComposeResultItemTableID(item.GetTableId());
		bool isEnchantMax = compResultID == 0;
		if (isEquip)
		{
			// Notice badges mirror the item's own level-up, enchant and evolve checks and are only
			// updated for equippable items.
			this.enchantBtnNotice.IsVisible = item.IsEnchantPossible();
			this.evolveBtnNotice.IsVisible = item.IsEvolvePossible();
			this.LevelUpBtnNotice.IsVisible = item.IsLevelUpPossible();
		}

		bool isCurrentSelectChar = false;
		// Equip state is judged against the lobby's selected character, not the
		// selectedCharacterID argument. With no character found, the item counts as not equipped
		// and the equip button shows.
		if (isEquip)
		{
			uint equipCharID = itemEquipCharID;
			bool isMatchEquipState = (equipCharID == 0 || equipCharID == B1LobbyManager.Instance.SelectedCharacterID);
			bool isHaveCurrentSelectedCharacter = B1LobbyHelper.HaveCharacter(B1LobbyManager.Instance.SelectedCharacterID);
			B1CharacterData charData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(B1LobbyManager.Instance.SelectedCharacterID);
			isCurrentSelectChar = charData != null ? charData.IsEquipedItem(this._item) : false;
		}

		// Exactly one of equip or unequip is visible for equippable items; non-equippable items
		// show neither.
		this.equipBtn.IsVisible = isEquip && !isCurrentSelectChar;
		this.unequipBtn.IsVisible = isEquip && isCurrentSelectChar;
	}

	/// <summary>
	/// The sound always plays; the action is forwarded only when the character-info popup is the
	/// current one, otherwise the click does nothing more.
	/// </summary>
	public void OnClickItemEquip()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		if (B1LobbyManager.Instance != null && B1LobbyManager.Instance.IsCurrentPopupName("Popup_CharInfo"))
		{
			(B1LobbyManager.Instance._CurrentPopup as B1PopupCharInfo).OnClickItemEquip();
		}
	}

	/// <summary>
	/// Same guard as equip: only forwarded while the character-info popup is current.
	/// </summary>
	public void OnClickItemUnequip()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		if (B1LobbyManager.Instance != null && B1LobbyManager.Instance.IsCurrentPopupName("Popup_CharInfo"))
		{
			(B1LobbyManager.Instance._CurrentPopup as B1PopupCharInfo).OnClickItemUnequip();
		}
	}

	/// <summary>
	/// 아이템 도움말 설명창 추가.
	/// </summary>
	public void OnClickHelp()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		var helpPopup = B1LobbyManager.Instance.GetPopup ("Popup_Help") as B1PopupHelp;

		helpPopup.systemMessageID = 9856;
		B1LobbyManager.Instance.OpenPopup ("Popup_Help", false);
	}

	/// <summary>
	/// Unlike equip and sell, this looks up the character-info popup by name without checking that
	/// it is the current popup.
	/// </summary>
	public void OnClickItemLevelUp()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		var popup = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popup.OnClickOpenItemLevelUpPopup();
	}

	/// <summary>
	/// Forwards to the character-info popup by name, with no check of the current popup.
	/// </summary>
	public void OnClickItemEvolve()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		(B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo).OnClickOpenItemEvolvePopup();
	}

	/// <summary>
	/// Forwards to the character-info popup by name, with no check of the current popup.
	/// </summary>
	public void OnClickItemEnchant()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		(B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo).OnClickOpenItemEnchantPopup();
	}

	/// <summary>
	/// Closing the item view is delegated to the character-info popup, and only while it is
	/// current.
	/// </summary>
	public void OnClickClose()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		if (B1LobbyManager.Instance != null && B1LobbyManager.Instance.IsCurrentPopupName("Popup_CharInfo"))
		{
			(B1LobbyManager.Instance._CurrentPopup as B1PopupCharInfo).OnClick_ClosePopupItem();
		}
	}

	/// <summary>
	/// Selling is delegated to the character-info popup while it is current; this class does not
	/// touch the item itself.
	/// </summary>
	public void OnClickItemSell()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		if (B1LobbyManager.Instance != null && B1LobbyManager.Instance.IsCurrentPopupName("Popup_CharInfo"))
		{
			(B1LobbyManager.Instance._CurrentPopup as B1PopupCharInfo).OnClickItemSell();
		}
	}
}
