/*
 * Rebuilds the character-info popup's inventory list and handles the item actions started from it.
 * UpdateUIInventory is the central step: a dirty flag gates it, and it fills InvenSlotSortedList
 * with inventory positions. For each upgrade popup the current InvenState picks a resource filter;
 * in the normal state the current InvenCategory tab picks the filter. It then sorts the positions
 * and hands them to UpdateUIInvenSlot. Equip, unequip, sell and evolve handlers call the game
 * client asynchronously, and their callbacks set dirty flags and call UpdateUI; network errors
 * offer a retry that runs the same handler again. OnClickInvenSlot routes slot clicks by the same
 * InvenState.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public partial class B1PopupCharInfo : B1PopupBase
{
    //-------------------------------------------------------------------------
    // inven
    //-------------------------------------------------------------------------
    public void UpdateUIInventory()
    {
        // Without the popup identity there are no controls to write to, so the method returns
        // before reading or clearing the dirty flag; the pending refresh stays requested for a
        // later call.
        if (_popupCharInfoIendity == null)
            return;

        // Dirty-flag gate: handlers such as equip, sell and unequip call
        // SetNeedUpdateUIInventory(true) before calling UpdateUI, so an unchanged inventory is not
        // rebuilt.
        if (GetNeedUpdateUIInventory() == false)
            return;
        // Clearing the flag here allows one rebuild per request; another
        // SetNeedUpdateUIInventory(true) is needed before the body runs again.
        SetNeedUpdateUIInventory(false);

        // tabs
        _popupCharInfoIendity.InvenIdentity.EquipmentAllItemTabFG.IsVisible = (_curInvenCategory == InvenCategory.IC_EquipmentAllItem);
        // Only the tab highlight matching _curInvenCategory is visible. The tabs keep showing the
        // category even while a special popup state replaces the list filter below.
        _popupCharInfoIendity.InvenIdentity.EquipmentOnlyItemTabFG.IsVisible = (_curInvenCategory == InvenCategory.IC_EquipmentOnlyItem);
        _popupCharInfoIendity.InvenIdentity.ResourceItemTabFG.IsVisible = (_curInvenCategory == InvenCategory.IC_ResourceItem);

        // inven slot
        int curInvenCount = B1GameClient.Instance.ItemInven.GetOccupyItemCount();
        // The capacity is not read from the inventory itself; it is looked up in the extend table
        // for the inventory's current extend level.
        int curExtendedLevel = B1GameClient.Instance.ItemInven.GetExtendLevel();
        int totalInvenCount = B1DataNodeHelper.GetItemInvenExtendTableInvenCount(curExtendedLevel);
        // Builds the occupied/total label; for example 37 occupied items with a capacity of 50
        // gives "37/50".
        var myItemTxt = B1StringHelper.StrBuilder.Append(curInvenCount).Append("/").Append(totalInvenCount).ToString();
        _popupCharInfoIendity.InvenIdentity.InvenSlotCountLabel.Text = (myItemTxt);

        // The count turns red once the inventory is at or over capacity: 50/50 and 51/50 are red,
        // 49/50 is white.
        if (curInvenCount >= totalInvenCount)
            _popupCharInfoIendity.InvenIdentity.InvenSlotCountLabel.Color = Color.red;            
        else
            _popupCharInfoIendity.InvenIdentity.InvenSlotCountLabel.Color = Color.white;

        // The list holds positions in the game client's item inventory, not item objects. It is
        // emptied and refilled on every rebuild, so nothing from an earlier pass is kept.
        InvenSlotSortedList.Clear();

        // special popups
        if (_curInvenState == InvenState.IS_ItemLevelUp)
        {
            var dataNode = B1DataNodeHelper.GetItemNode(_curSelectedLevelUpPopupDestItem.GetTableId());
            // Item level-up materials come as two parallel arrays from the destination item, one
            // of item types and one of item kinds; entry j of each array together forms one
            // accepted material.
            var itemLevelResrouceItemTypeList = _curSelectedLevelUpPopupDestItem.GetLevelUpResourceTypeList();
            var itemLevelResrouceItemKindList = _curSelectedLevelUpPopupDestItem.GetLevelUpResourceKindList();

            // When the arrays differ in length the pairs cannot be formed, so an error is logged
            // and no item is listed; the empty list then brings up the level-up empty-state
            // message further down.
            if (itemLevelResrouceItemTypeList.Length != itemLevelResrouceItemKindList.Length)
            {
                B1DebugHelper.LogError("itemLevelResrouceItemTypeList.Length != itemLevelResrouceItemKindList.Length");                
            }
            else
            {
                // Each inventory position i is tested, and it is the position, not the item, that
                // gets stored.
                for (int i = 0; i < MonoSingleton<B1GameClient>.Instance.ItemInven.GetItemCount(); ++i)
                {
                    var itemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetItem(i);
                    // 자기 자신인 경우 제외
                    if (_curSelectedLevelUpPopupDestItem == itemData)
                        continue;

                    var itemID = itemData.GetTableId();
                    var itemEquipEnable = B1DataNodeHelper.GetItemEquipEnable(itemID);

                    var itemType = itemData.GetItemType();
                    var itemKind = itemData.GetItemKind();

                    for (int j = 0; j < itemLevelResrouceItemTypeList.Length; ++j)
                    {
                        // Type and kind must both match at the same index. With types [A, B] and
                        // kinds [x, y], type A with kind x or type B with kind y is listed, but
                        // type A with kind y is not. The break keeps an item from being added
                        // twice when several pairs match.
                        if (itemLevelResrouceItemTypeList[j] == itemType && itemLevelResrouceItemKindList[j] == itemKind)
                        {
                            InvenSlotSortedList.Add(i);
                            break;
                        }
                    }
                }
            }
        }
        else if (_curInvenState == InvenState.IS_ItemEnchant)
        {
            // The item counts as capped only when both hold: it is at its maximum evolve state,
            // and its maximum enchant level has reached its maximum level.
            bool bMaxLevel = _curSelectedEnchantPopupDestItem.IsMaxEvolveState() && (_curSelectedEnchantPopupDestItem.GetMaxEnchantLevel() >= _curSelectedEnchantPopupDestItem.GetMaxLevel());

            // A capped item uses its current enchant level, so the materials shown are those of
            // that level; otherwise, for example, enchant level 3 looks up the materials of level
            // 4.
            var nextEnchantLevel = (bMaxLevel) ? _curSelectedEnchantPopupDestItem.GetEnchantLevel() : _curSelectedEnchantPopupDestItem.GetEnchantLevel() + 1;
            var enchantNode = B1DataNodeHelper.GetItemEnchantTableEnchantNode(_curSelectedEnchantPopupDestItem.GetEnchantLinkId());
            var nextEnchantNode = B1DataNodeHelper.GetItemEnchantTableIndexNode(enchantNode, nextEnchantLevel);

            // TempUIntList is a global scratch list shared with other code, so it is cleared
            // before use and its contents matter only within this branch.
            var tempUIntList = B1GlobalStaticValue.TempUIntList;
            tempUIntList.Clear();
            // The number of resource slots in the enchant popup sets how many resource columns of
            // the table row are read.
            for (int i = 0; i < _popupCharInfoIendity.PopupItemEnchantIdentity.ResourceItemSlotControlList.Length; ++i)
            {
                var resouceItemId = B1DataNodeHelper.GetItemEnchantTableResourceItemTableId(nextEnchantNode, i);
                // Resource ids of 0 or uint.MaxValue are skipped as empty table entries, so only
                // real material ids go into the match list.
                if ((resouceItemId != 0) && (resouceItemId != uint.MaxValue))
                    tempUIntList.Add(resouceItemId);
            }

            // Enchant materials are matched by table id alone. Because of the break, an item is
            // added once even if its id appears in several resource slots.
            for (int i = 0; i < MonoSingleton<B1GameClient>.Instance.ItemInven.GetItemCount(); ++i)
            {
                var itemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetItem(i);
                var itemID = itemData.GetTableId();

                for (int j = 0; j < tempUIntList.Count; ++j)
                {
                    if (itemID == tempUIntList[j])
                    {
                        InvenSlotSortedList.Add(i);
                        break;
                    }
                }
            }
        }
        else if (_curInvenState == InvenState.IS_ItemEvolve)
        {
            // evolveID stays 0 when the item has no evolve link; the match list then stays empty
            // and no item is listed.
            uint evolveID = 0;
            var tempUIntList = B1GlobalStaticValue.TempUIntList;
            tempUIntList.Clear();
            evolveID = _evolveItem.GetEvolveLinkID();
            if (evolveID != 0)
            {
                var tableNode = B1DataNodeHelper.GetItemEvolveTableEvolveNode(evolveID);
                // The evolve table row is read for a fixed five resource slots, where the enchant
                // branch uses the popup's slot count.
                for (int i = 0; i < 5; ++i)
                {
                    var resouceItemId = B1DataNodeHelper.GetItemEvolveTableResourceItemTableId(tableNode, i);
                    if ((resouceItemId != 0) && (resouceItemId != uint.MaxValue))
                        tempUIntList.Add(resouceItemId);
                }
            }

            for (int i = 0; i < MonoSingleton<B1GameClient>.Instance.ItemInven.GetItemCount(); ++i)
            {
                var itemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetItem(i);
                for (int j = 0; j < tempUIntList.Count; ++j)
                {
                    // The item being evolved is never offered as its own material, even when its
                    // table id is one of the required resource ids.
                    if (_evolveItem != itemData && itemData.GetTableId() == tempUIntList[j])
                    {
                        InvenSlotSortedList.Add(i);
                        break;
                    }
                }
            }
        }
        else if (_curInvenState == InvenState.IS_ItemCompose)
        {
            // The selected grade tab index picks the compose table row, and that row names the one
            // item grade accepted as material.
            var composeDataNode = B1DataNodeHelper.GetItemComposeTableComposeNode(_curSelectedComposePopupSelectedGradeTabIndex);
            var gradeType = B1DataNodeHelper.GetItemComposeTableResourceItemGrade(composeDataNode);
            for (int i = 0; i < MonoSingleton<B1GameClient>.Instance.ItemInven.GetItemCount(); ++i)
            {
                var item = MonoSingleton<B1GameClient>.Instance.ItemInven.GetItem(i);

                // 합성은 장비 중에서 합성재료로 사용도리 수 있는 아이템만 노출함
                if (item.GetEquipEnable() == false)
                    continue;
                
                // Only equippable items of exactly that grade are listed. Each listed item has its
                // selection cleared, so picks made before the rebuild are dropped.
                if (item.GetGrade() == gradeType)
                {
                    item.SetSelected(false);
                    InvenSlotSortedList.Add(i);
                }
            }
        }
        else if (_curInvenState == InvenState.IS_ItemExtract)
        {
            // 장비 중에서 추출에 사용할수 있는 아이템만 노출함
            const int NeedMinimumLevel = 2;
            // Extraction needs no table lookup: any equippable item at level 2 or higher is
            // listed, so a level 1 item is hidden and a level 2 item is shown, each with its
            // selection cleared.
            for (int i = 0; i < MonoSingleton<B1GameClient>.Instance.ItemInven.GetItemCount(); ++i)
            {
                var item = MonoSingleton<B1GameClient>.Instance.ItemInven.GetItem(i);
                if (item.GetEquipEnable() == false)
                    continue;
                if (item.GetLevel() < NeedMinimumLevel)
                    continue;

                item.SetSelected(false);
                InvenSlotSortedList.Add(i);
            }
        }
        else if (_curInvenState == InvenState.IS_CharEnchant)
        {
            // The character table supplies the one item type that serves as enchant material for
            // the selected character.
            var resourceItemKind = B1DataNodeHelper.GetCharacterTableEnchantResourceItemType(_curSelectedEnchantCharacterData.GetTableId());
            for (int i = 0; i < MonoSingleton<B1GameClient>.Instance.ItemInven.GetItemCount(); ++i)
            {
                B1ItemData itemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetItem(i);
                int itemKind = itemData.GetItemType();
                // Every item whose GetItemType value equals that table value is listed; selection
                // flags are left untouched in this branch.
                if (resourceItemKind == itemKind)
                {
                    InvenSlotSortedList.Add(i);
                }
            }
        }
        else if (_curInvenState == InvenState.IS_CharEvolve)
        {
            // Character evolve materials are read for the next grade, clamped to the maximum:
            // grade 3 of max 5 reads grade 4, while grade 5 of max 5 reads grade 5 again.
            int curGrade = _curSelectedEvolveCharacterData.GetGrade();
            int maxGrade = _curSelectedEvolveCharacterData.GetMaxGrade();
            int nextGrade = Mathf.Min(curGrade + 1, maxGrade);

            B1DataNode evolveNodeData = B1DataNodeHelper.GetCharacterEvolveTable();
            // The row is found in the whole evolve table by the next grade, with a fixed 0 as the
            // last argument.
            B1DataNode evolveTableNodeData = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(evolveNodeData, nextGrade, 0);

            var tempUIntList = B1GlobalStaticValue.TempUIntList;
            tempUIntList.Clear();
            // Here the slot count comes from the table row itself, unlike the fixed five of the
            // item evolve branch; 0 and uint.MaxValue entries are skipped as empty.
            for (int i = 0; i < B1DataNodeHelper.GetCharacterEvolveTableResourceItemSlotCount(evolveTableNodeData); ++i)
            {
                uint resourceItemID = B1DataNodeHelper.GetCharacterEvolveTableResourceItemTableID(evolveTableNodeData, i);
                if ((resourceItemID != 0) && (resourceItemID != uint.MaxValue))
                    tempUIntList.Add(resourceItemID);
            }

            for (int i = 0; i < MonoSingleton<B1GameClient>.Instance.ItemInven.GetItemCount(); ++i)
            {
                var itemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetItem(i);
                var itemID = itemData.GetTableId();

                for (int j = 0; j < tempUIntList.Count; ++j)
                {
                    if (itemID == tempUIntList[j])
                    {
                        InvenSlotSortedList.Add(i);
                        break;
                    }
                }
            }
        }
        else if (_curInvenState == InvenState.IS_CharLevelUp)
        {
            uint charID = _curSelectedLevelUpCharacterData.GetTableId();
            // Character level-up lists every item whose type equals the level-up resource type
            // from the character table; no id list is built.
            int resourceItemKind = B1DataNodeHelper.GetCharacterTableLevelUpResourceItemType(charID);
            for (int i = 0; i < MonoSingleton<B1GameClient>.Instance.ItemInven.GetItemCount(); ++i)
            {
                B1ItemData itemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetItem(i);
                if (itemData.GetItemType() == resourceItemKind)
                {
                    InvenSlotSortedList.Add(i);
                }
            }
        }
        else // general popups
        {
            // In the normal state every item's selection flag is cleared. The filter then follows
            // the tab: all equipment, equipment for the selected character, or non-equippable
            // resources.
            for (int i = 0; i < MonoSingleton<B1GameClient>.Instance.ItemInven.GetItemCount(); ++i)
            {
                var itemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetItem(i);
                itemData.SetSelected(false);

                var itemID = itemData.GetTableId();
                // Here equippability is read from the item table by id, while the compose and
                // extract branches ask the item object.
                bool itemEquipEnable = B1DataNodeHelper.GetItemEquipEnable(itemID);

                if (_curInvenCategory == InvenCategory.IC_EquipmentAllItem)
                {
                    if (itemEquipEnable == true)
                        InvenSlotSortedList.Add(i);
                }
                else if (_curInvenCategory == InvenCategory.IC_EquipmentOnlyItem)
                {
                    if (itemEquipEnable == true)
                    {
                        uint characterID = B1DataNodeHelper.GetItemEquipCharacterID(itemID);
                        // A character id of 0 means the item is not tied to one character, so it
                        // is always shown; otherwise it is shown only when it matches the
                        // character selected in the lobby.
                        if (characterID == 0 || B1LobbyManager.Instance.SelectedCharacterID == characterID)
                        {
                            InvenSlotSortedList.Add(i);                        
                        }
                    }
                }
                else
                {
                    // The remaining category is the resource tab, which lists only items the table
                    // marks as not equippable.
                    if (itemEquipEnable == false)
                        InvenSlotSortedList.Add(i);
                }
            }
        }

        // 템 등급 순으로 소트
        InvenSlotSortedList.Sort(new ComparerSortItemGrade());

        // Empty filler slots are wanted only in the normal state and only outside the
        // all-equipment tab. The normal state on the resource tab gives true; any upgrade popup
        // state gives false.
        bool bWantEmptySlot = (_curInvenCategory != InvenCategory.IC_EquipmentAllItem);        
        bWantEmptySlot &= (_curInvenState == InvenState.IS_Normal);

        // Only character enchant asks UpdateUIInvenSlot for its visible-item-only mode.
        bool bWantVisibleItemOnlySlot = (_curInvenState == InvenState.IS_CharEnchant);

        // The same sorted position list drives the scroll panel, so its order after the grade sort
        // is the on-screen order.
        UpdateUIInvenSlot(InvenSlotSortedList, _popupCharInfoIendity.InvenIdentity.InvenSlotScrollPanel, bWantEmptySlot, bWantVisibleItemOnlySlot);

        // desc message
        bool visible = false;
        // The description text appears only when the filter found nothing and a special popup
        // state is active. Each such state has its own system message id, and the normal state
        // never shows one.
        if (InvenSlotSortedList.Count == 0)
        {
            if (_curInvenState == InvenState.IS_ItemLevelUp)
            {
                _popupCharInfoIendity.InvenIdentity.DescInfo.Text = B1DataNodeHelper.GetSystemMessage(7831);
                visible = true;
            }
            else if (_curInvenState == InvenState.IS_ItemEnchant)
            {
                _popupCharInfoIendity.InvenIdentity.DescInfo.Text = B1DataNodeHelper.GetSystemMessage(7832);
                visible = true;
            }
            else if (_curInvenState == InvenState.IS_ItemEvolve)
            {
                _popupCharInfoIendity.InvenIdentity.DescInfo.Text = B1DataNodeHelper.GetSystemMessage(7824);
                visible = true;
            }
            else if (_curInvenState == InvenState.IS_ItemCompose)
            {
                _popupCharInfoIendity.InvenIdentity.DescInfo.Text = B1DataNodeHelper.GetSystemMessage(7825);
                visible = true;
            }
            else if (_curInvenState == InvenState.IS_CharLevelUp)
            {
                _popupCharInfoIendity.InvenIdentity.DescInfo.Text = B1DataNodeHelper.GetSystemMessage(7835);
                visible = true;
            }
            else if (_curInvenState == InvenState.IS_CharEnchant)
            {
                _popupCharInfoIendity.InvenIdentity.DescInfo.Text = B1DataNodeHelper.GetSystemMessage(7833);
                visible = true;
            }
            else if (_curInvenState == InvenState.IS_CharEvolve)
            {
                _popupCharInfoIendity.InvenIdentity.DescInfo.Text = B1DataNodeHelper.GetSystemMessage(7834);
                visible = true;
            }
            else if (_curInvenState == InvenState.IS_ItemExtract)
            {
                _popupCharInfoIendity.InvenIdentity.DescInfo.Text = B1DataNodeHelper.GetSystemMessage(7836);
                visible = true;
            }
        }
        // Setting visibility after the branch hides a message left from an earlier rebuild
        // whenever this pass found items.
        _popupCharInfoIendity.InvenIdentity.DescInfo.IsVisible = visible;

        // buttons
        _popupCharInfoIendity.InvenIdentity.ItemComposeBtn.IsVisible = (_curInvenState == InvenState.IS_Normal);
        // Compose and extract can be started only from the normal state; both buttons are hidden
        // while any special popup filter is active.
        _popupCharInfoIendity.InvenIdentity.ItemExtractBtn.IsVisible = (_curInvenState == InvenState.IS_Normal);
    }

    public void CheckedSortAll()
    {
    }

    public void SortStat(ItemSort itemSort)
    {
    }

    //-------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    // weapon
    //-------------------------------------------------------------------------
    public void SelectedEquippedWeapon()
    {
        // Opens the item info view for the weapon of the selected lobby character. Nothing happens
        // when no character is selected, the character has no B1LobbyPlayer, or it has no weapon
        // object.
        if (B1LobbyManager.Instance.SelectedCharacter != null)
        {
            B1LobbyPlayer info = B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(B1LobbyManager.Instance.SelectedCharacter);
            if (info == null)
                return;
            if (info.WeaponObject != null)
            {
                // The weapon is stored as the lobby selection before OpenItemInfoCenter is called,
                // the same order OnClickInvenSlot uses; UpdateUI follows.
                B1LobbyManager.Instance.SelectedItemObjet = info.WeaponObject;
                OpenItemInfoCenter();
                UpdateUI();
            }
        }
    }

    //-------------------------------------------------------------------------
    // armor
    //-------------------------------------------------------------------------
    public void SelectedEquippedArmor()
    {
        // Same flow as the weapon handler, using the armor object of the selected character.
        if (B1LobbyManager.Instance.SelectedCharacter != null)
        {
            B1LobbyPlayer info = B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(B1LobbyManager.Instance.SelectedCharacter);
            if (info == null)
                return;
            if (info.ArmorObject != null)
            {
                B1LobbyManager.Instance.SelectedItemObjet = info.ArmorObject;
                OpenItemInfoCenter();
                UpdateUI();
            }
        }
    }

    //-------------------------------------------------------------------------
    // accessory
    //-------------------------------------------------------------------------
    public void SelectedEquippedAccessory()
    {

    }

    //-------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    // gem
    //-------------------------------------------------------------------------
    public void SelectedEquippedGem()
    {

    }

    //-------------------------------------------------------------------------
    
    // skill
    public IEnumerator SkillLevelupEffectDealyDeactive(float delay)
    {
        // WaitForSeconds counts scaled game time. After the wait the effect is hidden only if the
        // object still exists, since Unity reports a destroyed object as null.
        yield return new WaitForSeconds(delay);

        if (_skillLevelupEffectObject != null)
        {
            _skillLevelupEffectObject.SetActive(false);
        }
    }
    
    //-------------------------------------------------------------------------
    // reset
    //-------------------------------------------------------------------------
    public void ResetSpec()
    {

    }

    //-------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    // buy
    //-------------------------------------------------------------------------
    public void Buy()
    {

    }

    //-------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    // evolve
    //-------------------------------------------------------------------------
    public void OnClickOpenItemEvolvePopup()
    {
        // Evolving is refused only when the item has neither an evolve result item id nor a next
        // grade-plus level; either one is enough to open the popup.
        var itemData = B1LobbyManager.Instance.SelectedItemObjet;
        uint evolveID = itemData.GetEvolveResultItemTableId();
        if ((evolveID == 0) && !itemData.HasNextGradePlusLevel())
        {
            B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Item_Evolve_MaxEvolveState, null, null);
            return;
        }

        // The info-center close runs as a coroutine on the lobby manager, and the evolve popup is
        // opened right after starting it rather than after it ends.
        B1LobbyManager.Instance.StartCoroutine(CloseItemInfoCenterDelay(false));
        OpenItemEvolvePopup();
    }

    public void OnClickItemEvolveClose()
    {
        CloseItemEvolvePopup();
    }

    public void CloseItemEvolvePopup()
    {
        // Without the evolve popup identity there is nothing to close, so the method returns.
        if (_popupCharInfoIendity.PopupItemEvolveIdentity == null)
            return;

        _curSelectedEvolveCharacterData = null;
        // The teardown runs only while the popup is active, so a second call changes nothing
        // beyond the field cleared just above.
        if (_popupCharInfoIendity.PopupItemEvolveIdentity.gameObject.activeSelf)
        {
            _popupCharInfoIendity.PopupItemEvolveIdentity.gameObject.SetActive(false);

            if (B1LobbyManager.Instance.SelectedCharacter != null)
            {
                // The lobby character object is made active again when the popup closes.
                B1LobbyManager.Instance.SelectedCharacter.SetActive(true);
            }

            // Each chosen resource item is deselected before the list is cleared; clearing first
            // would leave those items marked selected in the inventory.
            for (int i = 0; i < _evolveResourceItemList.Count; ++i)
            {
                _evolveResourceItemList[i].SetSelected(false);
            }

            _evolveResourceItemList.Clear();
            _evolveItem = null;

            // The state goes back to normal before the rebuild, so UpdateUIInventory applies the
            // tab filter and clears selections instead of using the evolve resource filter.
            SetInvenState(InvenState.IS_Normal);
            UpdateUIInventory();

            // The effect object is hidden rather than destroyed, so the success handler can reuse
            // it.
            if (_enchantEffectObject1 != null)
                _enchantEffectObject1.SetActive(false);

            OpenItemInfoCenter();
        }
    }

    public void OnClickItemEvolve()
    {
        // The request sends _evolveItem and _evolveResourceItemList as they stand at call time;
        // the callback runs later and handles three outcomes.
        MonoSingleton<B1GameClient>.Instance.TryRequestItemEvolve(_evolveItem, _evolveResourceItemList, (result) =>
        {
            if (result == B1GameResultCode.Success)
            {
                // Stats are flagged for recalculation only when the evolved item is equipped by
                // the current character.
                if (_curCharData.IsEquipedItem(_evolveItem))
                {
                    _curCharData.SetNeedUpdateStatus(true);
                }

                // The success effect is instantiated once from the lobby prefab and kept in
                // _enchantEffectObject1 for reuse. If the prefab is missing, no effect is shown
                // and no sound plays.
                if (_enchantEffectObject1 == null)
                {
                    var effectPrefab = B1LobbyManager.Instance.EnchantSuccessEffect;
                    if (effectPrefab != null)
                        _enchantEffectObject1 = GameObject.Instantiate(effectPrefab) as GameObject;
                }
                if (_enchantEffectObject1 != null)
                {
                    // The effect is placed at the world position matching the center of the
                    // current item's icon.
                    var uiManager = _popupCharInfoIendity.PopupItemEvolveIdentity.CurrentItemSlotIdentity.Icon.GetManager();
                    var worldPos = uiManager.GUICenterToWorldPoint(
                        _popupCharInfoIendity.PopupItemEvolveIdentity.CurrentItemSlotIdentity.Icon);
                    _enchantEffectObject1.transform.position = worldPos;
                    _enchantEffectObject1.SetActive(true);

                    float effectLife = 1.0f;
                    var skelAnim = B1ObjectHelper.GetSafeComponent<Spine.Unity.SkeletonAnimation>(_enchantEffectObject1);
                    if (skelAnim != null)
                    {
                        skelAnim.state.SetAnimation(0, skelAnim.AnimationName, false);
                        // The length is the first animation's duration divided by the time scale:
                        // a 2.0 second animation at time scale 2 gives 1.0 second.
                        effectLife = skelAnim.skeletonDataAsset.GetSkeletonData(false).Animations.Items[0].Duration / skelAnim.timeScale;
                    }

                    MonoSingleton<B1SoundManager>.Instance.PlaySound("ItemEnchant");
                }

                // The rest of the success handling is deferred to ItemEvolveResultDelay, run as a
                // coroutine on the lobby manager.
                B1LobbyManager.Instance.StartCoroutine(ItemEvolveResultDelay());
            }
            else if (result == B1GameResultCode.NetworkError)
            {
                // On a network error the popup event block is released, and the notice's OK
                // callback runs OnClickItemEvolve again with the same item and resources.
                B1LobbyManager.Instance.PopupEventBlock(false);
                B1LobbyManager.Instance.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(OnClickItemEvolve), null);
            }
            else
            {
                // Other failures release the block and show the result code's notice with no
                // retry.
                B1LobbyManager.Instance.PopupEventBlock(false);
                B1LobbyManager.Instance.OpenPopupNotice(result);
            }
        });
    }

    //-------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    // adv
    //-------------------------------------------------------------------------
    public void OnClickItemCompose()
    {
        B1LobbyManager.Instance.StartCoroutine(CloseItemInfoCenterDelay(false));
        OpenItemComposePopup();
    }

    //-------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    // equip
    //-------------------------------------------------------------------------
    public void OnClickItemEquip()
    {
        // Equipping needs an owned character and a selected item; otherwise the click does
        // nothing.
        uint charId = B1LobbyManager.Instance.SelectedCharacterID;
        if (B1LobbyHelper.HaveCharacter(charId) == true)
        {
            if (B1LobbyManager.Instance.SelectedItemObjet != null)
            {
                // Popup input is blocked and the loader is shown until the server answers; the
                // callback turns both off first, whatever the result.
                B1LobbyManager.Instance.PopupEventBlock(true);
                B1LobbyManager.Instance.LoadingActive(true);
                MonoSingleton<B1GameClient>.Instance.TryItemEquip(charId, B1LobbyManager.Instance.SelectedItemObjet, delegate(B1GameResultCode result)
                    {
                        B1LobbyManager.Instance.PopupEventBlock(false);
                        B1LobbyManager.Instance.LoadingActive(false);
                        if (result == B1GameResultCode.Success)
                        {
                            // On success these are refreshed in this order: the lobby model, the
                            // character's upgrade notice, this popup's dirty flags, the lobby and
                            // the Hero team notice. The info center is closed last.
                            B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(B1LobbyManager.Instance.SelectedCharacter).UpdateStatus(true);

                            B1CharacterData characterData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(B1LobbyManager.Instance.SelectedCharacterID);
                            characterData.SetNeedUpdateItemUpgradeNotice(true);
                            
                            // The three flags are set before UpdateUI is called, so the inventory,
                            // character and detail views are all marked for refresh.
                            SetNeedUpdateUIInventory(true);
                            SetNeedUpdateUIChar(true);
                            SetNeedUpdateUIDetailInfo(true);
                            UpdateUI();

                            B1LobbyManager.Instance.UpdateUILobby();

                            B1LobbyTeam lobBy = B1LobbyManager.Instance.GetLobby("Hero") as B1LobbyTeam;
                            lobBy.SetNeedUpdateUINotice(true);
                            lobBy.UpdateUINotice();

                            CloseItemInfoCenter(true);
                        }
                        else if (result == B1GameResultCode.NetworkError)
                        {
                            // A network error offers a retry that runs OnClickItemEquip again,
                            // which reads the selected character and item anew at that moment.
                            B1LobbyManager.Instance.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(OnClickItemEquip), null);
                        }
                        else
                        {
                            B1LobbyManager.Instance.OpenPopupNotice(result);
                        }
                    });
            }
        }
    }

    //-------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    // sell
    //-------------------------------------------------------------------------
    public void OnClickItemSell()
    {
        // Selling needs a selection, and an equipped item is refused with a notice before any
        // dialog opens.
        B1ItemData selectedItemData = B1LobbyManager.Instance.SelectedItemObjet;
        if (selectedItemData == null)
            return;

        if (selectedItemData.GetEquipped())
        {
            B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Item_Sell_ImpossibleEquippedItem, null, null);
            return;
        }

        // The total sell price is formatted as a gold price string and opens the dialog body.
        int sellTotal = selectedItemData.GetSellPriceTotal();
        string priceString = B1GlobalHelper.PriceString(null, sellTotal, "gold", true, string.Empty, string.Empty);

        // When IsSellByBelow is true the dialog has a third button that calls DoItemSellByBelow;
        // otherwise a plain confirm dialog opens. In both, confirming calls DoItemSell and
        // cancelling does nothing.
        bool isSellByBelowEnable = selectedItemData.IsSellByBelow();
        if (isSellByBelowEnable)
        {
            string okText = B1DataNodeHelper.GetSystemMessage(1152/*예*/);
            string specialBtnText = B1DataNodeHelper.GetSystemMessage(1356/*아래등급\n템포함판매*/);
            string sellMsg = B1DataNodeHelper.GetSystemMessage(719/*판매시*/);
            string warnMsg = B1DataNodeHelper.GetSystemMessage(1355/*해당아이템은 복구 불가능*/);
            // Body layout: price, a blank line, the sell message, then a warning line; the plain
            // dialog leaves out the warning.
            var result = priceString + "\n\n" + sellMsg + "\n" + warnMsg;

            B1LobbyManager.Instance.OpenPopupNoticeOkAndCancelWithSpeicalBtn(
                B1DataNodeHelper.GetSystemMessage(718/*물건 팔기*/),
                result,
                okText,
                B1DataNodeHelper.GetSystemMessage(102 /*아니오*/),
                specialBtnText,
                new B1UIPopupNoticeIdentity.CallbackOk(DoItemSell),
                null,
                new B1UIPopupNoticeIdentity.CallbackSpeiclBtn(DoItemSellByBelow)
                );
        }
        else
        {
            string okText = B1DataNodeHelper.GetSystemMessage(1152 /*예*/);
            string sellMsg = B1DataNodeHelper.GetSystemMessage(719/*판매시*/);
            var result = priceString + "\n\n" + sellMsg;

            B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(
                B1DataNodeHelper.GetSystemMessage(718 /*물건 팔기*/),
                result,
                okText,
                new B1UIPopupNoticeIdentity.CallbackOk(DoItemSell),
                null
                );
        }
    }

    public void DoItemSell()
    {
        // The block and loader are turned on before the null check. If the selection is gone, the
        // method turns both off again and returns.
        B1LobbyManager.Instance.PopupEventBlock(true);
        B1LobbyManager.Instance.LoadingActive(true);

        if (B1LobbyManager.Instance.SelectedItemObjet == null)
        {
            B1LobbyManager.Instance.PopupEventBlock(false);
            B1LobbyManager.Instance.LoadingActive(false);
            return;
        }
        // The callback turns off the block and loader before checking the result, so both go off
        // on every outcome.
        MonoSingleton<B1GameClient>.Instance.TryItemSell(B1LobbyManager.Instance.SelectedItemObjet, delegate(B1GameResultCode result)
            {
                B1LobbyManager.Instance.PopupEventBlock(false);
                B1LobbyManager.Instance.LoadingActive(false);
                if (result == B1GameResultCode.Success)
                {
                    // The lobby model is refreshed only when a character is selected; the flags
                    // and UpdateUI then refresh the inventory and character views around closing
                    // the info center.
                    if (B1LobbyManager.Instance.SelectedCharacter != null)
                    {
                        B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(B1LobbyManager.Instance.SelectedCharacter).UpdateStatus(true);
                    }
                    SetNeedUpdateUIInventory(true);
                    SetNeedUpdateUIChar(true);
                    CloseItemInfoCenter(true);
                    UpdateUI();
                }
                else if (result == B1GameResultCode.NetworkError)
                {
                    // The retry runs DoItemSell again, which checks once more that an item is
                    // still selected.
                    B1LobbyManager.Instance.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(DoItemSell), null);
                }
                else
                {
                    B1LobbyManager.Instance.OpenPopupNotice(result);
                }
            });
    }

    /// <summary>
    /// Same sequence as DoItemSell, but the request goes to TryItemSellByBelow; the sell dialog's
    /// special button leads here.
    /// </summary>
    public void DoItemSellByBelow()
    {
        B1LobbyManager.Instance.PopupEventBlock(true);
        B1LobbyManager.Instance.LoadingActive(true);

        // With no selection, the block and loader turned on just above are turned off again before
        // returning.
        if (B1LobbyManager.Instance.SelectedItemObjet == null)
        {
            B1LobbyManager.Instance.PopupEventBlock(false);
            B1LobbyManager.Instance.LoadingActive(false);
            return;
        }
        MonoSingleton<B1GameClient>.Instance.TryItemSellByBelow(B1LobbyManager.Instance.SelectedItemObjet, delegate (B1GameResultCode result)
        {
            B1LobbyManager.Instance.PopupEventBlock(false);
            B1LobbyManager.Instance.LoadingActive(false);
            if (result == B1GameResultCode.Success)
            {
                if (B1LobbyManager.Instance.SelectedCharacter != null)
                {
                    B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(B1LobbyManager.Instance.SelectedCharacter).UpdateStatus(true);
                }
                SetNeedUpdateUIInventory(true);
                SetNeedUpdateUIChar(true);
                CloseItemInfoCenter(true);
                UpdateUI();
            }
            else if (result == B1GameResultCode.NetworkError)
            {
                // The retry runs DoItemSellByBelow again, not DoItemSell.
                B1LobbyManager.Instance.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(DoItemSellByBelow), null);
            }
            else
            {
                B1LobbyManager.Instance.OpenPopupNotice(result);
            }
        });
    }

    //-------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    // unequip
    //-------------------------------------------------------------------------
    public void OnClickItemUnequip()
    {
        uint charId = B1LobbyManager.Instance.SelectedCharacterID;
        if (B1LobbyHelper.HaveCharacter(charId) == true)
        {
            B1ItemData item = B1LobbyManager.Instance.SelectedItemObjet;
            if (item != null)
            {
                // The full-inventory check comes before any request, so a full inventory shows a
                // notice and no server call is made.
                if (MonoSingleton<B1GameClient>.Instance.ItemInven.IsItemInvenFull())
                {
                    B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Item_Unequip_InvenMax, null, null);
                    return;
                }

                // The character record must exist and must have the item equipped; otherwise the
                // click ends with no message.
                B1CharacterData curSelectCharacterData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(charId);
                if (curSelectCharacterData == null)
                    return;

                if (curSelectCharacterData.IsEquipedItem(item))
                {
                    B1LobbyManager.Instance.PopupEventBlock(true);
                    B1LobbyManager.Instance.LoadingActive(true);
                    // As with equip, the block and loader stay on until the callback, which clears
                    // both whatever the result.
                    MonoSingleton<B1GameClient>.Instance.TryItemUnEquip(charId, item, delegate(B1GameResultCode result)
                        {
                            B1LobbyManager.Instance.PopupEventBlock(false);
                            B1LobbyManager.Instance.LoadingActive(false);
                            if (result == B1GameResultCode.Success)
                            {
                                // On success the refresh follows the equip flow: model, upgrade
                                // notice, dirty flags, UpdateUI, lobby, Hero team notice, then
                                // closing the info center.
                                B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(B1LobbyManager.Instance.SelectedCharacter).UpdateStatus(true);
                                curSelectCharacterData.SetNeedUpdateItemUpgradeNotice(true);

                                SetNeedUpdateUIInventory(true);
                                SetNeedUpdateUIDetailInfo(true);
                                SetNeedUpdateUIChar(true);
                                UpdateUI();

                                B1LobbyManager.Instance.UpdateUILobby();

                                B1LobbyTeam lobby = B1LobbyManager.Instance.GetLobby("Hero") as B1LobbyTeam;
                                lobby.SetNeedUpdateUINotice(true);
                                lobby.UpdateUINotice();

                                CloseItemInfoCenter(true);
                            }
                            else if (result == B1GameResultCode.NetworkError)
                            {
                                // The retry runs OnClickItemUnequip again, so the full-inventory
                                // and equipped checks are repeated.
                                B1LobbyManager.Instance.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(OnClickItemUnequip), null);
                            }
                            else
                            {
                                B1LobbyManager.Instance.OpenPopupNotice(result);
                            }
                        });
                }
            }
        }
    }

    //-------------------------------------------------------------------------

    public void OnClick_ClosePopupItem()
    {
        // Closes the info center with the same true argument the equip, unequip and sell callbacks
        // pass.
        CloseItemInfoCenter(true);
    }

    //-------------------------------------------------------------------------
    // SelectInvenItem
    //-------------------------------------------------------------------------
    public void OnClickInvenSlot(dfControl control, dfMouseEventArgs mouseEvent)
    {
        // Slots are found through their B1UIInvenIdentity component; a control without one is
        // ignored.
        B1UIInvenIdentity invenSlot = B1ObjectHelper.GetSafeComponent<B1UIInvenIdentity>(control);
        if (invenSlot != null)
        {
            // 비어있는 인벤 슬롯 아이템을 클릭하는 경우 처리
            if ((invenSlot.GetItem() == null))
            {
                return;
            }

            // A click means something different in each inventory state: most upgrade states pass
            // the slot to their own resource selection handler, while item enchant and character
            // evolve ignore the click.
            if (_curInvenState == InvenState.IS_ItemEvolve)
            {
                SelectItemEvolveResourceItem(invenSlot);
            }
            else if (_curInvenState == InvenState.IS_ItemCompose)
            {
                SelectItemComposePopupResourceItem(invenSlot);
            }
            else if (_curInvenState == InvenState.IS_ItemExtract)
            {
                SelectItemExtractPopupResourceItem(invenSlot);
            }
            else if (_curInvenState == InvenState.IS_ItemLevelUp)
            {
                SelectItemLevelUpResourceItem(invenSlot);
            }
            else if (_curInvenState == InvenState.IS_ItemEnchant)
            {
                // do not process
            }
            else if (_curInvenState == InvenState.IS_CharLevelUp)
            {
                SelectCharLevelUpPopupResourceItemSlot(invenSlot);
            }
            else if (_curInvenState == InvenState.IS_CharEnchant)
            {
                SelectCharEnchantPopupResourceItemSlot(invenSlot);
            }
            else if (_curInvenState == InvenState.IS_CharEvolve)
            {
                // do not process
            }
            else
            {
                // In the normal state a click makes the item the lobby selection and then opens
                // its info center.
                B1LobbyManager.Instance.SelectedItemObjet = invenSlot.GetItem();
                OpenItemInfoCenter();
            }
        }
    }

    /// <summary>
    /// Reports the detail-info dirty flag, which the equip and unequip callbacks set through
    /// SetNeedUpdateUIDetailInfo.
    /// </summary>
    public bool GetNeedUpdateUIDetailInfo()
    {
        return _needUpdateUIDetailInfo;
    }
}
