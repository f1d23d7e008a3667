/*
 * Drives three popups on the character info screen: an item evolve preview, item compose and item
 * extract. The evolve refresh reads _evolveItem and the evolve table node behind its evolve link.
 * It fills the current and next stat panels and the resource slots, and it marks resources not
 * found in _evolveResourceItemList. The compose and extract popups are built from Resources
 * prefabs on their first open, and the rest of that first open runs one frame later. Each open
 * hides the lobby character and switches the inventory state, and each close undoes this and
 * returns the inventory to IS_Normal. A compose request blocks popup events until the server
 * callback. On success, when an effect object exists, a coroutine waits out the effect, unblocks
 * events, refreshes the UI and plays a second effect.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class B1PopupCharInfo : B1PopupBase
{
    /// <summary>
    /// Rebuilds the evolve preview only when the dirty flag is set. The flag is cleared before the
    /// null check, so a refresh request made while _evolveItem is null is used up without drawing
    /// anything.
    /// </summary>
    public void UpdateUIItemEvolvePopup()
    {
        if (GetNeedUpdateUIItemEvolvePopup() == false)
            return;
        SetNeedUpdateUIItemEvolvePopup(false);

        if (_evolveItem == null)
            return;

        uint evolveItemTableId = _evolveItem.GetTableId();
        int currentGrade = _evolveItem.GetGrade();
        int currentEnchantLevel = _evolveItem.GetEnchantLevel();


        B1DataNode currentItemNode = B1DataNodeHelper.GetItemNode(evolveItemTableId);
        B1Enums.ItemTypeID evolveItemType = (B1Enums.ItemTypeID)_evolveItem.GetItemType();

        string currentItemName = _evolveItem.GetItemFullName(true, false);
        _popupCharInfoIendity.PopupItemEvolveIdentity.CurrentItemName.Text = currentItemName;
        _popupCharInfoIendity.PopupItemEvolveIdentity.CurrentItemName.Color = B1GlobalHelper.GetItemNameColor(_evolveItem.GetGrade());

        // Shows the level as current/max. For example, level 12 with a max of 20 displays "12/20".
        string currentItemLevel = (B1StringHelper.StrBuilder.Append(_evolveItem.GetLevel()).Append("/").Append(_evolveItem.GetMaxLevel())).ToString();
        _popupCharInfoIendity.PopupItemEvolveIdentity.CurrentItemLevelValue.Text = currentItemLevel;

        uint powerDescId = _evolveItem.GetPowerDescLinkId();
        string currentItemPowerTitle = B1DataNodeHelper.GetSystemMessage(powerDescId);
        _popupCharInfoIendity.PopupItemEvolveIdentity.CurrentItemPowerTitle.Text = currentItemPowerTitle;

        string currentItemPowerValue = _evolveItem.GetEquipmentItemTotalPowerByCurrentLevel().ToString();
        _popupCharInfoIendity.PopupItemEvolveIdentity.CurrentItemPowerValue.Text = currentItemPowerValue;

        string currentItemOptionCountTitle = _evolveItem.GetOptionCount().ToString();
        _popupCharInfoIendity.PopupItemEvolveIdentity.CurrentItemOptionCountValue.Text = currentItemOptionCountTitle;

        // The slot is driven by the owned item data with uint.MaxValue as the table id. The
        // table-only next-grade preview further down passes null data and a real table id instead.
        _popupCharInfoIendity.PopupItemEvolveIdentity.CurrentItemSlotIdentity.UpdateUI(_evolveItem, uint.MaxValue, false, false, false, false);

        // At the last evolve state the next panel shows only system message 1226 in white. Every
        // other next-state widget is hidden.
        if (_evolveItem.IsMaxEvolveState())
        {
            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemName.IsVisible = true;
            string nextItemName = B1DataNodeHelper.GetSystemMessage(1226);
            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemName.Text = nextItemName;
            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemName.Color = Color.white;

            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemSlotControl.IsVisible = false;

            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemLevelTitle.IsVisible = false;
            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemLevelValue.IsVisible = false;

            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemPowerTitle.IsVisible = false;
            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemPowerValue.IsVisible = false;

            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemOptionCountTitle.IsVisible = false;
            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemOptionCountValue.IsVisible = false;
        }
        else
        {
            // Every next-state widget is made visible again here, because an earlier refresh of an
            // item at max evolve state may have hidden them.
            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemName.IsVisible = true;
            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemSlotControl.IsVisible = true;

            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemLevelTitle.IsVisible = true;
            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemLevelValue.IsVisible = true;

            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemPowerTitle.IsVisible = true;
            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemPowerValue.IsVisible = true;

            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemOptionCountTitle.IsVisible = true;
            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemOptionCountValue.IsVisible = true;


            // The next level keeps the current level but uses the next evolve's cap. For example,
            // level 30 with a next max of 40 shows "30/40".
            int maxLevel = _evolveItem.GetNextEvolveMaxLevel();
            string nextItemLevel = (B1StringHelper.StrBuilder.Append(_evolveItem.GetLevel()).Append("/").Append(maxLevel)).ToString();
            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemLevelValue.Text = nextItemLevel;

            // The power title is the same system message as on the current side.
            _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemPowerTitle.Text = currentItemPowerTitle;

            int optionCount = _evolveItem.GetOptionCount();
            string nextItemPowerValue;

            // The next-item slot is cloned from the current slot's GameObject on the first refresh
            // only, placed over NextItemSlotControl and cached on the identity. Later refreshes
            // reuse it.
            if (_popupCharInfoIendity.PopupItemEvolveIdentity.NextItemSlotIdentity == null)
            {
                dfControl nextSlotControl = _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemSlotControl.AddPrefab(_popupCharInfoIendity.PopupItemEvolveIdentity.CurrentItemSlotIdentity.gameObject);
                B1UIInvenIdentity nextItemSlotIdentity = nextSlotControl.GetComponent<B1UIInvenIdentity>();
                nextItemSlotIdentity.transform.position = _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemSlotControl.transform.position;
                _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemSlotIdentity = nextItemSlotIdentity;
            }

            // There are two kinds of next step. A grade-plus step keeps the same item and grade
            // colour, and only its power and slot level change. Otherwise the item becomes a
            // different table entry from GetEvolveResultItemTableId, and its name is coloured for
            // grade + 1.
            if (_evolveItem.HasNextGradePlusLevel())
            {
                string nextItemName = _evolveItem.GetNextEvolveItemFullName(true, false);
                _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemName.Text = nextItemName;
                _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemName.Color = B1GlobalHelper.GetItemNameColor(_evolveItem.GetGrade());

                // The power uses the item's own next-grade-plus calculation, and the option count
                // stays the item's current count.
                nextItemPowerValue = _evolveItem.GetEquipmentItemTotalPowerByNextGradePlusLevel().ToString();
                _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemPowerValue.Text = nextItemPowerValue;

                _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemOptionCountValue.Text = optionCount.ToString();

                _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemSlotIdentity.UpdateUI(_evolveItem, uint.MaxValue, false, false, false, false);
                // The preview slot shows the same level with the grade-plus level one above the
                // current one. For example, a grade-plus level of 2 is shown as 3.
                _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemSlotIdentity.SetItemLevel(_evolveItem.GetLevel(), _evolveItem.GetGradePlusLevel() + 1);
            }
            else
            {
                string nextItemName = _evolveItem.GetNextEvolveItemFullName(true, false);
                _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemName.Text = nextItemName;
                _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemName.Color = B1GlobalHelper.GetItemNameColor(_evolveItem.GetGrade() + 1);

                // These receive the out values of GetEquipmentItemTotalPower for the result table
                // item. The item's current quality percent, level, enchant and grade-plus level
                // are carried over to it.
                int typeStatValue_Min = 0;
                int typeStatValue_Max = 0;
                int statValue_Min = 0;
                int typeStatValue_Normal = 0;
                int statValue_Normal = 0;

                uint nextItemTableId = _evolveItem.GetEvolveResultItemTableId();

                bool result = B1ItemData.GetEquipmentItemPower(nextItemTableId, _evolveItem.GetQualityPercent(), _evolveItem.GetLevel(),
                    _evolveItem.GetEnchantLevel(), _evolveItem.GetGradePlusLevel(), out typeStatValue_Normal, out typeStatValue_Min, out typeStatValue_Max,
                    out statValue_Normal, out statValue_Min);

                // Power is shown as a range: type stat min plus normal stat, then type stat max
                // plus normal stat. For example, typeMin 100, typeMax 120 and statNormal 30
                // display "130~150".
                nextItemPowerValue = (B1StringHelper.StrBuilder.Append(typeStatValue_Min + statValue_Normal).Append("~").Append(typeStatValue_Max + statValue_Normal)).ToString();
                _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemPowerValue.Text = nextItemPowerValue;
                // The option count comes from the result item's table row, not from the owned
                // item.
                optionCount = B1DataNodeHelper.GetItemOptionCount(nextItemTableId);
                _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemOptionCountValue.Text = optionCount.ToString();

                // A slot built from a table id alone has no item data. The enchant level, level
                // and set option are copied from the current item, and the grade-plus level is
                // reset to 0.
                _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemSlotIdentity.UpdateUI(null, nextItemTableId, false, false, false, false);
                _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemSlotIdentity.SetEnchantLevel(_evolveItem.GetEnchantLevel());
                _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemSlotIdentity.SetItemLevel(_evolveItem.GetLevel(), 0);
                _popupCharInfoIendity.PopupItemEvolveIdentity.NextItemSlotIdentity.SetSetOptionType(_evolveItem.GetSetOptionTableId());
            }
        }

        // The shared static temp list is cleared and refilled with the selected resource entries.
        // Matches can then be removed from it without changing _evolveResourceItemList. Anything
        // else held in that list is overwritten.
        List<B1ItemData> tempItemList = B1GlobalStaticValue.TempItemList;
        tempItemList.Clear();


        for (int i = 0; i < _evolveResourceItemList.Count; ++i)
        {
            tempItemList.Add(_evolveResourceItemList[i]);
        }

        uint itemEvolveTableId = _evolveItem.GetEvolveLinkID();
        B1DataNode itemEvolveNode = B1DataNodeHelper.GetItemEvolveTableEvolveNode(itemEvolveTableId);

        // Slot i shows resource i of the evolve node. A resource table id of 0 means the recipe
        // has nothing at that index, and any existing slot child is hidden.
        for (int i = 0; i < _popupCharInfoIendity.PopupItemEvolveIdentity.EvolveResourceItemSlotList.Length; ++i)
        {
            uint resourceItemTableId = B1DataNodeHelper.GetItemEvolveTableResourceItemTableId(itemEvolveNode, i);
            if (resourceItemTableId != 0)
            {
                if (_popupCharInfoIendity.PopupItemEvolveIdentity.EvolveResourceItemSlotList[i].Controls.Count <= 0)
                {
                    dfControl resourceItemControl = _popupCharInfoIendity.PopupItemEvolveIdentity.EvolveResourceItemSlotList[i].AddPrefab(_popupCharInfoIendity.PopupItemEvolveIdentity.EvolveRseourceItemControl.gameObject);
                    B1UIInvenIdentity resourceItemIdentity = resourceItemControl.GetComponent<B1UIInvenIdentity>();
                    resourceItemIdentity.transform.position = _popupCharInfoIendity.PopupItemEvolveIdentity.EvolveResourceItemSlotList[i].transform.position;
                }

                B1UIInvenIdentity resourceItemIdentity_ = _popupCharInfoIendity.PopupItemEvolveIdentity.EvolveResourceItemSlotList[i].Controls[0].GetComponent<B1UIInvenIdentity>();

                int tempItemIndex = 0;
                bool find = false;
                // This is a linear search for the first temp entry with the required table id. The
                // match is removed at 188, so two requirements for the same table id each need
                // their own selected entry.
                for (tempItemIndex = 0; tempItemIndex < tempItemList.Count; ++tempItemIndex)
                {
                    if (tempItemList[tempItemIndex].GetTableId() == resourceItemTableId)
                    {
                        find = true;
                        break;
                    }
                }

                // The owned count comes from the stackable inventory, and it stays 0 when no stack
                // of that table id exists.
                B1ItemData resourceItemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(resourceItemTableId);

                int myStackCount = 0;
                if (resourceItemData != null)
                    myStackCount = resourceItemData.GetStackCount();

                int needStackCount = B1DataNodeHelper.GetItemEvolveTableResourceItemStackCount(itemEvolveNode, i);
                if (find)
                {
                    // A required count of zero or less is drawn as 1/1 rather than as the owned
                    // count.
                    if (needStackCount > 0)
                        resourceItemIdentity_.UpdateUINeedCount(resourceItemTableId, myStackCount, needStackCount);
                    else
                        resourceItemIdentity_.UpdateUINeedCount(resourceItemTableId, 1, 1);

                    tempItemList.RemoveAt(tempItemIndex);
                }
                else
                {
                    // When no selected entry matches, the slot shows 0 of the required count (at
                    // least 1) and turns on the Blind overlay.
                    if (needStackCount > 0)
                    {
                        resourceItemIdentity_.UpdateUINeedCount(resourceItemTableId, 0, needStackCount);
                        resourceItemIdentity_.Blind.IsVisible = true;
                    }
                    else
                    {
                        resourceItemIdentity_.UpdateUINeedCount(resourceItemTableId, 0, 1);
                        resourceItemIdentity_.Blind.IsVisible = true;
                    }
                }
            }
            else
            {
                B1UIInvenIdentity resourceItemIdentity = null;
                if (_popupCharInfoIendity.PopupItemEvolveIdentity.EvolveResourceItemSlotList[i].Controls.Count > 0)
                    resourceItemIdentity = _popupCharInfoIendity.PopupItemEvolveIdentity.EvolveResourceItemSlotList[i].Controls[0].GetComponent<B1UIInvenIdentity>();

                if (resourceItemIdentity != null)
                    resourceItemIdentity.HideAll();
            }
        }

        // The evolve cost comes from the same evolve node and is shown on GoldLabel.
        int needMeseo = B1DataNodeHelper.GetItemEvolveTablePrice(itemEvolveNode);
        _popupCharInfoIendity.PopupItemEvolveIdentity.GoldLabel.Text = needMeseo.ToString();
    }

    /// <summary>
    /// Does nothing when there is no lobby manager. On the first call the prefab is loaded, hidden,
    /// passed through ResolutionPerform and added to Panel at 640x1060, and its identity is cached.
    /// The rest of the open is then deferred by one frame through a coroutine on the lobby manager.
    /// Later calls run the rest right away.
    /// </summary>
    public void OpenItemComposePopup()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (_popupCharInfoIendity.PopupItemComposeIdentity == null)
            {
                dfGUIManager popupGUIManager = B1LobbyManager.Instance.GetPopupGUIManager().GetComponent<dfGUIManager>();
                GameObject bagPopupPrefab = Resources.Load("Prefabs/Popup_ItemCompose") as GameObject;
                dfControl bagPopup = bagPopupPrefab.GetComponent<dfControl>();
                bagPopup.IsVisible = false;
                popupGUIManager.ResolutionPerform(bagPopup);
                bagPopup = _popupCharInfoIendity.Panel.AddPrefab(bagPopupPrefab, Vector3.zero, 640f, 1060f);
                _popupCharInfoIendity.PopupItemComposeIdentity = bagPopup.GetComponent<B1UIPopupItemComposeIdentity>();
                B1LobbyManager.Instance.StartCoroutine(OpenItemComposePopupInternalCoroutine());
            }
            else
            {
                OpenItemComposePopupInternal();
            }
        }
    }

    /// <summary>
    /// Yields a single frame before finishing the first open of the compose popup.
    /// </summary>
    System.Collections.IEnumerator OpenItemComposePopupInternalCoroutine()
    {
        yield return null;
        OpenItemComposePopupInternal();
    }

    /// <summary>
    /// Hides the lobby character and shows the popup, then drops any earlier compose result before
    /// drawing it. The bottom category and inventory state are set before UpdateUIBottom and
    /// UpdateUIInventory run, so those refreshes see the compose state.
    /// </summary>
    void OpenItemComposePopupInternal()
    {
        B1LobbyManager.Instance.SelectedCharacter.SetActive(false);
        _popupCharInfoIendity.PopupItemComposeIdentity.gameObject.SetActive(true);
        _popupCharInfoIendity.PopupItemComposeIdentity.PopupPanel.IsVisible = true;

        _composeResultItem = null;

        SetNeedUpdateUIItemComposePopup(true);
        UpdateUIItemComposePopup();

        SetBottomCategory(BottomCategory.BC_Inventory);

        SetInvenState(InvenState.IS_ItemCompose);

        UpdateUIBottom();
        UpdateUIInventory();
    }

    /// <summary>
    /// Redraws the compose popup whenever it is called, whatever the dirty flag says. The grade tab
    /// index is clamped to 0..3, so 5 becomes 3, and only the focus of the selected tab stays
    /// visible.
    /// </summary>
    public void UpdateUIItemComposePopup()
    {
        _curSelectedComposePopupSelectedGradeTabIndex = Mathf.Clamp(_curSelectedComposePopupSelectedGradeTabIndex, 0, 3);
        for (int i = 0; i < _popupCharInfoIendity.PopupItemComposeIdentity.GradeTabFocus.Length; ++i)
        {
            _popupCharInfoIendity.PopupItemComposeIdentity.GradeTabFocus[i].IsVisible = (i == _curSelectedComposePopupSelectedGradeTabIndex);
        }

        // The first N slots show the N selected resource items in selection order, and slots
        // beyond the list hide their child. A slot child is cloned from the result slot's
        // GameObject on first use and refreshed in place after that.
        for (int i = 0; i < _popupCharInfoIendity.PopupItemComposeIdentity.ItemSlotControlList.Length; ++i)
        {
            if (i < _selectedItemComposeResourceItemList.Count)
            {
                B1ItemData itemData = _selectedItemComposeResourceItemList[i];
                dfControl slotControl = _popupCharInfoIendity.PopupItemComposeIdentity.ItemSlotControlList[i];
                if (slotControl.Controls.Count <= 0)
                {
                    dfControl item = slotControl.AddPrefab(_popupCharInfoIendity.PopupItemComposeIdentity.ComposeResultItemSlotIdentity.gameObject);
                    B1UIInvenIdentity inven = item.GetComponent<B1UIInvenIdentity>();
                    inven.transform.position = slotControl.transform.position;
                    inven.UpdateUI(itemData, uint.MaxValue, false, false, false, false);
                }
                else
                {
                    B1UIInvenIdentity inven = slotControl.Controls[0].GetComponent<B1UIInvenIdentity>();
                    inven.UpdateUI(itemData, uint.MaxValue, false, false, false, false);
                }
            }
            else
            {
                dfControl slotControl = _popupCharInfoIendity.PopupItemComposeIdentity.ItemSlotControlList[i];
                if (slotControl.Controls.Count > 0)
                {
                    B1UIInvenIdentity inven = slotControl.Controls[0].GetComponent<B1UIInvenIdentity>();
                    inven.HideAll();
                }
            }
        }

        // With no result the name label is hidden, the empty-slot focus is shown and the result
        // slot is cleared. With a result, its full name is shown in its grade colour.
        if (_composeResultItem == null)
        {
            _popupCharInfoIendity.PopupItemComposeIdentity.ComposeResultItemNameLabel.IsVisible = false;
            _popupCharInfoIendity.PopupItemComposeIdentity.ComposeResultItemSlotFocus.IsVisible = true;
            _popupCharInfoIendity.PopupItemComposeIdentity.ComposeResultItemSlotIdentity.HideAll();
        }
        else
        {
            _popupCharInfoIendity.PopupItemComposeIdentity.ComposeResultItemNameLabel.IsVisible = true;
            _popupCharInfoIendity.PopupItemComposeIdentity.ComposeResultItemNameLabel.Text = _composeResultItem.GetItemFullName(true, false);
            _popupCharInfoIendity.PopupItemComposeIdentity.ComposeResultItemNameLabel.Color = B1GlobalHelper.GetItemNameColor(_composeResultItem.GetGrade());
            _popupCharInfoIendity.PopupItemComposeIdentity.ComposeResultItemSlotFocus.IsVisible = false;
            _popupCharInfoIendity.PopupItemComposeIdentity.ComposeResultItemSlotIdentity.UpdateUI(_composeResultItem, uint.MaxValue, false, false, false, false);
        }

        // The compose table node is looked up by the grade tab index. That node supplies the
        // descriptions, the price type, the price and the price icon.
        B1DataNode itemComposeNode = B1DataNodeHelper.GetItemComposeTableComposeNode(_curSelectedComposePopupSelectedGradeTabIndex);

        string desc = B1DataNodeHelper.GetItemComposeTableComposeResultItemDesc(itemComposeNode);
        _popupCharInfoIendity.PopupItemComposeIdentity.ComposeResultDescLabel.Text = desc;

        string composeDesc = B1DataNodeHelper.GetItemComposeTableComposeDesc(itemComposeNode);
        _popupCharInfoIendity.PopupItemComposeIdentity.ComposeDescLabel.Text = composeDesc;

        int priceType = B1DataNodeHelper.GetItemComposeTablePriceType(itemComposeNode);
        int price = B1DataNodeHelper.GetItemComposeTablePrice(itemComposeNode);
        string icoName = B1DataNodeHelper.GetItemComposeTablePriceIconName(itemComposeNode);
        if (priceType == 1)
        {
            _popupCharInfoIendity.PopupItemComposeIdentity.ComposePriceIcon.SpriteName = icoName;
        }
        else
        {
            _popupCharInfoIendity.PopupItemComposeIdentity.ComposePriceIcon.SpriteName = icoName;
        }
        // The price is shown as a plain integer string.
        _popupCharInfoIendity.PopupItemComposeIdentity.ComposePriceLabel.Text = price.ToString();
    }

    /// <summary>
    /// Clamps the tab to the range of GradeTabFocus. Switching tab throws away the current result
    /// and the selected resources, redraws the popup and forces an inventory refresh.
    /// </summary>
    public void OnClickItemComposePopupGradeTab(int tabIndex)
    {
        _curSelectedComposePopupSelectedGradeTabIndex = Mathf.Clamp(tabIndex, 0, _popupCharInfoIendity.PopupItemComposeIdentity.GradeTabFocus.Length - 1);
        _composeResultItem = null;
        _selectedItemComposeResourceItemList.Clear();
        UpdateUIItemComposePopup();
        SetNeedUpdateUIInventory(true);
        UpdateUIInventory();
    }

    public void RemoveAllComposeResourceItemObjId()
    {

    }

    public void OnClickCloseItemComposePopup()
    {
        CloseItemComposePopup();
    }

    /// <summary>
    /// Returns at once when the popup was never created, and does nothing when it is inactive.
    /// Otherwise every selected resource item is deselected before the list is cleared, the
    /// character is shown again and the inventory goes back to IS_Normal.
    /// </summary>
    public void CloseItemComposePopup()
    {
        if (_popupCharInfoIendity.PopupItemComposeIdentity == null)
            return;

        if (_popupCharInfoIendity.PopupItemComposeIdentity.gameObject.activeSelf)
        {
            _popupCharInfoIendity.PopupItemComposeIdentity.gameObject.SetActive(false);
            
            if (B1LobbyManager.Instance.SelectedCharacter != null)
                B1LobbyManager.Instance.SelectedCharacter.SetActive(true);

            for (int i = 0; i < _selectedItemComposeResourceItemList.Count; ++i)
            {
                _selectedItemComposeResourceItemList[i].SetSelected(false);
            }
            _selectedItemComposeResourceItemList.Clear();

            SetInvenState(InvenState.IS_Normal);

            UpdateUIInventory();
        }
    }

    /// <summary>
    /// Acts only while the gacha notice flag is set. It refreshes the lobby and marks the "Quest"
    /// lobby for a UI update.
    /// </summary>
    public void UpdateQuestProgress()
    {
        if (MonoSingleton<B1GameClient>.Instance.Gacha.GetNeedUpdateNotice())
        {
            B1LobbyManager.Instance.UpdateUILobby();

            B1LobbyQuest lobbyQuest = B1LobbyManager.Instance.GetLobby("Quest") as B1LobbyQuest;
            lobbyQuest.SetNeedUpdateUI(true);
            MonoSingleton<B1GameClient>.Instance.Gacha.SetNeedUpdateNotice(true);
        }
    }

    public void OnClickItemComposePopupCompose()
    {
        RequestItemCompose();
    }

    /// <summary>
    /// Popup events are blocked before the request goes out. The block is lifted on failure or, on
    /// success, by ItemComposeResultDelay. The server gets the selected grade tab and the selected
    /// resource list.
    /// </summary>
    public void RequestItemCompose()
    {
        B1LobbyManager.Instance.PopupEventBlock(true);

        MonoSingleton<B1GameClient>.Instance.TryItemCompose(_curSelectedComposePopupSelectedGradeTabIndex, _selectedItemComposeResourceItemList,
            (result, resultComposeItem) =>
            {
                if (result == B1GameResultCode.Success)
                {
                    // The returned item is stored so that the next popup redraw shows it in the
                    // result slot.
                    _composeResultItem = resultComposeItem;

                    // The first effect is instantiated once from the lobby prefab and then reused
                    // on later successes.
                    if (_enchantEffectObject1 == null)
                    {
                        GameObject effectPrefab = B1LobbyManager.Instance._Enchant_Effect;
                        if (effectPrefab != null)
                            _enchantEffectObject1 = Object.Instantiate(B1LobbyManager.Instance._Enchant_Effect);
                    }

                    if (_enchantEffectObject1 != null)
                    {
                        // The effect is placed at the world position of the centre of the result
                        // slot's icon.
                        dfGUIManager guiManager = _popupCharInfoIendity.PopupItemComposeIdentity.ComposeResultItemSlotIdentity.Icon.GetManager();
                        Vector3 pos = guiManager.GUICenterToWorldPoint(_popupCharInfoIendity.PopupItemComposeIdentity.
                            ComposeResultItemSlotIdentity.Icon);
                        _enchantEffectObject1.transform.position = pos;
                        _enchantEffectObject1.SetActive(true);

                        // The wait defaults to 1 second. With a Spine component it is the duration
                        // of the first animation divided by timeScale. For example, a 2 second
                        // animation at timeScale 2 gives 1 second.
                        float delay = 1f;

                        Spine.Unity.SkeletonAnimation skeletonAnimation = B1ObjectHelper.GetSafeComponent<Spine.Unity.SkeletonAnimation>(_enchantEffectObject1);
                        if (skeletonAnimation != null)
                        {
                            skeletonAnimation.state.SetAnimation(0, skeletonAnimation.AnimationName, false);
                            delay = skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).Animations.Items[0].Duration / skeletonAnimation.timeScale;
                        }

                        MonoSingleton<B1SoundManager>.Instance.PlaySound("ItemEnchant");
                        // The follow-up coroutine runs on the lobby manager and waits for the
                        // effect's length.
                        B1LobbyManager.Instance.StartCoroutine(ItemComposeResultDelay(delay));
                    }
                }
                else if (result == B1GameResultCode.NetworkError)
                {
                    // On a network error events are unblocked, and the notice offers a retry that
                    // sends the same request again with the current selection.
                    B1LobbyManager.Instance.PopupEventBlock(false);
                    B1LobbyManager.Instance.OpenPopupNotice(result, () => { RequestItemCompose(); });
                }
                else
                {
                    // For any other failure the loading indicator is switched off, events are
                    // unblocked and a plain notice is shown.
                    B1LobbyManager.Instance.LoadingActive(false);

                    B1LobbyManager.Instance.PopupEventBlock(false);
                    B1LobbyManager.Instance.OpenPopupNotice(result);
                }
            }
        );
    }

    /// <summary>
    /// Runs after the first effect's length. It unblocks events, hides that effect, flags the item
    /// and character upgrade notices for refresh and redraws the lobby and this screen.
    /// </summary>
    public System.Collections.IEnumerator ItemComposeResultDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        B1LobbyManager.Instance.PopupEventBlock(false);

        if (_enchantEffectObject1 != null)
        {
            _enchantEffectObject1.SetActive(false);
        }

        MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
        MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(false, true);
        B1LobbyManager.Instance.UpdateUILobby();

        SetNeedUpdateUIInventory(true);
        UpdateUI();

        // The selection is cleared only after the full UI refresh. The popup redraw that follows
        // then shows empty resource slots together with the kept result item.
        _selectedItemComposeResourceItemList.Clear();

        SetNeedUpdateUIItemComposePopup(true);
        UpdateUIItemComposePopup();

        UpdateQuestProgress();

        // The character is hidden again before the second effect plays, which uses the same
        // positioning and timing as the first.
        B1LobbyManager.Instance.SelectedCharacter.SetActive(false);
        if (_enchantEffectObject2 == null)
        {
            GameObject effectPrefab = B1LobbyManager.Instance.EnchantSuccessEffect;
            if (effectPrefab != null)
                _enchantEffectObject2 = Object.Instantiate(B1LobbyManager.Instance.EnchantSuccessEffect);
        }

        if (_enchantEffectObject2 != null)
        {
            dfGUIManager guiManager = _popupCharInfoIendity.PopupItemComposeIdentity.ComposeResultItemSlotIdentity.Icon.GetManager();
            Vector3 pos = guiManager.GUICenterToWorldPoint(_popupCharInfoIendity.PopupItemComposeIdentity.
                ComposeResultItemSlotIdentity.Icon);
            _enchantEffectObject2.transform.position = pos;
            _enchantEffectObject2.SetActive(true);

            float localDelay = 1f;

            Spine.Unity.SkeletonAnimation skeletonAnimation = B1ObjectHelper.GetSafeComponent<Spine.Unity.SkeletonAnimation>(_enchantEffectObject2);
            if (skeletonAnimation != null)
            {
                skeletonAnimation.state.SetAnimation(0, skeletonAnimation.AnimationName, false);
                localDelay = skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).Animations.Items[0].Duration / skeletonAnimation.timeScale;
            }

            MonoSingleton<B1SoundManager>.Instance.PlaySound("Levelup");
            // The second effect is switched off after its own animation length.
            B1LobbyManager.Instance.StartCoroutine(EnchatResultEffectEnd(localDelay));
        }
    }

    /// <summary>
    /// Hides the second effect once its delay has passed, if it exists.
    /// </summary>
    private System.Collections.IEnumerator EnchatResultEffectEnd(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (_enchantEffectObject2 != null)
        {
            _enchantEffectObject2.SetActive(false);
        }
    }

    /// <summary>
    /// After the delay it unblocks events and closes the compose popup. It then redraws this screen
    /// and the lobby, refreshes the notice on the "Hero" lobby and updates the selected character's
    /// status when one exists.
    /// </summary>
    private System.Collections.IEnumerator ItemComposeScreenChangeResultDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        B1LobbyManager.Instance.PopupEventBlock(false);

        UpdateQuestProgress();
        RemoveAllComposeResourceItemObjId();
        CloseItemComposePopup();

        UpdateUI();
        B1LobbyManager.Instance.UpdateUILobby();

        B1LobbyTeam lobbyTeam = B1LobbyManager.Instance.GetLobby("Hero") as B1LobbyTeam;
        lobbyTeam.SetNeedUpdateUINotice(true);
        lobbyTeam.UpdateUINotice();

        if (B1LobbyManager.Instance.SelectedCharacter != null)
        {
            B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(B1LobbyManager.Instance.SelectedCharacter).UpdateStatus(true);
        }
    }

    /// <summary>
    /// Starts closing the centred item info through a coroutine on the lobby manager, then opens
    /// the extract popup.
    /// </summary>
    public void OnClickItemExtract()
    {
        B1LobbyManager.Instance.StartCoroutine(CloseItemInfoCenterDelay(false));

        OpenItemExtractPopup();
    }

    /// <summary>
    /// Follows the same lazy pattern as the compose popup. The first call builds the popup from
    /// Prefabs/Popup_ItemExtract and finishes one frame later, and later calls finish at once.
    /// </summary>
    public void OpenItemExtractPopup()
    {
        if (B1LobbyManager.Instance != null)
        {
            if (_popupCharInfoIendity.PopupItemExtractIdentity == null)
            {
                dfGUIManager popupGUIManager = B1LobbyManager.Instance.GetPopupGUIManager().GetComponent<dfGUIManager>();
                GameObject bagPopupPrefab = Resources.Load("Prefabs/Popup_ItemExtract") as GameObject;
                dfControl bagPopup = bagPopupPrefab.GetComponent<dfControl>();
                bagPopup.IsVisible = false;
                popupGUIManager.ResolutionPerform(bagPopup);
                bagPopup = _popupCharInfoIendity.Panel.AddPrefab(bagPopupPrefab, Vector3.zero, 640f, 1060f);
                _popupCharInfoIendity.PopupItemExtractIdentity = bagPopup.GetComponent<B1UIPopupItemExtractIdentity>();
                B1LobbyManager.Instance.StartCoroutine(OpenItemExtractPopupInternalCoroutine());
            }
            else
            {
                OpenItemExtractPopupInternal();
            }
        }
    }

    /// <summary>
    /// Yields a single frame before finishing the first open of the extract popup.
    /// </summary>
    System.Collections.IEnumerator OpenItemExtractPopupInternalCoroutine()
    {
        yield return null;
        OpenItemExtractPopupInternal();
    }

    /// <summary>
    /// Works like the compose open but switches the inventory to IS_ItemExtract. It also hides the
    /// inventory's compose and extract buttons while the popup is up.
    /// </summary>
    void OpenItemExtractPopupInternal()
    {
        B1LobbyManager.Instance.SelectedCharacter.SetActive(false);
        _popupCharInfoIendity.PopupItemExtractIdentity.gameObject.SetActive(true);
        _popupCharInfoIendity.PopupItemExtractIdentity.PopupPanel.IsVisible = true;

        SetNeedUpdateUIItemExtractPopup(true);
        UpdateUIItemExtractPopup(true);

        SetBottomCategory(BottomCategory.BC_Inventory);
        SetInvenState(InvenState.IS_ItemExtract);

        UpdateUIBottom();
        UpdateUIInventory();

        _popupCharInfoIendity.InvenIdentity.ItemComposeBtn.IsVisible = false;
        _popupCharInfoIendity.InvenIdentity.ItemExtractBtn.IsVisible = false;
    }

    public void OnClickCloseItemExtractPopup()
    {
        CloseItemExtractPopup();
    }

    /// <summary>
    /// Returns when the popup was never created and does nothing when it is inactive. Otherwise it
    /// deselects the chosen extract item, clears the extract result list, returns to IS_Normal and
    /// shows the compose and extract buttons again.
    /// </summary>
    public void CloseItemExtractPopup()
    {
        if (_popupCharInfoIendity.PopupItemExtractIdentity == null)
            return;

        if (_popupCharInfoIendity.PopupItemExtractIdentity.gameObject.activeSelf)
        {
            _popupCharInfoIendity.PopupItemExtractIdentity.gameObject.SetActive(false);

            if (B1LobbyManager.Instance.SelectedCharacter != null)
                B1LobbyManager.Instance.SelectedCharacter.SetActive(true);

            if (_curSelectedExtractItem != null)
            {
                _curSelectedExtractItem.SetSelected(false);
            }
            _curSelectedExtractItem = null;
            _curSelectedExtractItem = null;

            _itemExtractResultItemInfoList.Clear();

            SetInvenState(InvenState.IS_Normal);

            UpdateUIInventory();

            _popupCharInfoIendity.InvenIdentity.ItemComposeBtn.IsVisible = true;
            _popupCharInfoIendity.InvenIdentity.ItemExtractBtn.IsVisible = true;
        }
    }

    /// <summary>
    /// Read and write access to the extract popup's dirty flag, which the extract open sets before
    /// it redraws.
    /// </summary>
    public bool GetNeedUpdateUIItemExtractPopup()
    {
        return _needUpdateUIItemExtractPopup;
    }

    public void SetNeedUpdateUIItemExtractPopup(bool needUpdate)
    {
        _needUpdateUIItemExtractPopup = needUpdate;
    }
}
