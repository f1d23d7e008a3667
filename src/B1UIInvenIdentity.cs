using UnityEngine;

/// <summary>
/// One item slot: an owned item, or an item shown from its table id only (drops, rewards and
/// needed materials).
/// </summary>
public class B1UIInvenIdentity : MonoBehaviour
{
	public dfControl ParentControl;
	public dfSprite RarityBG;
	public dfSprite Icon;
	public dfSprite GradeIcon;
	public dfSprite SetOptionTypeIcon;
	public dfLabel LevelLabel;
	public dfLabel EnchantLevelLabel;
	public dfLabel CountLabel;
	public dfControl EquipMark;
	public dfControl SelectMark;
	public dfControl UsableMarkX;
	public dfControl Blind;
	public B1SimpleTweenComponent BackLightTween;

	private B1ItemData _item = null;
	/// <summary>
	/// uint.MaxValue means the slot shows nothing.
	/// </summary>
	private uint _tableId = uint.MaxValue;

	public B1ItemData GetItem()
	{
		return _item;
	}

	public uint GetTableId()
	{
		return _tableId;
	}

	/// <summary>
	/// Shows item, or, when item is null, the table entry tableId. An equipment slot hides the
	/// equipped mark, showCount shows the stack count of a stackable item.
	/// </summary>
	public void UpdateUI(B1ItemData item, uint tableId = uint.MaxValue, bool equipSlot = false, bool showLevel = false, bool usableMarkX = false, bool showCount = false)
	{
		HideAll();

		_item = item;
		_tableId = (item != null) ? item.GetTableId() : tableId;
		if (_tableId == uint.MaxValue)
			return;

		ParentControl.IsVisible = true;

		int rarity;
		int grade;
		if (item != null)
		{
			rarity = item.GetRarity();
			grade = item.GetGrade();
		}
		else
		{
			B1DataNode itemNode = B1DataNodeHelper.GetItemNode(_tableId);
			rarity = B1DataNodeHelper.GetItemTableRarity(itemNode);
			grade = B1DataNodeHelper.GetItemTableGrade(itemNode);
		}

		B1GlobalHelper.SetImage(RarityBG, B1LobbyManager.Instance.ItemRarityBGName(rarity));
		RarityBG.IsVisible = true;
		B1GlobalHelper.SetImage(Icon, B1DataNodeHelper.GetItemIconName(_tableId));
		Icon.IsVisible = true;
		if (grade > 0)
		{
			GradeIcon.SpriteName = B1GlobalStaticValue.GetIconItemGradeSpriteName(grade);
			GradeIcon.IsVisible = true;
		}

		if (item == null)
			return;

		if (item.GetEnchantLevel() > 0)
			SetEnchantLevel(item.GetEnchantLevel());

		if (showLevel || !item.GetStackEnable())
			SetItemLevel(item.GetLevel(), item.GetGradePlusLevel());

		if (item.GetStackEnable() && (showCount || item.GetStackCount() > 1))
			SetCount(item.GetStackCount());

		EquipMark.IsVisible = !equipSlot && item.GetEquipped();
		UsableMarkX.IsVisible = usableMarkX;

		SetSetOptionType(item.GetSetOptionTableId());
	}

	/// <summary>
	/// Shows the icon of the item's set option; 0 means no set.
	/// </summary>
	public void SetSetOptionType(uint setOptionTableId)
	{
		SetOptionTypeIcon.IsVisible = false;
		if (setOptionTableId == 0)
			return;

		string iconName = B1DataNodeHelper.GetSetOptionTableOptionTypeIconName(B1DataNodeHelper.GetSetOptionTableOptionNode(setOptionTableId));
		if (!string.IsNullOrEmpty(iconName))
		{
			SetOptionTypeIcon.SpriteName = iconName;
			SetOptionTypeIcon.IsVisible = true;
		}
	}

	/// <summary>
	/// Shows a needed material as "owned/needed", red while the owned count is short.
	/// </summary>
	public void UpdateUINeedCount(uint tableId, int myCount, int needCount)
	{
		UpdateUI(null, tableId);
		CountLabel.IsVisible = true;
		string countString = B1StringHelper.StrBuilder.Append(myCount).Append("/").Append(needCount).ToString();
		B1GlobalHelper.SetText(CountLabel, countString, myCount < needCount ? (Color32)Color.red : (Color32)Color.white);
	}

	public void SetItemLevel(int level, int gradePlusLevel)
	{
		LevelLabel.IsVisible = true;
		if (gradePlusLevel > 0)
			LevelLabel.Text = B1StringHelper.StrBuilder.Append(B1StringHelper.LevelString(level)).Append(" (+").Append(gradePlusLevel).Append(")").ToString();
		else
			LevelLabel.Text = B1StringHelper.LevelString(level);
	}

	public void SetEnchantLevel(int enchantLevel)
	{
		EnchantLevelLabel.IsVisible = enchantLevel > 0;
		if (enchantLevel > 0)
			EnchantLevelLabel.Text = B1StringHelper.EnchantString(enchantLevel);
	}

	public void SetCount(int count)
	{
		CountLabel.IsVisible = true;
		CountLabel.Text = B1StringHelper.StrBuilder.Append("x").Append(count).ToString();
	}

	public void SetSelected(bool selected)
	{
		SelectMark.IsVisible = selected;
	}

	/// <summary>
	/// Greys the set option icon when the set is not complete on the hero.
	/// </summary>
	public void SetSetOptionTypeColorEnable(bool enable)
	{
		SetOptionTypeIcon.Color = enable ? (Color32)Color.white : (Color32)Color.gray;
	}

	public void HideAll()
	{
		RarityBG.IsVisible = false;
		Icon.IsVisible = false;
		GradeIcon.IsVisible = false;
		SetOptionTypeIcon.IsVisible = false;
		LevelLabel.IsVisible = false;
		EnchantLevelLabel.IsVisible = false;
		CountLabel.IsVisible = false;
		EquipMark.IsVisible = false;
		SelectMark.IsVisible = false;
		UsableMarkX.IsVisible = false;
		Blind.IsVisible = false;
	}
}
