/*
 * Lobby popup that shows one item's name, grade colour, icon, count and description, and lists the
 * adventure-mode stages where the item can be earned. SetItemTableId records the item and marks
 * the view dirty. UpdateUI then reads inventory and table data, fills a list of stage infos, and
 * hands the positions of the valid entries to a virtualized list panel. Clicking a stage slot
 * either shows a lock notice or opens the game-ready popup for that stage, and GetStageInfo
 * returns slot data by position.
 */
using System.Collections.Generic;
using UnityEngine;

public class B1PopupItemEarningList : B1PopupBase
{
    /// <summary>
    /// One candidate stage; entries with isValid false stay in the list but are never handed to the
    /// list panel.
    /// </summary>
    public class ItemEarningStageInfo
    {
        public bool isValid;
        public int areaIndex;
        public int difficultyIndex;
        public int stageIndex;
    }

    private B1UIPopupItemEarningListIdentity _identity;
    /// <summary>
    /// uint.MaxValue marks that no item has been set yet, and UpdateUI draws nothing while it
    /// holds.
    /// </summary>
    private uint _currentItemTableId = uint.MaxValue;
    /// <summary>
    /// Dirty flag that only SetItemTableId sets, so Enter redraws only after a new item has been
    /// set.
    /// </summary>
    private bool _needUpdateUI = false;
    private bool _fromEvolveWindow;

    private List<ItemEarningStageInfo> _itemEarningStageInfoList = new List<ItemEarningStageInfo>();
    private List<GameObject> _resourceItemGetStageSlotRows = new List<GameObject>();

    public B1PopupItemEarningList(string name) : base(name)
    {
    }

    public override void Enter()
    {
        UpdateUI();
    }

    public override void Leave()
    {
    }

    public override void Pause(bool invisible = false)
    {
    }

    public override void Resume()
    {
    }

