/*
 * Builds the item-extract tab of a character-info popup. It turns the selected inventory item into
 * a preview of the experience items and enchant resources that extraction would return, with a
 * gold or cash price, and sends the extract request. Selection and price-type clicks set a dirty
 * flag and then call UpdateUIItemExtractPopup, which returns early unless that flag is set. A
 * successful server reply plays a Spine effect over the item icon, and a coroutine waits for the
 * animation's length before it unblocks input, refreshes inventory, lobby and quests, and clears
 * the selection. The rest loads the item-info sub-popup on demand, shows and hides things one
 * frame late, finishes the evolve flow, and exposes per-panel dirty-flag accessors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public partial class B1PopupCharInfo : B1PopupBase
{
    #region ExtractTab data
    /// <summary>
    /// Rebuilds the whole extract tab from _curSelectedExtractItem and
    /// _curSelectedItemExtractTypeGold. With no item selected it hides the item details, leaves the
    /// result list empty, and shows the "icon_gold" sprite with a price of 0.
    /// </summary>
    public void UpdateUIItemExtractPopup(bool includeExtractItemUI = true)
    {
        // Callers must set the flag to true first, or this call draws nothing; the flag is cleared
        // before the rebuild.
        if (GetNeedUpdateUIItemExtractPopup() == false)
            return;

        SetNeedUpdateUIItemExtractPopup(false);

        // The extract table row is keyed by grade and grade-plus level. It stays null without a
        // selection, and every later read of it sits inside a non-null-selection branch.
        B1DataNode itemExtractTableNode = null;
        if (_curSelectedExtractItem != null)
            itemExtractTableNode = B1DataNodeHelper.GetItemExtractTableExtractNode(_curSelectedExtractItem.GetGrade(), _curSelectedExtractItem.GetGradePlusLevel());

        _popupCharInfoIendity.PopupItemExtractIdentity.ExtractItemNameLabel.IsVisible = (_curSelectedExtractItem != null);
        if (_curSelectedExtractItem != null)
        {
            _popupCharInfoIendity.PopupItemExtractIdentity.ExtractItemNameLabel.Text = _curSelectedExtractItem.GetItemFullName();
            _popupCharInfoIendity.PopupItemExtractIdentity.ExtractItemNameLabel.Color = B1GlobalHelper.GetItemNameColor(_curSelectedExtractItem.GetGrade());
        }

        if (_curSelectedExtractItem != null)
        {
            _popupCharInfoIendity.PopupItemExtractIdentity.ExtractItemIdentity.UpdateUI(_curSelectedExtractItem);            
        }            
        else
        {
            _popupCharInfoIendity.PopupItemExtractIdentity.ExtractItemIdentity.HideAll();
        }
            

        // Exactly one of the two check marks is visible at a time, and it mirrors the chosen price
        // type.
        _popupCharInfoIendity.PopupItemExtractIdentity.GoldExtractCheck.IsVisible = _curSelectedItemExtractTypeGold;
        _popupCharInfoIendity.PopupItemExtractIdentity.CashExtractCheck.IsVisible = !_curSelectedItemExtractTypeGold;

        // The list is rebuilt from scratch on each pass. It holds rows of up to two (item table
        // id, count) pairs for the virtualized scroll panel.
        _itemExtractResultItemInfoList.Clear();

        if (_curSelectedExtractItem != null)
        {
            B1DataNode itemEnchantTableIndexNode = B1DataNodeHelper.GetItemEnchantTableIndexNode(_curSelectedExtractItem.GetEnchantLinkId(), _curSelectedExtractItem.GetLevel());
            
            // The total is the accumulated exp needed to reach the current level plus the exp
            // already gained inside that level.
            int totalEnchantExp = B1DataNodeHelper.GetItemEnchantTableLevelUpExpAccum(itemEnchantTableIndexNode) + _curSelectedExtractItem.GetExp();

            int extractPercent = 0;
            if (_curSelectedItemExtractTypeGold)
                extractPercent = B1DataNodeHelper.GetItemExtractTableGoldExtractPercent(itemExtractTableNode);
            else
                extractPercent = B1DataNodeHelper.GetItemExtractTableCashExtractPercent(itemExtractTableNode);

            int[] resourceItemTypeList = B1DataNodeHelper.GetItemExtractTableResourceItemTypeList(itemExtractTableNode);
            // This stays -1 when the item's type is not in the table's resource type list, and it
            // is passed on unchanged to the exp item id lookup.
            int itemTypeIndex = -1;
            for (int i = 0; i < resourceItemTypeList.Length; ++i)
            {
                if (_curSelectedExtractItem.GetItemType() == resourceItemTypeList[i])
                {
                    itemTypeIndex = i;
                    break;
                }                    
            }

            // Results are packed two per row, so tempListIndex = resultItemCount / 2: entries 0
            // and 1 go to row 0, entries 2 and 3 to row 1, and so on.
            int maxResultItemCount = 2;
            int tempListIndex = 0;
            int resultItemCount = 0;
            
            uint[] expItemTableIdList = B1DataNodeHelper.GetItemExtractTableExpItemTableIdList(itemExtractTableNode, itemTypeIndex);
            // For example, 1000 total exp at 70% gives FloorToInt(1000 * 70 * 0.01f) = 700 exp to
            // hand back.
            int extractResultExp = Mathf.FloorToInt(totalEnchantExp * extractPercent * 0.01f);            
            // Walks the id list from last to first. Each step turns the remaining exp into whole
            // items of that entry and passes the remainder on. With 700 exp and powers [10, 100,
            // 500], index 2 gives 1 item (200 left), index 1 gives 2 items (0 left), and index 0
            // gives nothing.
            for (int i = expItemTableIdList.Length - 1; i >= 0; --i)
            {
                uint expItemTableId = expItemTableIdList[i];
                B1DataNode expItemNode = B1DataNodeHelper.GetItemNode(expItemTableId);
                int expItemPower = B1DataNodeHelper.GetItemTableItemPower1(expItemNode);

                // At the first list entry, if nothing has been produced yet and some exp is left
                // below that item's power, the exp is raised to one full item. For example, 30 exp
                // against a power of 50 still yields 1 item rather than none.
                if (i == 0 && _itemExtractResultItemInfoList.Count == 0 && extractResultExp > 0 && extractResultExp < expItemPower)
                    extractResultExp = expItemPower;
                    
                if (extractResultExp >= expItemPower)
                {
                    // The integer division gives the item count, and the modulo keeps the leftover
                    // for the next, lower-index entry.
                    int itemCount = extractResultExp / expItemPower;
                    extractResultExp = extractResultExp % expItemPower;

                    tempListIndex = resultItemCount / maxResultItemCount;
                    if (tempListIndex >= _itemExtractResultItemInfoList.Count)
                        _itemExtractResultItemInfoList.Add(new List<KeyValuePair<uint, int>>());

                    _itemExtractResultItemInfoList[tempListIndex].Add(new KeyValuePair<uint, int>(expItemTableId, itemCount));

                    ++resultItemCount;
                }
            }

            // This second enchant-table lookup is keyed by the item's enchant level, while the exp
            // lookup above uses GetLevel.
            B1DataNode enchantTableIndexNode = B1DataNodeHelper.GetItemEnchantTableIndexNode(_curSelectedExtractItem.GetEnchantLinkId(), _curSelectedExtractItem.GetEnchantLevel());
            
            int enchantResourceSlotCount = B1DataNodeHelper.GetItemEnchantTableResourceItemSlotCount();
            // Enchant resources are scanned slot by slot from last to first. They continue the
            // same row packing, so a row can mix an exp item and a resource.
            for (int i = enchantResourceSlotCount - 1; i >= 0; --i)
            {
                int resourceItemCount = B1DataNodeHelper.GetItemEnchantTableResourceItemCount(enchantTableIndexNode, i);

                int curItemCount = 0;
                // Sums 1..n, which is n(n+1)/2. For example, a resource count of 4 gives 1+2+3+4 =
                // 10.
                for (int j = 1; j <= resourceItemCount; ++j)
                {
                    curItemCount += j;
                }

                // For example, 10 at 70% floors to 7. Slots whose result floors to 0 are left out
                // of the list.
                int extractResultItemCount = Mathf.FloorToInt(curItemCount * extractPercent * 0.01f);

                if (extractResultItemCount > 0)
                {
                    tempListIndex = resultItemCount / maxResultItemCount;
                    if (tempListIndex >= _itemExtractResultItemInfoList.Count)
                        _itemExtractResultItemInfoList.Add(new List<KeyValuePair<uint, int>>());

                    uint itemTableId = B1DataNodeHelper.GetItemEnchantTableResourceItemTableId(enchantTableIndexNode, i);
                    _itemExtractResultItemInfoList[tempListIndex].Add(new KeyValuePair<uint, int>(itemTableId, extractResultItemCount));

                    ++resultItemCount;
                }
            }
        }

        // The panel scrolls to the top only when there are entries. Virtualize runs even with an
        // empty list, so old rows are replaced.
        if (_itemExtractResultItemInfoList.Count > 0)
            _popupCharInfoIendity.PopupItemExtractIdentity.ExtractResultScrollPanel.ScrollToTop();
        _popupCharInfoIendity.PopupItemExtractIdentity.ExtractResultScrollPanel.Virtualize(_itemExtractResultItemInfoList);

        string priceTypeIconName = "icon_gold";
        int currentPrice = 0;
        if (_curSelectedExtractItem != null)
        {
            if (_curSelectedItemExtractTypeGold)
            {
                priceTypeIconName = B1DataNodeHelper.GetItemExtractTableGoldIconName(itemExtractTableNode);
                currentPrice = B1DataNodeHelper.GetItemExtractTableGoldPrice(itemExtractTableNode);
                // Gold price = base + level * per-level + enchant level * per-enchant. For
                // example, 100 + 5 * 20 + 3 * 50 = 350. The cash price is the table's flat value.
                int priceByItemLevel = B1DataNodeHelper.GetItemExtractTableGoldPricePerLevel(itemExtractTableNode);
                int priceByEnchantLevel = B1DataNodeHelper.GetItemExtractTableGoldPricePerEnchantLevel(itemExtractTableNode);
                
                currentPrice += _curSelectedExtractItem.GetLevel() * priceByItemLevel;
                currentPrice += _curSelectedExtractItem.GetEnchantLevel() * priceByEnchantLevel;
            }
            else
            {
                priceTypeIconName = B1DataNodeHelper.GetItemExtractTableCashIconName(itemExtractTableNode);
                currentPrice = B1DataNodeHelper.GetItemExtractTableCashPrice(itemExtractTableNode);
            }
        }
        _popupCharInfoIendity.PopupItemExtractIdentity.ExtractPriceTypeIcon.SpriteName = priceTypeIconName;
        _popupCharInfoIendity.PopupItemExtractIdentity.ExtractPriceLabel.Text = currentPrice.ToString();
    }

    /// <summary>
    /// Toggles the extract selection. Clicking the selected item again deselects it. Any other item
    /// is taken only if its level is at least 2; otherwise the click changes nothing, but the tab
    /// is still redrawn.
    /// </summary>
    public void SelectItemExtractPopupResourceItem(B1UIInvenIdentity selectedInvenSlotIdentity)
    {        
        // This compares the item objects by reference.
        if (_curSelectedExtractItem == selectedInvenSlotIdentity.GetItem())
        {
            _curSelectedExtractItem.SetSelected(false);
            _curSelectedExtractItem = null;
            _curSelectedExtractItemIdentity.SetSelected(false);
        }
        else
        {            
            int minItemLevel = 2;
            if (selectedInvenSlotIdentity.GetItem().GetLevel() >= minItemLevel)
            {
                // Both the previous item and its inventory slot are unselected, so only one slot
                // shows as selected.
                if (_curSelectedExtractItem != null)
                {
                    _curSelectedExtractItem.SetSelected(false);
                    _curSelectedExtractItemIdentity.SetSelected(false);
                }
                _curSelectedExtractItem = selectedInvenSlotIdentity.GetItem();
                _curSelectedExtractItem.SetSelected(true);
                selectedInvenSlotIdentity.SetSelected(true);
                _curSelectedExtractItemIdentity = selectedInvenSlotIdentity;
            }
        }
        SetNeedUpdateUIItemExtractPopup(true);
        UpdateUIItemExtractPopup(true);
    }

    /// <summary>
    /// Does nothing when gold is already chosen, which avoids a redundant rebuild.
    /// </summary>
    public void OnClickExtractPopupGoldExtractCheck()
    {
        if (_curSelectedItemExtractTypeGold == true)
            return;

        _curSelectedItemExtractTypeGold = true;

        SetNeedUpdateUIItemExtractPopup(true);
        UpdateUIItemExtractPopup(true);
    }

    /// <summary>
    /// Does nothing when cash is already chosen.
    /// </summary>
    public void OnClickExtractPopupCashExtractCheck()
    {
        if (_curSelectedItemExtractTypeGold == false)
            return;

        _curSelectedItemExtractTypeGold = false;

        SetNeedUpdateUIItemExtractPopup(true);
        UpdateUIItemExtractPopup(true);
    }

    public void OnClickExtractPopupExtract()
    {
        // Without a selection, shows an OK-only notice built from system message ids instead of
        // sending a request.
        if (_curSelectedExtractItem == null)
        {
            string title = B1DataNodeHelper.GetSystemMessage(713);
            string message = B1DataNodeHelper.GetSystemMessage(841);
            string ok = B1DataNodeHelper.GetSystemMessage(103);

            B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, message, ok, null);
            return;
        }

        RequestItemExtract();
    }

    public void RequestItemExtract()
    {
        // Input on popups is blocked before the request. On success it is released in
        // ItemExtractResultDelay. On a network error it is released here and a retry notice is
        // offered. On other errors it is released after loading is hidden.
        B1LobbyManager.Instance.PopupEventBlock(true);
        MonoSingleton<B1GameClient>.Instance.TryItemExtract(_curSelectedExtractItem, _curSelectedItemExtractTypeGold, (B1GameResultCode result) =>
        {
            if (result == B1GameResultCode.Success)
            {
                // The effect instance is created once and then reused. It is kept in
                // _enchantEffectObject1, which the evolve coroutine below also reads.
                if (_enchantEffectObject1 == null)
                {
                    GameObject enchantEffect = B1LobbyManager.Instance._Enchant_Effect;
                    if (enchantEffect != null)
                        _enchantEffectObject1 = GameObject.Instantiate(B1LobbyManager.Instance._Enchant_Effect);
                }

                if (_enchantEffectObject1 != null)
                {
                    dfGUIManager manager = _popupCharInfoIendity.PopupItemExtractIdentity.ExtractItemIdentity.Icon.GetManager();
                    // Converts the centre of the extract item's icon to a world point so the
                    // effect plays over that icon.
                    Vector3 screenPos = manager.GUICenterToWorldPoint(_popupCharInfoIendity.PopupItemExtractIdentity.ExtractItemIdentity.Icon);
                    _enchantEffectObject1.transform.position = screenPos;
                    _enchantEffectObject1.SetActive(true);

                    // The wait defaults to 1 second. With a SkeletonAnimation it becomes the first
                    // animation's duration divided by timeScale; for example, 1.5 s at timeScale 2
                    // gives 0.75 s.
                    float playTime = 1.0f;
                    var skeletonAnimation = B1ObjectHelper.GetSafeComponent<Spine.Unity.SkeletonAnimation>(_enchantEffectObject1);
                    if (skeletonAnimation != null)
                    {
                        skeletonAnimation.state.SetAnimation(0, skeletonAnimation.AnimationName, false);
                        playTime = skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).Animations.Items[0].Duration / skeletonAnimation.timeScale;
                    }

                    // play sound
                    MonoSingleton<B1SoundManager>.Instance.PlaySound("ItemEnchant");

                    B1LobbyManager.Instance.StartCoroutine(ItemExtractResultDelay(playTime));
                }
            }
            else if (result == B1GameResultCode.NetworkError)
            {
                B1LobbyManager.Instance.PopupEventBlock(false);
                // Passing RequestItemExtract as the callback lets the notice resend the same
                // request with the current selection.
                B1LobbyManager.Instance.OpenPopupNotice(result, RequestItemExtract);
            }
            else
            {
                B1LobbyManager.Instance.LoadingActive(false);
                B1LobbyManager.Instance.PopupEventBlock(false);
                B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
            }
        });
    }

    /// <summary>
    /// Runs after the success effect. It unblocks input, hides the effect, marks upgrade notices
    /// and the inventory for refresh, and redraws. Then it clears the selection and rebuilds the
    /// extract tab before showing the completion notice.
    /// </summary>
    public IEnumerator ItemExtractResultDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        B1LobbyManager.Instance.PopupEventBlock(false);
        if (_enchantEffectObject1 != null)
            _enchantEffectObject1.SetActive(false);

        MonoSingleton<B1GameClient>.Instance.ItemInven.NeedRefreshItemUpgradeNotice();
        MonoSingleton<B1GameClient>.Instance.CharInven.NeedRefreshUpgradeNotice(true, true);
        B1LobbyManager.Instance.UpdateUILobby();
        SetNeedUpdateUIInventory(true);
        UpdateUI();

        _curSelectedExtractItem = null;
        _curSelectedExtractItemIdentity = null;
        SetNeedUpdateUIItemExtractPopup(true);
        UpdateUIItemExtractPopup(true);

		UpdateQuestProgress();

        B1LobbyManager.Instance.SelectedCharacter.SetActive(false);

        string title = B1DataNodeHelper.GetSystemMessage(713);
        string desc = B1DataNodeHelper.GetSystemMessage(842);
        string ok = B1DataNodeHelper.GetSystemMessage(103);

        B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, ok, null);
    }
    #endregion

    

    #region already have function...
    /// <summary>
    /// Opens the named popup after the delay and then turns the blind overlay off.
    /// </summary>
    public IEnumerator DelayOpenPopup(string PopupName, float delay)
    {
        yield return new WaitForSeconds(delay);
        B1LobbyManager.Instance.OpenPopup(PopupName);
        B1LobbyManager.Instance.BlindPopupAcitve(false);
    }

    public IEnumerator DelayPopupEventBlock(bool visible, float delay)
    {
        yield return new WaitForSeconds(delay);
        B1LobbyManager.Instance.PopupEventBlock(visible);
    }

    /// <summary>
    /// Waits for the animation currently on track 0 of the shared effect object, scaled by
    /// timeScale, or no time if there is no effect object. It then clears the evolve resources and
    /// marks several panels dirty, so that the single UpdateUI call redraws them.
    /// </summary>
    IEnumerator ItemEvolveResultDelay()
    {
        float delay = 0.0f;
        if (_enchantEffectObject1 != null)
        {
            var skeletonAnimation = B1ObjectHelper.GetSafeComponent<Spine.Unity.SkeletonAnimation>(_enchantEffectObject1);
            delay = skeletonAnimation.state.GetCurrent(0).Animation.Duration / skeletonAnimation.timeScale;
        }

        yield return new WaitForSeconds(delay);

        B1LobbyManager.Instance.PopupEventBlock(false);
        if (_enchantEffectObject1 != null)
            _enchantEffectObject1.SetActive(false);

        _evolveResourceItemList.Clear();
        SetNeedUpdateUIItemEvolvePopup(true);
        UpdateUIItemEvolvePopup();

        if (B1LobbyManager.Instance.SelectedCharacter != null)
        {
            var lobbyPlayer = B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(B1LobbyManager.Instance.SelectedCharacter);
            lobbyPlayer.UpdateStatus();
        }

        SetNeedUpdateUIPopupItemInfo(true);
        SetNeedUpdateUIInventory(true);
        SetNeedUpdateUIDetailInfo(true);

        SetNeedUpdateUIChar(true);

        UpdateUI();

        B1LobbyManager.Instance.SelectedCharacter.SetActive(false);

        // 캐릭터 갯수에 영향주니까 로비 업데이트
        B1LobbyManager.Instance.UpdateUILobby();

		UpdateQuestProgress();

        // 승급 레벨 달성 시 해당 캐릭터 공지 표시하도록 함
        B1LobbyTeam lobbyTeam = B1LobbyManager.Instance.GetLobby("Hero") as B1LobbyTeam;
        lobbyTeam.SetNeedUpdateUINotice(true);
        lobbyTeam.UpdateUINotice();
    }

    public bool GetNeedUpdateUIPopupItemInfo()
    {
        return _needUpdateUIPopupItemInfo;
    }

    public void SetNeedUpdateUIPopupItemInfo(bool needUpdate)
    {
        _needUpdateUIPopupItemInfo = needUpdate;
    }

    /// <summary>
    /// Redraws only when the item sub-popup has been created and its dirty flag is set.
    /// </summary>
    public void UpdateUIPopupItemInfo()
    {
        if (_popupCharInfoIendity.PopupItemIdentity == null)
            return;

        if (GetNeedUpdateUIPopupItemInfo() == false)
            return;

        SetNeedUpdateUIPopupItemInfo(false);

        _popupCharInfoIendity.PopupItemIdentity.UpdateUI(B1LobbyManager.Instance.SelectedItemObjet, B1LobbyManager.Instance.SelectedCharacterID);
    }

    /// <summary>
    /// The first call loads the Popup_Item prefab from Resources, applies the resolution step, adds
    /// it to the panel at 640x1060, and shows it one frame later through a coroutine. Later calls
    /// show it at once.
    /// </summary>
    void OpenItemInfoCenter()
    {
        if (_popupCharInfoIendity.PopupItemIdentity == null)
        {
            dfGUIManager manager = B1LobbyManager.Instance.GetPopupGUIManager().GetComponent<dfGUIManager>();

            UnityEngine.Object go = Resources.Load("Prefabs/Popup_Item");
            GameObject uiInfo = go as GameObject;
            dfControl objCtrl = uiInfo.GetComponent<dfControl>();
            objCtrl.IsVisible = false;

            manager.ResolutionPerform(objCtrl);

            objCtrl = _popupCharInfoIendity.Panel.AddPrefab(uiInfo, Vector3.zero, 640f, 1060f);
            _popupCharInfoIendity.PopupItemIdentity = objCtrl.GetComponent<B1UIPopupItemIdentity>();

            B1LobbyManager.Instance.StartCoroutine(OpenItemInfoCenterInternalCotoutine());
        }
        else
        {
            OpenItemInfoCenterInternal();
        }
    }

    IEnumerator OpenItemInfoCenterInternalCotoutine()
    {
        yield return null;
        OpenItemInfoCenterInternal();
    }

    /// <summary>
    /// Hides the lobby character model while the item popup is shown, then forces the popup to
    /// redraw.
    /// </summary>
    void OpenItemInfoCenterInternal()
    {
        B1LobbyManager.Instance.SelectedCharacter.SetActive(false);
        _popupCharInfoIendity.PopupItemIdentity.gameObject.SetActive(true);
        _popupCharInfoIendity.PopupItemIdentity.Panel.IsVisible = true;
        SetNeedUpdateUIPopupItemInfo(true);
        UpdateUIPopupItemInfo();
    }

    /// <summary>
    /// Deactivates the selected character one frame after this call.
    /// </summary>
    public void DeactiveCurrentCharacterCoroutine()
    {
        B1LobbyManager.Instance.StartCoroutine(CurCharacterDeactive());
    }

    public IEnumerator CurCharacterDeactive()
    {
        yield return null;
        B1LobbyManager.Instance.SelectedCharacter.SetActive(false);
    }
    
    public IEnumerator CloseItemInfoCenterDelay(bool charVisible)
    {
        yield return null;
        CloseItemInfoCenter(charVisible);
    }

    /// <summary>
    /// Brings the character back only when asked and when the item popup was actually active.
    /// Closing an already-hidden popup therefore leaves the model hidden.
    /// </summary>
    void CloseItemInfoCenter(bool charVisible)
    {
        if (_popupCharInfoIendity.PopupItemIdentity == null)
            return;

        if (charVisible && _popupCharInfoIendity.PopupItemIdentity.gameObject.activeSelf)
        {
            B1LobbyManager.Instance.SelectedCharacter.SetActive(true);
        }

        _popupCharInfoIendity.PopupItemIdentity.gameObject.SetActive(false);
    }
    #endregion

    #region Inventory...
    /// <summary>
    /// Marks the inventory dirty only when the state actually changes.
    /// </summary>
    void SetInvenState(InvenState invenState)
    {
        if (_curInvenState != invenState)
        {
            _curInvenState = invenState;
            SetNeedUpdateUIInventory(true);
        }
    }

    /// <summary>
    /// Marks the inventory dirty only when the category actually changes.
    /// </summary>
    void SetInvenCategory(InvenCategory invenCategory)
    {
        if (_curInvenCategory != invenCategory)
        {
            _curInvenCategory = invenCategory;
            SetNeedUpdateUIInventory(true);
        }
    }

    /// <summary>
    /// Setting the flag to true also marks the bottom category dirty. Setting it to false leaves
    /// the bottom category's flag as it is.
    /// </summary>
    public void SetNeedUpdateUIInventory(bool needUpdateUIInventory)
    {
        _needUpdateUIInventory = needUpdateUIInventory;
        if (needUpdateUIInventory)
            SetNeedUpdateUIBottomCategory(true);
    }

    public bool GetNeedUpdateUIInventory()
    {
        return _needUpdateUIInventory;
    }

    /// <summary>
    /// These are plain get/set pairs for per-panel dirty flags. Setting a flag does not redraw
    /// anything by itself.
    /// </summary>
    public void SetNeedUpdateUIItemLevelUpPopup(bool needUpdate)
    {
        _needUpdateUIItemLevelUpPopup = needUpdate;
    }

    public bool GetNeedUpdateUIItemLevelUpPopup()
    {
        return _needUpdateUIItemLevelUpPopup;
    }

    public void SetNeedUpdateUIChar(bool needUpdate)
    {
        _needUpdateUIChar = needUpdate;
    }

    public bool GetNeedUpdateUIChar()
    {
        return _needUpdateUIChar;
    }

    public void SetNeedUpdateUIItemComposePopup(bool needUpdate)
    {
        _needUpdateUIItemComposePopup = needUpdate;
    }

    public bool GetNeedUpdateUIItemComposePopup()
    {
        return _needUpdateUIItemComposePopup;
    }

    #endregion
}
