/*
 * Drives the item and hero side of the character info popup: the stat detail panel, leaving the
 * team, inventory extension, switching heroes, bottom tabs, and the item level-up and enchant
 * popups. Refreshes are gated by dirty flags: a SetNeedUpdate call marks a part, and its Update
 * method runs only while the flag is set, clearing it first. Server calls share one pattern: block
 * popup events and show loading, call B1GameClient with a callback, then unblock. On Success the
 * callback marks parts dirty and refreshes; on NetworkError it shows a notice whose retry reissues
 * the same request; otherwise it shows a plain notice. The level-up popup is loaded on first open,
 * filled with chosen material items, previews the outcome, and plays an effect before refreshing
 * after a successful request.
 */
using System.Collections;
using UnityEngine;

public partial class B1PopupCharInfo : B1PopupBase
{
#region CharInfo BottomCharInfo
/// <summary>
/// Marking the detail info dirty also marks the bottom category dirty, so the next bottom refresh
/// redraws the tab that hosts it. Clearing the flag leaves the category flag untouched.
/// </summary>
public void SetNeedUpdateUIDetailInfo(bool needUpdate)
{
    _needUpdateUIDetailInfo = needUpdate;
    if (needUpdate)
        SetNeedUpdateUIBottomCategory(true);
}

public void UpdateUIHeroStatDetailInfo()
{
    // The flag is cleared before any work, so further calls in the same refresh do nothing until
    // something marks the detail info dirty again.
    if (!GetNeedUpdateUIDetailInfo())
        return;
    SetNeedUpdateUIDetailInfo(false);

    if (B1LobbyManager.Instance.SelectedCharacter != null)
    {
        uint characterID = B1LobbyManager.Instance.SelectedCharacterID;
        // The character is looked up by the selected id in the client's character inventory, and
        // UpdateStatus runs on it before any label is written.
        B1CharacterData characterData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(characterID);
        characterData.UpdateStatus();

        string labelAttack = B1DataNodeHelper.GetSystemMessage(301);
        string labelDetailCritical = B1DataNodeHelper.GetSystemMessage(305);
        string labelDetailReduceCooltime = B1DataNodeHelper.GetSystemMessage(306);
        string labelDetailArmorPenetration = B1DataNodeHelper.GetSystemMessage(307);
        string labelDetailPvPAddRate = B1DataNodeHelper.GetSystemMessage(308);

        string labelDefend = B1DataNodeHelper.GetSystemMessage(309);
        string labelDetailBaseHp = B1DataNodeHelper.GetSystemMessage(310);

        _popupCharInfoIendity.DetailInfoIdentity.AtkTitle.Text = labelAttack;
        // All stat names go into one label as newline-separated lines, in a fixed order, with a
        // trailing newline after the last name.
        _popupCharInfoIendity.DetailInfoIdentity.AtkStatusNameLabel.Text =
            B1StringHelper.StrBuilder.Append(labelDetailCritical).Append("\n")
            .Append(labelDetailReduceCooltime).Append("\n")
            .Append(labelDetailArmorPenetration).Append("\n")
            .Append(labelDetailPvPAddRate).Append("\n")
            .Append(labelDefend).Append("\n")
            .Append(labelDetailBaseHp).Append("\n")
            .ToString();

        string labelWeaponAtk = B1DataNodeHelper.GetSystemMessage(311);
        string labelArmorDef = B1DataNodeHelper.GetSystemMessage(312);
        string labelBasicAddDmgMeleeRate = B1DataNodeHelper.GetSystemMessage(313);
        string labelBasicAddDmgSoulRate = B1DataNodeHelper.GetSystemMessage(314);
        string labelBasicAddDmgRangeRate = B1DataNodeHelper.GetSystemMessage(315);
        string labelEquipment = B1DataNodeHelper.GetSystemMessage(316);

        string labelAbility = B1DataNodeHelper.GetSystemMessage(317);
        string labelAbilityAddDmgMeleeRate = B1DataNodeHelper.GetSystemMessage(318);
        string labelAbilityAddDmgSoulRate = B1DataNodeHelper.GetSystemMessage(319);
        string labelAbilityAddDmgRangeRate = B1DataNodeHelper.GetSystemMessage(320);

        string labelBadge = B1DataNodeHelper.GetSystemMessage(321);
        string labelBadgeDmg = B1DataNodeHelper.GetSystemMessage(322);
        string lablelBadgeDef = B1DataNodeHelper.GetSystemMessage(323);
        string labelBadgeCritical = B1DataNodeHelper.GetSystemMessage(324);
    }
}

/// <summary>
/// Fills one stat row: the name comes from a system message id, the left label shows the value as
/// is, and the right label shows a green "+ " bonus. cipher picks the decimal places: 0 gives
/// "{0:0}" (12.6 shows "13"), 1 gives one decimal ("12.6"), and 2 or more gives two decimals
/// (3.14159 shows "3.14").
/// </summary>
public void UpdateHeroStat(dfControl statNameLabel, dfControl statLeftLabel, dfControl statRightLabel, uint statNameMessageID, float statLeftValue, float statRightValue, bool appendPercent, uint cipher)
{
    string statNameString = B1DataNodeHelper.GetSystemMessage(statNameMessageID);
    B1GlobalHelper.SetText(statNameLabel, statNameString, true);

    string statLeftString;
    string statRightString;
    // cipher is unsigned, so "<= 0" matches only zero.
    if (cipher <= 0)
    {
        statLeftString = string.Format("{0:0}", statLeftValue);
        statRightString = string.Format("{0:0}", statRightValue);
    }
    else if (cipher <= 1)
    {
        statLeftString = string.Format("{0:0.0}", statLeftValue);
        statRightString = string.Format("{0:0.0}", statRightValue);
    }
    else
    {
        statLeftString = string.Format("{0:0.00}", statLeftValue);
        statRightString = string.Format("{0:0.00}", statRightValue);
    }

    // With appendPercent both values end in "%". For example, a right value of 5 with cipher 0
    // shows as "+ 5%".
    if (appendPercent)
    {
        B1GlobalHelper.SetText(statLeftLabel, B1StringHelper.StrBuilder.Append(statLeftString).Append("%").ToString(), true);
        B1GlobalHelper.SetText(statRightLabel, B1StringHelper.StrBuilder.Append("+ ").Append(statRightString).Append("%").ToString(), Color.green);
    }
    else
    {
        B1GlobalHelper.SetText(statLeftLabel, statLeftString, true);
        B1GlobalHelper.SetText(statRightLabel, B1StringHelper.StrBuilder.Append("+ ").Append(statRightString).ToString(), Color.green);
    }
}

public void OnClickTeamExit()
{
    // The leader cannot leave, so a notice is shown and nothing is sent.
    if (B1LobbyManager.Instance.SelectedCharacterID == B1LobbyHelper.LeaderID)
    {
        B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Player_TeamSetting_LeaderExitImpossible);
    }
    else
    {
        // The current three slots are copied into the fields RequestPlayerTeamSetting sends. The
        // selected character's slot is then emptied, and the whole lineup is sent.
        _lastTeamSettingFirstCharTableId = B1LobbyHelper.LeaderID;
        _lastTeamSettingSecondCharTableId = B1LobbyHelper.SecondaryID;
        _lastTeamSettingThirdCharTableId = B1LobbyHelper.ThirdID;

        // uint.MaxValue marks an empty slot. The check against it stops an unset selection from
        // matching a slot that is already empty. If the selected id is in neither slot, the lineup
        // is sent unchanged.
        if (B1LobbyManager.Instance.SelectedCharacterID != uint.MaxValue &&
            B1LobbyManager.Instance.SelectedCharacterID == _lastTeamSettingSecondCharTableId)
            _lastTeamSettingSecondCharTableId = uint.MaxValue;
        else if (B1LobbyManager.Instance.SelectedCharacterID != uint.MaxValue &&
                 B1LobbyManager.Instance.SelectedCharacterID == _lastTeamSettingThirdCharTableId)
            _lastTeamSettingThirdCharTableId = uint.MaxValue;

        RequestPlayerTeamSetting();
    }
}

