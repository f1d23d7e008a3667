using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One skill row of the character info skill list. The list item pairs the character table id
/// with the skill table id.
/// </summary>
public class B1UIPopupCharInfoSkillSlotIdentity : MonoBehaviour, IDFVirtualScrollingTile
{
	public dfSprite Icon;
	public dfLabel NameLabel;
	public dfLabel LevelLabel;

	dfControl panel;

	/// <summary>
	/// uint.MaxValue marks a row that has not been virtualized yet.
	/// </summary>
	uint _charTableId = uint.MaxValue;
	uint _skillTableId = 0;

	void Awake()
	{
		panel = B1ObjectHelper.GetSafeComponent<dfControl>(this);
	}

	dfControl IDFVirtualScrollingTile.GetDfPanel()
	{
		return panel;
	}

	public int VirtualScrollItemIndex { get; set; }

	public void OnScrollPanelItemVirtualize(object backingListItem)
	{
		// The backing list must hold KeyValuePair<uint, uint> items, or this unboxing cast throws.
		KeyValuePair<uint, uint> dataObject = (KeyValuePair<uint, uint>)backingListItem;
		_charTableId = dataObject.Key;
		_skillTableId = dataObject.Value;

		B1GlobalHelper.SetImage(Icon, B1DataNodeHelper.GetCharacterSkillIconName(_skillTableId));
		NameLabel.Text = B1DataNodeHelper.GetCharacterSkillName(_skillTableId);
		RefreshUI();
	}

	public uint GetSkillTableID()
	{
		return _skillTableId;
	}

	public void RefreshUI()
	{
		// Returns without touching the label when no character matches _charTableId, for example
		// before the first virtualize.
		B1CharacterData charData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(_charTableId);
		if (charData == null)
			return;

		int level = charData.GetSkillLevel(_skillTableId);
		int maxLevel = B1DataNodeHelper.GetCharacterSkillMaxLevel(_skillTableId);
		// For skill level 3 with a max level of 10, the label reads "Lv.3/10".
		LevelLabel.Text = B1StringHelper.StrBuilder.Append("Lv.").Append(level).Append("/").Append(maxLevel).ToString();
	}

	public void OnClickSkillLevelUp()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		// Passes both ids, so the popup acts on this row's character and skill.
		popupCharInfo.OnClickSkillLevelUp(_charTableId, _skillTableId);
	}
}