    public override void UpdateUI()
    {
        // The flag is cleared before the checks below, so if the panel or item id is missing the
        // redraw is dropped until SetItemTableId runs again.
        if (!_needUpdateUI)
            return;
        _needUpdateUI = false;

        if (_identity == null)
            _identity = B1ObjectHelper.GetSafeComponent<B1UIPopupItemEarningListIdentity>(B1LobbyManager.Instance.GetPanel(PopupName));
        if (_identity == null)
            return;
        if (_currentItemTableId == uint.MaxValue)
            return;

        // Defaults used when the item is not in the inventory: no enchant, grade and rarity 1, and
        // a count of 0.
        var currentEnchantLevel = 0;
        int myItemGrade = 1;
        int myItemRarity = 1;
        int stackCount = 0;

        B1ItemData item = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(_currentItemTableId);
        if (item != null)
        {
            currentEnchantLevel = item.GetEnchantLevel();
            myItemGrade = B1DataNodeHelper.GetItemGrade(_currentItemTableId);
            myItemRarity = item.GetRarity();
            stackCount = item.GetStackCount();
        }
        B1DataNode item_meta = B1DataNodeHelper.GetItemNode(_currentItemTableId);
        bool isEquipment = B1DataNodeHelper.GetBoolAttribute(item_meta, "EquipEnable");
        bool isEnhanceItem = B1DataNodeHelper.GetBoolAttribute(item_meta, "EnchantEnable");

        string itemName;
        // An enchantable item with a level above zero gets a level prefix; for example, level 3
        // yields "+3 " followed by the item name.
        if (isEnhanceItem && currentEnchantLevel > 0)
        {
            itemName = B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(item_meta, "NamelinkID"));
            itemName = B1StringHelper.StrBuilder.Append("+").Append(currentEnchantLevel).Append(" ").Append(itemName).ToString();
        }
        else
        {
            itemName = B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(item_meta, "NamelinkID"));
        }
        B1GlobalHelper.SetText(_identity.ItemName, itemName);

        // Equipment is coloured by the owned item's rarity and other items by their table grade;
        // values outside 1 to 5 fall back to ItemColor1.
        int itemGrade = isEquipment ? myItemRarity : myItemGrade;
        Color32 itemNameColor;
        switch (itemGrade)
        {
            case 1:
                itemNameColor = B1GlobalStaticValue.ItemColor1;
                break;
            case 2:
                itemNameColor = B1GlobalStaticValue.ItemColor2;
                break;
            case 3:
                itemNameColor = B1GlobalStaticValue.ItemColor3;
                break;
            case 4:
                itemNameColor = B1GlobalStaticValue.ItemColor4;
                break;
            case 5:
                itemNameColor = B1GlobalStaticValue.ItemColor5;
                break;
            default:
                itemNameColor = B1GlobalStaticValue.ItemColor1;
                break;
        }
        _identity.ItemName.Color = itemNameColor;

        if (isEquipment)
        {
            B1GlobalHelper.SetImage(_identity.ItemRarirityBG, B1LobbyManager.Instance.ItemRarityBGName(myItemRarity));
        }
        else
        {
            B1GlobalHelper.SetImage(_identity.ItemRarirityBG, B1LobbyManager.Instance.ItemRarityBGName(myItemGrade));
        }

        B1GlobalHelper.SetImage(_identity.ItemIcon, B1DataNodeHelper.GetItemIconName(_currentItemTableId));

        // The stack count is shown only for non-equipment items, formatted with message 112.
        if (isEquipment)
        {
            _identity.ItemCount.IsVisible = false;
        }
        else
        {
            _identity.ItemCount.IsVisible = true;
            B1GlobalHelper.SetText(_identity.ItemCount,
                B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(112), stackCount.ToString()));
        }

        string itemDesc = B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetItemDescLinkID(_currentItemTableId));
        B1GlobalHelper.SetText(_identity.ItemDesc, itemDesc);

        // When opened from the evolve window, the list is filled with stages for all items of the
        // same type; otherwise it holds only stages for this item. Both helpers fill the same
        // list.
        if (_fromEvolveWindow)
        {
            B1DataNodeHelper.GetAdventureModeResourceItemEqaulTypeAllEarningStageInfoList(_currentItemTableId, _itemEarningStageInfoList);
        }
        else
        {
            B1DataNodeHelper.GetAdventureModeResourceItemGetStageInfoList(_currentItemTableId, _itemEarningStageInfoList);
        }

        // listData holds positions in _itemEarningStageInfoList rather than the entries
        // themselves, so each value is a valid slotIndex for GetStageInfo.
        List<int> listData = new List<int>();

        for (int i = 0; i < _itemEarningStageInfoList.Count; i++)
        {
            if (_itemEarningStageInfoList[i].isValid)
                listData.Add(i);
        }
        _identity.ItemListPanel.ScrollToTop();
        _identity.ItemListPanel.Virtualize(listData);

        // When no stage is valid, the info label is shown instead, with message 7826.
        _identity.EarningDescInfo.IsVisible = (listData.Count == 0);
        if (listData.Count == 0)
            _identity.EarningDescInfo.Text = B1DataNodeHelper.GetSystemMessage(7826);
    }

    public override void Update()
    {
    }

    /// <summary>
    /// fromEvolveWindow is set on every call, so a call without it switches back to the per-item
    /// stage lookup.
    /// </summary>
    public void SetItemTableId(uint itemTableId, bool fromEvolveWindow = false)
    {
        _currentItemTableId = itemTableId;
        _needUpdateUI = true;
        _fromEvolveWindow = fromEvolveWindow;
        UpdateUI();
    }

    /// <summary>
    /// slotIndex is a position in the full stage info list, including invalid entries.
    /// </summary>
    public void GetStageInfo(int slotIndex, out int areaIndex, out int stageDifficultyIndex, out int stageIndex)
    {
        areaIndex = _itemEarningStageInfoList[slotIndex].areaIndex;
        stageDifficultyIndex = _itemEarningStageInfoList[slotIndex].difficultyIndex;
        stageIndex = _itemEarningStageInfoList[slotIndex].stageIndex;
    }

    public void OnClickClose()
    {
        B1LobbyManager.Instance.ClosePopup("Popup_ItemEarningList", false);
    }

    public void OnClickStageSlot(dfControl control)
    {
        B1UIResourceItemGetStageIdentity identity = B1ObjectHelper.GetSafeComponent<B1UIResourceItemGetStageIdentity>(control);
        // A locked slot only shows a notice built from messages 7818, 7819 and 103 and does not
        // open the stage.
        if (identity.LockMark.IsVisible)
        {
            B1LobbyManager.Instance.OpenPopupNoticeOkOnly(
                B1DataNodeHelper.GetSystemMessage(7818),
                B1DataNodeHelper.GetSystemMessage(7819),
                B1DataNodeHelper.GetSystemMessage(103),
                null);
            return;
        }

        // The popup is fetched before it opens and given its stage after OpenPopup;
        // SetCurrentStage takes area, stage, difficulty, which is a different order from
        // GetStageInfo's area, difficulty, stage.
        B1PopupAdventureModeGameReady popup = B1LobbyManager.Instance.GetPopup("Popup_AdventureModeGameReady") as B1PopupAdventureModeGameReady;
        B1LobbyManager.Instance.OpenPopup("Popup_AdventureModeGameReady", true);
        popup.SetCurrentStage((uint)identity.adventureStageAreaIndex, (uint)identity.adventureStageIndex, (uint)identity.adventureStageDifficultyIndex);
    }
}