/// <summary>
/// Sends the three _lastTeamSetting ids, so they must be set before the call. A retry after a
/// network error calls this same method and resends the same stored ids.
/// </summary>
public void RequestPlayerTeamSetting()
{
    B1LobbyManager.Instance.PopupEventBlock(true);
    B1LobbyManager.Instance.LoadingActive(true);

    MonoSingleton<B1GameClient>.Instance.TryPlayerTeamSetting(_lastTeamSettingFirstCharTableId,
        _lastTeamSettingSecondCharTableId,
        _lastTeamSettingThirdCharTableId,
        delegate (B1GameResultCode result)
        {
            B1LobbyManager.Instance.PopupEventBlock(false);
            B1LobbyManager.Instance.LoadingActive(false);

            // On success only the character part is marked dirty before the full UpdateUI.
            if (result == B1GameResultCode.Success)
            {
                SetNeedUpdateUIChar(true);
                UpdateUI();
            }
            else if (result == B1GameResultCode.NetworkError)
            {
                B1LobbyManager.Instance.OpenPopupNotice(result, RequestPlayerTeamSetting);
            }
            else
            {
                B1LobbyManager.Instance.OpenPopupNotice(result);
            }
        });
}
#endregion

public void OnClickItemEarning()
{
}

public void OnClickItemInvenExtend()
{
    // The maximum comes from the table lookup for the current level. At or above it, a notice is
    // shown and no popup opens.
    int extendLevel = MonoSingleton<B1GameClient>.Instance.ItemInven.GetExtendLevel();

    int maxExtendLevel = B1DataNodeHelper.GetItemInvenExtendTableExtendLevelMax(extendLevel);
    if (extendLevel >= maxExtendLevel)
    {
        B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Item_InvenExtendLevelMax);
        return;
    }

    int price = B1DataNodeHelper.GetItemInvenExtendTableExtendPrice(extendLevel);
    int invenCount = B1DataNodeHelper.GetItemInvenExtendTableInvenCount(extendLevel);
    // Counts are read for the current level and for the next level (extendLevel + 1), so the popup
    // can show the size before and after.
    int nextInvenCount = B1DataNodeHelper.GetItemInvenExtendTableInvenCount(extendLevel + 1);

    string title = B1DataNodeHelper.GetSystemMessage(747);
    // Message 748 is filled with two values: the current inventory count, then the next count.
    string content = B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(748), new string[] { invenCount.ToString(), nextInvenCount.ToString() });
    string contentPrice = B1GlobalHelper.PriceString(null, price);
    // Pressing OK runs CallbackOKItemExtend, which starts the request. Cancel sends nothing.
    B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(title, content, contentPrice, CallbackOKItemExtend);
}

