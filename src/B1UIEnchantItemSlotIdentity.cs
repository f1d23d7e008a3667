/*
 * Shows one item in an enchant slot and keeps it, so callers can read the item and its table id
 * back through the getters. UpdateUI ignores null, so the previous item stays shown and stored.
 */
using UnityEngine;


public class B1UIEnchantItemSlotIdentity : MonoBehaviour
{
    public dfSprite RarityBG;
    public dfSprite Icon;
    public dfLabel EnchantLevel;
    public dfSprite Grade1;
    public dfSprite Grade2;
    public dfSprite Grade3;
    public dfSprite Grade4;
    public dfSprite Grade5;

    private B1ItemData _item;
    /// <summary>
    /// uint.MaxValue means no item has been set yet, and GetTableID returns it until the first
    /// non-null UpdateUI.
    /// </summary>
    private uint _tableID = uint.MaxValue;

    public B1UIEnchantItemSlotIdentity() { }

    public uint GetTableID()
    {
        return _tableID;
    }

    public B1ItemData GetItem()
    {
        return _item;
    }

    public void UpdateUI(B1ItemData item)
    {
        if (item == null)
            return;

        _item = item;
        _tableID = _item.GetTableId();

        B1GlobalHelper.SetImage(RarityBG, B1LobbyManager.Instance.ItemRarityBGName(_item.GetRarity()));

        var iconName = B1DataNodeHelper.GetItemIconName(_tableID);
        B1GlobalHelper.SetImage(Icon, iconName);

        int enchantLevel = _item.GetEnchantLevel();
        // At level 0 the label is hidden and its text is left as it was, so an earlier level's
        // text stays behind the hidden label.
        EnchantLevel.IsVisible = enchantLevel > 0;
        if (enchantLevel > 0)
            B1GlobalHelper.SetText(EnchantLevel, B1StringHelper.EnchantString(enchantLevel));

        int grade = _item.GetGrade();
        // Grade n shows the first n stars, grade 0 hides all five, and any grade above 5 shows all
        // five.
        Grade1.IsVisible = (grade >= 1);
        Grade2.IsVisible = (grade >= 2);
        Grade3.IsVisible = (grade >= 3);
        Grade4.IsVisible = (grade >= 4);
        Grade5.IsVisible = (grade >= 5);
    }
}
