using UnityEngine;

/// <summary>
/// A material slot of the enchant and evolve popups: the material from its table id, with the
/// owned count against the needed count.
/// </summary>
public class B1UIEnchantResourceItemSlotIdentity : MonoBehaviour
{
	public dfControl Panel;
	public dfSprite RarityBG;
	public dfSprite Icon;
	public dfSprite GradeIcon;
	public dfLabel CountLabel;

	/// <summary>
	/// uint.MaxValue means the slot shows nothing.
	/// </summary>
	private uint _tableId = uint.MaxValue;

	public uint GetTableId()
	{
		return _tableId;
	}

	public void UpdateUI(uint tableId, int grade, int rarity, int ownedCount, int needCount)
	{
		_tableId = tableId;
		Panel.IsVisible = true;

		B1GlobalHelper.SetImage(RarityBG, B1LobbyManager.Instance.ItemRarityBGName(rarity));
		B1GlobalHelper.SetImage(Icon, B1DataNodeHelper.GetItemIconName(tableId));
		GradeIcon.IsVisible = grade > 0;
		if (grade > 0)
			GradeIcon.SpriteName = B1GlobalStaticValue.GetIconItemGradeSpriteName(grade);

		// Red while fewer are owned than needed.
		string countString = B1StringHelper.StrBuilder.Append(ownedCount).Append("/").Append(needCount).ToString();
		B1GlobalHelper.SetText(CountLabel, countString, ownedCount < needCount ? (Color32)Color.red : (Color32)Color.white);
	}

	public void HideAll()
	{
		_tableId = uint.MaxValue;
		Panel.IsVisible = false;
	}
}