public void CallbackOKItemExtend()
{
    RequestItemInvenExtendAsync();
}

/// <summary>
/// Follows the same block, request and unblock pattern as the team setting. On success only the
/// inventory is marked dirty.
/// </summary>
public void RequestItemInvenExtendAsync()
{
    B1LobbyManager.Instance.PopupEventBlock(true);
    B1LobbyManager.Instance.LoadingActive(true);

    MonoSingleton<B1GameClient>.Instance.TryItemInvenExtend(delegate (B1GameResultCode result)
    {
        B1LobbyManager.Instance.PopupEventBlock(false);
        B1LobbyManager.Instance.LoadingActive(false);

        if (result == B1GameResultCode.Success)
        {
            SetNeedUpdateUIInventory(true);
            UpdateUI();
        }
        else if (result == B1GameResultCode.NetworkError)
        {
            B1LobbyManager.Instance.OpenPopupNotice(result, RequestItemInvenExtendAsync);
        }
        else
        {
            B1LobbyManager.Instance.OpenPopupNotice(result);
        }
    });
}

public void OnClickItemEvolveResourceEanrningBtn()
{
    // Returns silently when there is no evolve item.
    if (_evolveItem == null)
        return;

    // The earning list panel is loaded on first use, as for an enchant material slot.
    SelectItemEnchantPopupResourceItemSlot(_evolveItem.GetTableId());
}

/// <summary>
/// Cycles upward through character table ids after the current TID and selects the first one the
/// player owns. An id with no character node wraps to 1. Leave then Enter rebuild the popup for the
/// new selection. Example: TID 4, table ids 1 to 5, owning 2 and 4: 5 is not owned, 6 has no node
/// so it becomes 1, 1 is not owned, and 2 is selected.
/// </summary>
public void OnClickCharInfoMoveRight()
{
    B1LobbyPlayer player = B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(B1LobbyManager.Instance.SelectedCharacter);
    if (player == null)
        return;

    uint curToId = player.TID + 1;
    while (true)
    {
        // Reaching the starting TID again means no other owned character was found, and the
        // selection stays as it is.
        if (curToId == player.TID)
            break;
        
        if (B1DataNodeHelper.GetCharacterNode(curToId) == null)
            curToId = 1;
        
        if (B1LobbyHelper.HaveCharacter(curToId))
        {
            GameObject character = B1LobbyManager.Instance.GetCharacter(curToId);
            B1LobbyManager.Instance.SelectedCharacter = character;
            Leave();
            Enter();
            break;
        }
        curToId++;
    }
}

/// <summary>
/// Mirror of the rightward move, going downward and wrapping to GetCharacterIDCount when the id
/// drops below 1. Example: TID 2, count 5, owning 2 and 4: 1 is not owned, 0 wraps to 5, 5 is not
/// owned, and 4 is selected.
/// </summary>
public void OnClickCharInfoMoveLeft()
{
    B1LobbyPlayer player = B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(B1LobbyManager.Instance.SelectedCharacter);
    if (player == null)
        return;

    uint curToId = player.TID - 1;
    while (true)
    {
        if (curToId == player.TID)
            break;
        
        if (curToId < 1)
            curToId = (uint)B1DataNodeHelper.GetCharacterIDCount();

        if (B1LobbyHelper.HaveCharacter(curToId))
        {
            GameObject character = B1LobbyManager.Instance.GetCharacter(curToId);
            B1LobbyManager.Instance.SelectedCharacter = character;
            Leave();
            Enter();
            break;
        }
        curToId--;
    }
}

public void OnClickBottomCategoryDetailInfo()
{
    // Each tab click stores the category and then redraws the bottom area. The Inventory and Skill
    // handlers below work the same way.
    SetBottomCategory(BottomCategory.BC_DetailInfo);
    UpdateUIBottom();
}

public void OnClickBottomCategoryInventory()
{
    SetBottomCategory(BottomCategory.BC_Inventory);
    UpdateUIBottom();
}

public void OnClickBottomCategorySkill()
{
    SetBottomCategory(BottomCategory.BC_Skill);
    UpdateUIBottom();
}

//  레벨업
public void OnClickOpenItemLevelUpPopup()
{
    // Needs a selected item below its max level; at the max a notice is shown instead. The item
    // info center is closed through a coroutine on the lobby manager before the popup opens.
    if (B1LobbyManager.Instance.SelectedItemObjet == null)
        return;

    if (B1LobbyManager.Instance.SelectedItemObjet.GetLevel() >= B1LobbyManager.Instance.SelectedItemObjet.GetMaxLevel())
    {
        B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Item_LevelUp_LevelMax);
        return;
    }

    B1LobbyManager.Instance.StartCoroutine(CloseItemInfoCenterDelay(false));
    OpenItemLevelUpPopup();
}

/// <summary>
/// Records the target item and drops any earlier material picks. The first call loads the prefab,
/// adds it to the panel at 640 by 1060, and caches its identity. The fill is then deferred to the
/// next frame. Later calls fill the popup at once.
/// </summary>
protected void OpenItemLevelUpPopup()
{
    _curSelectedLevelUpPopupDestItem = B1LobbyManager.Instance.SelectedItemObjet;

    _levelUpResourceItemList.Clear();

    if (_popupCharInfoIendity.PopupItemLevelUpIdentity == null)
    {
        dfGUIManager guiManager = B1LobbyManager.Instance.GetPopupGUIManager().GetComponent<dfGUIManager>();

        GameObject popupItemLevelUp = Resources.Load("Prefabs/Popup_ItemLevelUp") as GameObject;
        dfControl popupItemLevelUpControl = popupItemLevelUp.GetComponent<dfControl>();
        // The loaded prefab's control is set invisible before AddPrefab. PopupPanel is made
        // visible later, in OpenItemLevelUpPopupInternal.
        popupItemLevelUpControl.IsVisible = false;
        guiManager.ResolutionPerform(popupItemLevelUpControl);
        popupItemLevelUpControl = _popupCharInfoIendity.Panel.AddPrefab(popupItemLevelUp, Vector3.zero, 640, 1060);
        _popupCharInfoIendity.PopupItemLevelUpIdentity = popupItemLevelUpControl.GetComponent<B1UIPopupItemLevelUpIdentity>();

        B1LobbyManager.Instance.StartCoroutine(OpenItemLevelUpPopupInternalCoroutine());
    }
    else
    {
        OpenItemLevelUpPopupInternal();
    }
}

/// <summary>
/// Waits one frame after the prefab is added, then runs the normal open.
/// </summary>
IEnumerator OpenItemLevelUpPopupInternalCoroutine()
{
    yield return null;
    OpenItemLevelUpPopupInternal();
}

/// <summary>
/// Hides the lobby character and switches the bottom area to the inventory in level-up state. It
/// then activates the popup and forces a preview refresh.
/// </summary>
void OpenItemLevelUpPopupInternal()
{
    B1LobbyManager.Instance.SelectedCharacter.SetActive(false);

    SetBottomCategory(BottomCategory.BC_Inventory);
    SetInvenState(InvenState.IS_ItemLevelUp);

    UpdateUIBottom();
    UpdateUIInventory();

    _popupCharInfoIendity.PopupItemLevelUpIdentity.gameObject.SetActive(true);
    _popupCharInfoIendity.PopupItemLevelUpIdentity.PopupPanel.IsVisible = true;

    SetNeedUpdateUIItemLevelUpPopup(true);
    UpdateUIItemLevelUpPopup();
}

public void CloseItemLevelUpPopup()
{
    // Does nothing if the popup was never created. The target is cleared whether or not the popup
    // is active.
    if (_popupCharInfoIendity.PopupItemLevelUpIdentity == null)
        return;
    _curSelectedLevelUpPopupDestItem = null;

    if (_popupCharInfoIendity.PopupItemLevelUpIdentity.gameObject.activeSelf)
    {
        _popupCharInfoIendity.PopupItemLevelUpIdentity.gameObject.SetActive(false);

        // Each picked material is unmarked before the list is emptied. Otherwise those items would
        // still be flagged as selected after the popup closes.
        for (int i = 0; i < _levelUpResourceItemList.Count; i++)
            _levelUpResourceItemList[i].SetSelected(false);
        _levelUpResourceItemList.Clear();

        B1LobbyManager.Instance.SelectedCharacter.SetActive(true);
        SetInvenState(InvenState.IS_Normal);

        UpdateUI();

        OpenItemInfoCenter();
    }
}

/// <summary>
/// Builds the level-up preview. needExp is the LevelUpExp of the next-level row, where the level is
/// capped at the max. getExp adds up GetPower1 of each material and the gold cost adds up
/// GetUsePrice. Returns early with no target or when the flag is clear.
/// </summary>
public void UpdateUIItemLevelUpPopup()
{
    if (_curSelectedLevelUpPopupDestItem == null)
        return;

    if (!GetNeedUpdateUIItemLevelUpPopup())
        return;
    SetNeedUpdateUIItemLevelUpPopup(false);

    B1ItemData itemData = _curSelectedLevelUpPopupDestItem;
    B1DataNode itemNode = B1DataNodeHelper.GetItemNode(itemData.GetTableId());

    int nextItemLevel = Mathf.Min(itemData.GetLevel() + 1, itemData.GetMaxLevel());
    B1DataNode itemEnchantLevelNode = B1DataNodeHelper.GetItemEnchantTableIndexNode(itemData.GetEnchantLinkId(), itemData.GetLevel());
    B1DataNode itemEnchantLevelNextNode = B1DataNodeHelper.GetItemEnchantTableIndexNode(itemData.GetEnchantLinkId(), nextItemLevel);

    int levelUpPrice = 0;
    int curTotalExp = itemData.GetExp();
    int needExp = B1DataNodeHelper.GetItemEnchantTableLevelUpExp(itemEnchantLevelNextNode);
    int getExp = 0;
    // Runs once per material slot. Slots past the end of the list hide their child item view.
    for (int i = 0; i < _popupCharInfoIendity.PopupItemLevelUpIdentity.ExpResourceItemSlotControlList.Length; i++)
    {
        if (i < _levelUpResourceItemList.Count)
        {
            B1ItemData resourceItem = _levelUpResourceItemList[i];

            int power = resourceItem.GetPower1();
            getExp += power;
            levelUpPrice += resourceItem.GetUsePrice();

            dfControl expResourceItemSlotControl = _popupCharInfoIendity.PopupItemLevelUpIdentity.ExpResourceItemSlotControlList[i];
            // A slot's item view is created from the ExpResourceItemControl template the first
            // time it is filled and placed on the slot. Later fills reuse that child.
            if (expResourceItemSlotControl.Controls.Count <= 0)
            {
                dfControl newExpResourceItem = expResourceItemSlotControl.AddPrefab(_popupCharInfoIendity.PopupItemLevelUpIdentity.ExpResourceItemControl.gameObject);
                B1UIInvenIdentity invenIdentity = newExpResourceItem.GetComponent<B1UIInvenIdentity>();
                invenIdentity.transform.position = expResourceItemSlotControl.transform.position;
                invenIdentity.UpdateUI(resourceItem, uint.MaxValue);
            }
            else
            {
                B1UIInvenIdentity invenIdentity = expResourceItemSlotControl.Controls[0].GetComponent<B1UIInvenIdentity>();
                invenIdentity.UpdateUI(resourceItem, uint.MaxValue);
            }
        }
        else
        {
            dfControl expResourceItemSlotControl = _popupCharInfoIendity.PopupItemLevelUpIdentity.ExpResourceItemSlotControlList[i];
            if (expResourceItemSlotControl.Controls.Count > 0)
            {                
                B1UIInvenIdentity invenIdentity = expResourceItemSlotControl.Controls[0].GetComponent<B1UIInvenIdentity>();
                invenIdentity.HideAll();
            }
        }
    }
    
    int totalExp = curTotalExp + getExp;    
    
    _popupCharInfoIendity.PopupItemLevelUpIdentity.LevelUpGoldLabel.Text = levelUpPrice.ToString();

    _popupCharInfoIendity.PopupItemLevelUpIdentity.ItemNameLabel.Text = itemData.GetItemFullName();
    _popupCharInfoIendity.PopupItemLevelUpIdentity.ItemNameLabel.Color = B1GlobalHelper.GetItemNameColor(itemData.GetGrade());
    _popupCharInfoIendity.PopupItemLevelUpIdentity.ItemIdentity.UpdateUI(itemData, uint.MaxValue);

    string itemExpAdd = B1DataNodeHelper.GetSystemMessage(329);
    _popupCharInfoIendity.PopupItemLevelUpIdentity.ItemExpAcquireLabel.Text = B1StringHelper.StrBuilder.Append(itemExpAdd).Append(" : ")
        .Append(getExp).ToString();


    // The current bar is curTotalExp / needExp. The next bar uses the total with materials,
    // floored to a whole percent. Example: 30 current, 100 needed, 45 from materials gives 0.30
    // and 0.75. A total of 150 gives 1.5.
    float currentExpPercent = ((float)curTotalExp / (float)needExp) * 100.0f;
    _popupCharInfoIendity.PopupItemLevelUpIdentity.ItemExpCurrentBar.Value = currentExpPercent / 100.0f;

    float nextExpPercent = Mathf.FloorToInt(((float)totalExp / (float)needExp) * 100.0f);
    _popupCharInfoIendity.PopupItemLevelUpIdentity.ItemExpNextBar.Value = nextExpPercent / 100.0f;

    int itemLevel = itemData.GetLevel();
    int itemLevelMax = itemData.GetMaxLevel();

    B1DataNode itemEnchantLevelTopNode = B1DataNodeHelper.GetItemEnchantTableIndexNode(itemData.GetEnchantLinkId(), itemLevelMax);
    int resultItemLevel = itemLevel;
    B1DataNode iemEnchantTableNode = B1DataNodeHelper.GetItemEnchantTableEnchantNode(itemData.GetEnchantLinkId());
    int resultTotalExp = totalExp;
    // Simulates level gains. Starting at the current level, it takes LevelUpExp from child node i
    // of the enchant table and subtracts it while the total covers it. Example: level 3, total
    // 250, costs 100, 120 and 200 at indexes 3, 4 and 5 gives 150, then 30, and a preview of level
    // 5.
    for (int i = itemLevel; i < itemLevelMax; i++)
    {
        B1DataNode itemEnchantLevelNextNode_ = iemEnchantTableNode.GetNode(i);
        int itemEnchantLevelNextNeedExp = B1DataNodeHelper.GetIntAttribute(itemEnchantLevelNextNode_, "LevelUpExp");
        if (resultTotalExp >= itemEnchantLevelNextNeedExp)
        {
            resultItemLevel++;
            resultTotalExp -= itemEnchantLevelNextNeedExp;
        }
        else
            break;
    }

    string screenCenterMsg = B1DataNodeHelper.GetSystemMessage(itemData.GetPowerDescLinkId());
    int itemCurrentStat = itemData.GetEquipmentItemTotalPowerByCurrentLevel();
    int itemNextStat = itemData.GetEquipmentItemTotalPowerByLevel(resultItemLevel);
    // needExp1 is the exp still missing for the next level. needExp3 is the exp missing to reach
    // the max: the accumulated exp at the max row, minus that at the current row, minus current
    // exp. Example: 1000 - 300 - 50 = 650.
    int needExp1 = needExp - curTotalExp;
    int needExpTop = B1DataNodeHelper.GetItemEnchantTableLevelUpExpAccum(itemEnchantLevelTopNode);
    int needExp2 = B1DataNodeHelper.GetItemEnchantTableLevelUpExpAccum(itemEnchantLevelNode);
    int needExp3 = needExpTop - needExp2 - curTotalExp;

    int curItemStat = itemData.GetItemLevelInfinityScoreIncPercent();
    int nextItemStat = itemData.GetNextItemLevelInfinityScoreIncPercent(resultItemLevel);

    string itemLevelAcquire = B1DataNodeHelper.GetSystemMessage(328);
    string itemLevelText = B1DataNodeHelper.GetSystemMessage(325);
    string itemPowerText = B1DataNodeHelper.GetSystemMessage(326);
    string itemInfinityText = B1DataNodeHelper.GetSystemMessage(327);

    // Both branches write the same title and current columns. Only when the preview level is
    // higher does the next column show the new level, power and percent after the arrows.
    // Otherwise it shows three bare arrows.
    if (resultItemLevel > itemLevel)
    {
        // 결과 개선 있음
        string titleText = B1StringHelper.StrBuilder.Append(itemLevelAcquire).Append("\n")
            .Append(screenCenterMsg).Append("\n")
            .Append(itemLevelText).Append("\n")
              .Append("\n")
            .Append(itemPowerText).Append("\n")
            .Append(itemInfinityText).ToString();
        _popupCharInfoIendity.PopupItemLevelUpIdentity.TitleLabel.Text = titleText;

        string currentInfo = B1StringHelper.StrBuilder.Append(itemLevel).Append("/").Append(itemLevelMax).Append("\n")
             .Append(itemCurrentStat).Append("\n")
             .Append(curItemStat).Append("%\n")
              .Append("\n")
             .Append(needExp1).Append("\n")
             .Append(needExp3).ToString();
        _popupCharInfoIendity.PopupItemLevelUpIdentity.CurrentLabel.Text = currentInfo;

        string nextInfo = B1StringHelper.StrBuilder.Append("[sprite Icon_Arrow_Right]").Append(resultItemLevel).Append("/").Append(itemLevelMax).Append("\n")
             .Append("[sprite Icon_Arrow_Right]").Append(itemNextStat).Append("\n")
             .Append("[sprite Icon_Arrow_Right]").Append(nextItemStat).Append("%").ToString();
        _popupCharInfoIendity.PopupItemLevelUpIdentity.NextLabel.Text = nextInfo;
    }
    else
    {
        // 결과 개선 없음
        string titleText = B1StringHelper.StrBuilder.Append(itemLevelAcquire).Append("\n")
            .Append(screenCenterMsg).Append("\n")
            .Append(itemLevelText).Append("\n")
              .Append("\n")
            .Append(itemPowerText).Append("\n")
            .Append(itemInfinityText).ToString();
        _popupCharInfoIendity.PopupItemLevelUpIdentity.TitleLabel.Text = titleText;

        string currentInfo = B1StringHelper.StrBuilder.Append(itemLevel).Append("/").Append(itemLevelMax).Append("\n")
             .Append(itemCurrentStat).Append("\n")
             .Append(curItemStat).Append("%\n")
              .Append("\n")
             .Append(needExp1).Append("\n")
             .Append(needExp3).ToString();
        _popupCharInfoIendity.PopupItemLevelUpIdentity.CurrentLabel.Text = currentInfo;

        string nextInfo = B1StringHelper.StrBuilder.Append("[sprite Icon_Arrow_Right]\n")
             .Append("[sprite Icon_Arrow_Right]\n")
             .Append("[sprite Icon_Arrow_Right]").ToString();
        _popupCharInfoIendity.PopupItemLevelUpIdentity.NextLabel.Text = nextInfo;
    }
}

/// <summary>
/// Toggles an inventory item as a level-up material. Nothing happens with no target, when the item
/// is the target itself, or when the target is at max level (which shows a notice). Because of the
/// toggle, an item can appear in the list at most once.
/// </summary>
public void SelectItemLevelUpResourceItem(B1UIInvenIdentity selectedInvenSlotIdentity)
{
    if (_curSelectedLevelUpPopupDestItem == null)
        return;

    if (_curSelectedLevelUpPopupDestItem == selectedInvenSlotIdentity.GetItem())
        return;

    if (_curSelectedLevelUpPopupDestItem.GetLevel() >= _curSelectedLevelUpPopupDestItem.GetMaxLevel())
    {
        B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Item_LevelUp_LevelMax);
        return;
    }

    B1ItemData itemDeselected = null;
    // An item already in the list is unmarked on both the data and the slot and then removed.
    for (int i = 0; i < _levelUpResourceItemList.Count; i++)
    {
        if (_levelUpResourceItemList[i] == selectedInvenSlotIdentity.GetItem())
        {
            itemDeselected = _levelUpResourceItemList[i];
            itemDeselected.SetSelected(false);
            selectedInvenSlotIdentity.SetSelected(false);

            _levelUpResourceItemList.RemoveAt(i);
            break;
        }
    }

    if (itemDeselected == null)
    {
        // When every material slot is filled, new picks are ignored without a notice.
        if (_levelUpResourceItemList.Count >= _popupCharInfoIendity.PopupItemLevelUpIdentity.ExpResourceItemSlotControlList.Length)
            return;

        selectedInvenSlotIdentity.GetItem().SetSelected(true);
        selectedInvenSlotIdentity.SetSelected(true);
        _levelUpResourceItemList.Add(selectedInvenSlotIdentity.GetItem());
    }

    SetNeedUpdateUIItemLevelUpPopup(true);
    UpdateUIItemLevelUpPopup();
}

/// <summary>
/// Copies the materials into the shared TempItemList and sends them with the target. On success
/// popup events stay blocked until ItemLevelUpResultDelay ends; on failure they are unblocked at
/// once. The network retry calls this method again, and the material list has not been cleared, so
/// the same items are resent.
/// </summary>
public void OnClickItemLevelUp()
{
    if (_curSelectedLevelUpPopupDestItem == null)
        return;

    B1LobbyManager.Instance.PopupEventBlock(true);

    B1GlobalStaticValue.TempItemList.Clear();
    for (int i = 0; i < _levelUpResourceItemList.Count; i++)
    {
        B1GlobalStaticValue.TempItemList.Add(_levelUpResourceItemList[i]);
    }
    MonoSingleton<B1GameClient>.Instance.TryItemLevelUp(_curSelectedLevelUpPopupDestItem, B1GlobalStaticValue.TempItemList, delegate (B1GameResultCode result)
    {
        if (result == B1GameResultCode.Success)
        {
            // Only when the upgraded item is equipped on the current character is its status
            // flagged for recalculation.
            if (_curCharData.IsEquipedItem(_curSelectedLevelUpPopupDestItem))
            {
                _curCharData.SetNeedUpdateStatus(true);
            }

            _levelUpResourceItemList.Clear();

            //  효과
            if (_enchantEffectObject1 == null)
            {
                GameObject effect1 = B1LobbyManager.Instance._Enchant_Effect;
                if (effect1 != null)
                {
                    _enchantEffectObject1 = Object.Instantiate(effect1);
                }
            }

            if (_enchantEffectObject1 != null)
            {
                dfGUIManager guiManager = _popupCharInfoIendity.PopupItemLevelUpIdentity.ItemIdentity.ParentControl.GetManager();
                // Places the effect at the world point of the item icon's center.
                _enchantEffectObject1.transform.position = guiManager.GUICenterToWorldPoint(_popupCharInfoIendity.PopupItemLevelUpIdentity.ItemIdentity.ParentControl);
                _enchantEffectObject1.SetActive(true);

                float effecTime = 1.0f;
                Spine.Unity.SkeletonAnimation skeletonAnimation = B1ObjectHelper.GetSafeComponent<Spine.Unity.SkeletonAnimation>(_enchantEffectObject1);
                if (skeletonAnimation != null)
                {
					skeletonAnimation.state.SetAnimation(0, skeletonAnimation.AnimationName, false);
                    effecTime = (skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).Animations.Items[0].Duration / skeletonAnimation.timeScale);
                }

                MonoSingleton<B1SoundManager>.Instance.PlaySound("ItemEnchant");
            }

            B1LobbyManager.Instance.StartCoroutine(ItemLevelUpResultDelay());
        }
        else if (result == B1GameResultCode.NetworkError)
        {
            B1LobbyManager.Instance.PopupEventBlock(false);

            B1LobbyManager.Instance.OpenPopupNotice(result, OnClickItemLevelUp);
        }
        else
        {
            B1LobbyManager.Instance.PopupEventBlock(false);

            B1LobbyManager.Instance.OpenPopupNotice(result);
        }
    });
}

/// <summary>
/// Waits for the effect's track 0 animation length divided by timeScale, or 0 when there is no
/// effect. Example: 1.5 s at timeScale 0.5 waits 3 s. It then unblocks events, hides the effect,
/// refreshes the preview with the new level and an empty material list, and marks several parts
/// dirty before UpdateUI.
/// </summary>
IEnumerator ItemLevelUpResultDelay()
{
    float delay = 0;
    if (_enchantEffectObject1 != null)
    {
        Spine.Unity.SkeletonAnimation skeletonAnimation = B1ObjectHelper.GetSafeComponent<Spine.Unity.SkeletonAnimation>(_enchantEffectObject1);
        delay = (skeletonAnimation.state.GetCurrent(0).Animation.Duration / skeletonAnimation.timeScale);
    }

    yield return new WaitForSeconds(delay);

    B1LobbyManager.Instance.PopupEventBlock(false);

    if (_enchantEffectObject1 != null)
    {
        _enchantEffectObject1.SetActive(false);
    }

    SetNeedUpdateUIItemLevelUpPopup(true);
    UpdateUIItemLevelUpPopup();

    if (B1LobbyManager.Instance.SelectedCharacter != null)
    {
        B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(B1LobbyManager.Instance.SelectedCharacter).UpdateStatus(true);
    }

    SetNeedUpdateUIPopupItemInfo(true);
    SetNeedUpdateUIInventory(true);
    SetNeedUpdateUIDetailInfo(true);
    SetNeedUpdateUIChar(true);
    UpdateUI();

    // Keeps the character hidden, as OpenItemLevelUpPopupInternal does, since the level-up popup
    // stays open after the refresh.
    B1LobbyManager.Instance.SelectedCharacter.SetActive(false);
    B1LobbyManager.Instance.UpdateUILobby();

    UpdateQuestProgress();

    // Refreshes the notice on the lobby registered as "Hero", cast to B1LobbyTeam.
    B1LobbyTeam lobbyTeam = B1LobbyManager.Instance.GetLobby("Hero") as B1LobbyTeam;
    lobbyTeam.SetNeedUpdateUINotice(true);
    lobbyTeam.UpdateUINotice();
}

/// <summary>
/// Dirty flag for the enchant popup, read and cleared by UpdateUIItemEnchantPopup.
/// </summary>
public bool GetNeedUpdateUIItemEnchantPopup() { return _needUpdateUIItemEnchantPopup; }
public void SetNeedUpdateUIItemEnchantPopup(bool needUpdateUIItemEnchantPopup) { _needUpdateUIItemEnchantPopup = needUpdateUIItemEnchantPopup; }

public void OnClickOpenItemEnchantPopup()
{
    // Unlike the level-up path, there is no max-level check before opening.
    if (B1LobbyManager.Instance.SelectedItemObjet == null)
        return;

    B1LobbyManager.Instance.StartCoroutine(CloseItemInfoCenterDelay(false));
    OpenItemEnchantPopup();
}

/// <summary>
/// Uses the same lazy load and one-frame deferral as the level-up popup, with Popup_ItemEnchant. No
/// material list is cleared here.
/// </summary>
protected void OpenItemEnchantPopup()
{
    _curSelectedEnchantPopupDestItem = B1LobbyManager.Instance.SelectedItemObjet;

    if (_popupCharInfoIendity.PopupItemEnchantIdentity == null)
    {
        dfGUIManager guiManager = B1LobbyManager.Instance.GetPopupGUIManager().GetComponent<dfGUIManager>();

        GameObject popupItemEnchant = Resources.Load("Prefabs/Popup_ItemEnchant") as GameObject;
        dfControl popupItemEnchantControl = popupItemEnchant.GetComponent<dfControl>();
        popupItemEnchantControl.IsVisible = false;
        guiManager.ResolutionPerform(popupItemEnchantControl);
        popupItemEnchantControl = _popupCharInfoIendity.Panel.AddPrefab(popupItemEnchant, Vector3.zero, 640, 1060);
        _popupCharInfoIendity.PopupItemEnchantIdentity = popupItemEnchantControl.GetComponent<B1UIPopupItemEnchantIdentity>();

        B1LobbyManager.Instance.StartCoroutine(OpenItemEnchantPopupInternalCoroutine());
    }
    else
    {
        OpenItemEnchantPopupInternal();
    }
}

IEnumerator OpenItemEnchantPopupInternalCoroutine()
{
    yield return null;
    OpenItemEnchantPopupInternal();
}

/// <summary>
/// Mirror of OpenItemLevelUpPopupInternal with the inventory in enchant state, filled through the
/// enchant popup's own dirty flag.
/// </summary>
void OpenItemEnchantPopupInternal()
{
    B1LobbyManager.Instance.SelectedCharacter.SetActive(false);

    SetBottomCategory(BottomCategory.BC_Inventory);
    SetInvenState(InvenState.IS_ItemEnchant);

    UpdateUIBottom();
    UpdateUIInventory();

    _popupCharInfoIendity.PopupItemEnchantIdentity.gameObject.SetActive(true);
    _popupCharInfoIendity.PopupItemEnchantIdentity.PopupPanel.IsVisible = true;

    SetNeedUpdateUIItemEnchantPopup(true);
    UpdateUIItemEnchantPopup();
}
}
