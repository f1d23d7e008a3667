/*
 * Drives the hero growth popups inside the character info popup: the enchant result, evolve and
 * level-up. The evolve and level-up popups are loaded from Resources the first time they open and
 * added to the info panel. The first time, they are filled one frame later; when reused, they are
 * filled at once. While filling, the bottom area switches to the inventory in a matching state.
 * Every popup redraw is gated by a need-update flag that its Set method raises and its Update
 * method clears. A confirm tap blocks popup input and sends the request to B1GameClient. The
 * callback then either refreshes the lobby, inventory, detail and quest views, for evolve after a
 * Spine effect's length in a coroutine, or shows a notice whose retry sends the request again on
 * NetworkError.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class B1PopupCharInfo : B1PopupBase
{
    /// <summary>
    /// Waits delay seconds so the first effect can play, then releases both input blocks, hides
    /// that effect and rebuilds every view touched by the new enchant level before playing the
    /// success effect. The inventory, char and detail flags are all raised before the single
    /// UpdateUI call, so one pass redraws them together.
    /// </summary>
    public IEnumerator CharEnchantResultDelay(float delay)
    {
        // Animation 이 끝날 때 까지 잠시 대기

        yield return new WaitForSeconds(delay);

        // Both the lobby-wide block and the popup block are lifted here, so input blocked before
        // the wait stays blocked until the delay has passed.
        B1LobbyManager.Instance.EventBlock(false);
        B1LobbyManager.Instance.PopupEventBlock(false);

        // _enchantEffectObject1 is the same effect object that OnClickCharEvolve creates; it is
        // only hidden, not destroyed, so the next request reuses the instance.
        if (_enchantEffectObject1 != null)
            _enchantEffectObject1.SetActive(false);

        // 1. 왼쪽 아래 캐릭터 뽑기
        if (B1LobbyManager.Instance.SelectedCharacter != null)
            B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(B1LobbyManager.Instance.SelectedCharacter).UpdateStatus();


        // 2. 로비 하단 UI 강제 재 계산
        B1LobbyManager.Instance.UpdateUILobby();

        // 3. 인벤토리 재계산
        SetNeedUpdateUIInventory(true);

        // 4. 캐릭터 자세히보기
        SetNeedUpdateUIChar(true);

        // 5. 상세 정보
        SetNeedUpdateUIDetailInfo(true);

        // 6. 한번에 갱신
        UpdateUI();

        // 7. 업데이트 플래그 켜기
        SetNeedUpdateUICharEnchantPopup(true);
        UpdateUICharEnchantPopup();

        UpdateQuestProgress();

        // GUIToWorldPoint with 0.5, 0.5 converts the middle of the enchant popup's CharPos control
        // to world space. That point goes to SetHeroPosition with the enchanted character's table
        // id.
        var charPos = _popupCharInfoIendity.PopupCharEnchantIdentity.CharPos.GetManager().GUIToWorldPoint(_popupCharInfoIendity.PopupCharEnchantIdentity.CharPos, 0.5f, 0.5f);
        B1LobbyUIHelper.SetHeroPosition(charPos, _popupCharInfoIendity.PopupCharEnchantIdentity.CharPos
        , _curSelectedEnchantCharacterData.GetTableId()
        , "GUIPopupOverlap", "Walk");

        // 강화 후 이펙터
        if (_enchantEffectObject2 == null)
        {
            // The success effect is instantiated once from the lobby manager's
            // EnchantSuccessEffect prefab and kept in _enchantEffectObject2. With no prefab set,
            // no effect plays and EnchatResultEffectEnd is never started.
            GameObject prefab = B1LobbyManager.Instance.EnchantSuccessEffect;
            if (prefab != null)
                _enchantEffectObject2 = GameObject.Instantiate<GameObject>(B1LobbyManager.Instance.EnchantSuccessEffect);
        }

        if (_enchantEffectObject2 != null)
        {
            var destManager = _popupCharInfoIendity.PopupCharEnchantIdentity.GreateSuccessDescLabel.GetManager();

            // The effect is centered on the great-success label and lifted by 70% of the resource
            // slot parent's height; for example, a parent 100 units high gives an offset of (0,
            // 70).
            var pos = destManager.GUICenterToWorldPoint
            (_popupCharInfoIendity.PopupCharEnchantIdentity.GreateSuccessDescLabel
            , new Vector2(0, _popupCharInfoIendity.PopupCharEnchantIdentity.EnchantResourceItemSlotControl.Parent.Height * 0.70f));
            _enchantEffectObject2.transform.position = pos;
            _enchantEffectObject2.SetActive(true);
            // delayToHurry starts at one second and is replaced by the skeleton data's first
            // animation length divided by the playback time scale. A 1.5 second clip at timeScale
            // 0.5 makes the end coroutine wait 3 seconds.
            float delayToHurry = 1f;
            Spine.Unity.SkeletonAnimation skeletonAnimation = B1ObjectHelper.GetSafeComponent<Spine.Unity.SkeletonAnimation>(_enchantEffectObject2);
            if (skeletonAnimation != null)
            {
                // Track 0 plays the component's AnimationName once (loop false), so the effect
                // does not repeat while the end coroutine waits.
                skeletonAnimation.state.SetAnimation(0, skeletonAnimation.AnimationName, false);
                delayToHurry = skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).Animations.Items[0].Duration / skeletonAnimation.timeScale;
            }
            MonoSingleton<B1SoundManager>.Instance.PlaySound("Levelup");
            // Started on the lobby manager rather than on this popup, so the wait goes on even if
            // this popup's object is deactivated; Unity stops coroutines along with the behaviour
            // that started them.
            B1LobbyManager.Instance.StartCoroutine(EnchatResultEffectEnd(delayToHurry));
        }
    }

    /// <summary>
    /// Toggles one inventory slot in or out of _CharEnchantResourceItemList, the enchant material
    /// list. Nothing happens without an enchant character, for an empty slot, or for an item whose
    /// type differs from the hero table's enchant resource type.
    /// </summary>
    public void SelectCharEnchantPopupResourceItemSlot(B1UIInvenIdentity selectedInvenSlotIdentity)
    {
        if (_curSelectedEnchantCharacterData == null)
            return;

        var neededResourceItemType = B1DataNodeHelper.GetCharacterTableEnchantResourceItemType(_curSelectedEnchantCharacterData.GetTableId());
        var selectedItemData = selectedInvenSlotIdentity.GetItem();
        if (selectedItemData == null)
            return;
        if (neededResourceItemType != selectedItemData.GetItemType())
            return;

        // At max enchant level no material can be chosen. A hero still below its max grade gets
        // the enchant-level-max notice; a hero also at max grade gets the grade-max notice.
        if (_curSelectedEnchantCharacterData.GetEnchantLevel() >= _curSelectedEnchantCharacterData.GetMaxEnchantLevel())
        {
            if (_curSelectedEnchantCharacterData.GetGrade() < _curSelectedEnchantCharacterData.GetMaxGrade())
                B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Char_Enchant_EnchantLevelMax, null);
            else
                B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Char_Evolve_GradeMax, null);
            return;
        }

        B1UIInvenIdentity selectedSlotData = null;
        // The list is scanned for the slot's item with ==. A match means the item was chosen
        // before, so it is deselected on both the item data and the slot and removed, and the scan
        // stops at that first match.
        for (int i = 0; i < _CharEnchantResourceItemList.Count; ++i)
        {
            if (_CharEnchantResourceItemList[i] == selectedInvenSlotIdentity.GetItem())
            {
                selectedSlotData = selectedInvenSlotIdentity;
                selectedSlotData.GetItem().SetSelected(false);
                selectedSlotData.SetSelected(false);
                _CharEnchantResourceItemList.RemoveAt(i);
                break;
            }
        }

        // A new item is added only while the list is shorter than the enchant slot panel array;
        // with 4 panels and 4 chosen items, the tap returns before any redraw.
        if (selectedSlotData == null)
        {
            if (_CharEnchantResourceItemList.Count < _popupCharInfoIendity.PopupCharEnchantIdentity.EnchantResourceItemSlotPanelList.Length)
            {
                selectedInvenSlotIdentity.GetItem().SetSelected(true);
                selectedInvenSlotIdentity.SetSelected(true);
                _CharEnchantResourceItemList.Add(selectedInvenSlotIdentity.GetItem());
            }
            else
            {
                return;
            }
        }
        // Only an add or a remove reaches this point, so the popup redraws after every change to
        // the list.
        SetNeedUpdateUICharEnchantPopup(true);
        UpdateUICharEnchantPopup();
    }
    /// <summary>
    /// Need-update flag for the evolve popup; UpdateUICharEvolvePopup draws only while it is true
    /// and lowers it first.
    /// </summary>
    public bool GetNeedUpdateUICharEvolvePopup() { return _needUpdateUICharEvolvePopup; }
    public void SetNeedUpdateUICharEvolvePopup(bool needUpdateUICharEvolvePopup) { _needUpdateUICharEvolvePopup = needUpdateUICharEvolvePopup; }

    /// <summary>
    /// Opens the evolve popup only for a selected hero at max enchant level and below max grade.
    /// The grade check runs first, so a hero at max grade sees the grade-max notice whatever its
    /// enchant level.
    /// </summary>
    public void OnClickOpenCharEvolvePopup()
    {
        if (B1LobbyManager.Instance.SelectedCharacter == null)
            return;

        // The character data is looked up by SelectedCharacterID in the client's character
        // inventory, while the guard above only tests the SelectedCharacter object.
        var selectedCharacterData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(B1LobbyManager.Instance.SelectedCharacterID);
        if (selectedCharacterData.GetGrade() >= selectedCharacterData.GetMaxGrade())
        {
            B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Char_Evolve_GradeMax, null);
            return;
        }
        if (selectedCharacterData.GetEnchantLevel() < selectedCharacterData.GetMaxEnchantLevel())
        {
            B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Char_Evolve_NotEnchantLevelMax, null);
            return;
        }
        OpenCharEvolvePopup();
    }
    /// <summary>
    /// Creates the evolve popup on first use. The Popup_CharEvolve prefab is loaded from Resources,
    /// its root control is set invisible and passed through the popup GUI manager's
    /// ResolutionPerform, and it is added to the info panel at the origin with a 640 by 1060 size.
    /// Later calls find PopupCharEvolveIdentity already set and fill it at once.
    /// </summary>
    protected void OpenCharEvolvePopup()
    {
        if (_popupCharInfoIendity.PopupCharEvolveIdentity == null)
        {
            var guiManager = B1LobbyManager.Instance.GetPopupGUIManager().GetComponent<dfGUIManager>();
            var prefab = Resources.Load("Prefabs/Popup_CharEvolve") as GameObject;
            var control = prefab.GetComponent<dfControl>();
            control.IsVisible = false;
            guiManager.ResolutionPerform(control);
            control = _popupCharInfoIendity.Panel.AddPrefab(prefab, Vector3.zero, 640f, 1060f);
            _popupCharInfoIendity.PopupCharEvolveIdentity = control.GetComponent<B1UIPopupCharEvolveIdentity>();

            // On first creation the fill runs one frame later through the coroutine below, started
            // on the lobby manager; a reused popup is filled in the same frame.
            B1LobbyManager.Instance.StartCoroutine(OpenCharEvolvePopupInternalCoroutine());
        }
        else
        {
            OpenCharEvolvePopupInternal();
        }
    }
    private IEnumerator OpenCharEvolvePopupInternalCoroutine()
    {
        // yield return null resumes on the next frame, then the normal fill runs.
        yield return null;
        OpenCharEvolvePopupInternal();
    }
    /// <summary>
    /// Places the hero model on CharPos, caches the hero as _curSelectedEvolveCharacterData, and
    /// switches the bottom area to the inventory in the IS_CharEvolve state before redrawing it.
    /// The data must be cached before the forced UpdateUICharEvolvePopup at the end, because that
    /// method returns early while it is null.
    /// </summary>
    private void OpenCharEvolvePopupInternal()
    {
        var charPos = _popupCharInfoIendity.PopupCharEvolveIdentity.CharPos.GetManager().GUIToWorldPoint(_popupCharInfoIendity.PopupCharEvolveIdentity.CharPos, 0.5f, 0.5f);
        B1LobbyUIHelper.SetHeroPosition(charPos, _popupCharInfoIendity.PopupCharEvolveIdentity.CharPos
        , B1LobbyManager.Instance.SelectedCharacterID
        , "GUIPopupOverlap", "Walk");

        _curSelectedEvolveCharacterData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(B1LobbyManager.Instance.SelectedCharacterID);

        SetBottomCategory(BottomCategory.BC_Inventory);
        SetInvenState(InvenState.IS_CharEvolve);

        UpdateUIInventory();
        UpdateUIBottom();
        // Activating the GameObject and making the panel visible undoes the invisible state the
        // prefab's control was given at creation.
        _popupCharInfoIendity.PopupCharEvolveIdentity.gameObject.SetActive(true);
        _popupCharInfoIendity.PopupCharEvolveIdentity.PopupPanel.IsVisible = true;
        SetNeedUpdateUICharEvolvePopup(true);
        UpdateUICharEvolvePopup();
    }
    /// <summary>
    /// _curSelectedEvolveCharacterData is cleared even when the popup is already hidden, so a later
    /// redraw of it does nothing. The inventory returns to IS_Normal and the char view is redrawn
    /// only when the popup was showing.
    /// </summary>
    public void CloseCharEvolvePopup()
    {
        if (_popupCharInfoIendity.PopupCharEvolveIdentity == null)
            return;

        _curSelectedEvolveCharacterData = null;
        if (_popupCharInfoIendity.PopupCharEvolveIdentity.gameObject.activeSelf)
        {
            _popupCharInfoIendity.PopupCharEvolveIdentity.gameObject.SetActive(false);
            SetInvenState(InvenState.IS_Normal);
            SetNeedUpdateUIChar(true);
            UpdateUI();
        }
    }
    /// <summary>
    /// Redraws the evolve popup when its need-update flag is set. The flag is cleared before the
    /// null check, so a redraw asked for without a selected hero is dropped rather than kept for
    /// later.
    /// </summary>
    public void UpdateUICharEvolvePopup()
    {
        if (!GetNeedUpdateUICharEvolvePopup())
            return;

        SetNeedUpdateUICharEvolvePopup(false);

        if (_curSelectedEvolveCharacterData == null)
            return;

        // 캐릭터 정보
        _popupCharInfoIendity.PopupCharEvolveIdentity.CharName.Text = B1StringHelper.CharacterNameString(_curSelectedEvolveCharacterData.GetTableId());
        _popupCharInfoIendity.PopupCharEvolveIdentity.CharGrade.SpriteName = B1GlobalStaticValue.GetIconCharacterGradeSpriteName(_curSelectedEvolveCharacterData.GetGrade());

        var curCharEnchantLevel = _curSelectedEvolveCharacterData.GetEnchantLevel();
        var curCharGrade = _curSelectedEvolveCharacterData.GetGrade();
        var maxCharGrade = _curSelectedEvolveCharacterData.GetMaxGrade();
        // nextCharGrade stops at maxCharGrade: grade 3 of 5 gives 4, and grade 5 of 5 gives 5,
        // which sends the code into the MAX branch below.
        var nextCharGrade = Mathf.Min(curCharGrade + 1, maxCharGrade); // maxCharGrade + 1 는 안됨

        B1DataNode chrEvolveTable = B1DataNodeHelper.GetCharacterEvolveTable();
        
        // Go by the arguments, not the names: curChrEvolveNode is the evolve row for nextCharGrade
        // at enchant level 0, and nextChrEvolveNode is the row for the current grade and enchant
        // level. For grade 3 at enchant 10 with max 5, these are rows (4, 0) and (3, 10).
        B1DataNode curChrEvolveNode = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(chrEvolveTable, nextCharGrade, 0);
        B1DataNode nextChrEvolveNode = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(chrEvolveTable, curCharGrade, curCharEnchantLevel);
        
        if (nextCharGrade > curCharGrade)
        {
            // The current percent comes from the current grade's row and the next percent from the
            // next grade's row. One pair of strings fills the attack, armor and HP lines alike.
            var curPowerupPercent = B1DataNodeHelper.GetCharacterEvolveTablePowerUpPercent(nextChrEvolveNode);
            var nextPowerupPercent = B1DataNodeHelper.GetCharacterEvolveTablePowerUpPercent(curChrEvolveNode);
            string curPowerupPercentString = B1StringHelper.StrBuilder.Append(curPowerupPercent).Append("%").ToString();
            string nextPowerupPercentString = B1StringHelper.StrBuilder.Append(nextPowerupPercent).Append("%").ToString();
            // Each grade string puts an icon_itemgrade sprite tag before the grade number, so the
            // labels show the icon followed by, say, 3 and 4.
            string curGradeString = B1StringHelper.StrBuilder.Append("[sprite icon_itemgrade]").Append(curCharGrade).ToString();
            string nextGradeString = B1StringHelper.StrBuilder.Append("[sprite icon_itemgrade]").Append(nextCharGrade).ToString();
            // 강화 후 능력치 증가분
            string grateSuccessStr = B1DataNodeHelper.GetSystemMessage(1230);

            string systemAtk = B1DataNodeHelper.GetSystemMessage(1206);
            string systemArmor = B1DataNodeHelper.GetSystemMessage(1207);
            string systemHp = B1DataNodeHelper.GetSystemMessage(1208);

            _popupCharInfoIendity.PopupCharEvolveIdentity.CharGradeTitleLabel.Text = grateSuccessStr;
            _popupCharInfoIendity.PopupCharEvolveIdentity.CharGradeCurrentLabel.Text = curGradeString;
            _popupCharInfoIendity.PopupCharEvolveIdentity.CharGradeNextLabel.Text = nextGradeString;
            _popupCharInfoIendity.PopupCharEvolveIdentity.AtkTitleLabel.Text = systemAtk;
            _popupCharInfoIendity.PopupCharEvolveIdentity.AtkCurrentLabel.Text = curPowerupPercentString;
            _popupCharInfoIendity.PopupCharEvolveIdentity.AtkNextLabel.Text = nextPowerupPercentString;
            _popupCharInfoIendity.PopupCharEvolveIdentity.ArmorTitleLabel.Text = systemArmor;
            _popupCharInfoIendity.PopupCharEvolveIdentity.ArmorCurrentLabel.Text = curPowerupPercentString;
            _popupCharInfoIendity.PopupCharEvolveIdentity.ArmorNextLabel.Text = nextPowerupPercentString;
            _popupCharInfoIendity.PopupCharEvolveIdentity.HPTitleLabel.Text = systemHp;
            _popupCharInfoIendity.PopupCharEvolveIdentity.HPCurrentLabel.Text = curPowerupPercentString;
            _popupCharInfoIendity.PopupCharEvolveIdentity.HPNextLabel.Text = nextPowerupPercentString;
        }
        else
        {
            // At max grade only the current percent is shown, and every next label, the grade one
            // included, reads MAX.
            var curPowerupPercent = B1DataNodeHelper.GetCharacterEvolveTablePowerUpPercent(nextChrEvolveNode);
            string curPowerupPercentString = B1StringHelper.StrBuilder.Append(curPowerupPercent).Append("%").ToString();
            string nextPowerupPercentString = "MAX";

            string grateSuccessStr = B1DataNodeHelper.GetSystemMessage(1230);
            string systemAtk = B1DataNodeHelper.GetSystemMessage(1206);
            string systemArmor = B1DataNodeHelper.GetSystemMessage(1207);
            string systemHp = B1DataNodeHelper.GetSystemMessage(1208);
            string curGradeString = B1StringHelper.StrBuilder.Append("[sprite icon_itemgrade]").Append(_curSelectedEvolveCharacterData.GetGrade()).ToString();

            _popupCharInfoIendity.PopupCharEvolveIdentity.CharGradeTitleLabel.Text = grateSuccessStr;
            _popupCharInfoIendity.PopupCharEvolveIdentity.CharGradeCurrentLabel.Text = curGradeString;
            _popupCharInfoIendity.PopupCharEvolveIdentity.CharGradeNextLabel.Text = nextPowerupPercentString;
            _popupCharInfoIendity.PopupCharEvolveIdentity.AtkTitleLabel.Text = systemAtk;
            _popupCharInfoIendity.PopupCharEvolveIdentity.AtkCurrentLabel.Text = curPowerupPercentString;
            _popupCharInfoIendity.PopupCharEvolveIdentity.AtkNextLabel.Text = nextPowerupPercentString;
            _popupCharInfoIendity.PopupCharEvolveIdentity.ArmorTitleLabel.Text = systemArmor;
            _popupCharInfoIendity.PopupCharEvolveIdentity.ArmorCurrentLabel.Text = curPowerupPercentString;
            _popupCharInfoIendity.PopupCharEvolveIdentity.ArmorNextLabel.Text = nextPowerupPercentString;
            _popupCharInfoIendity.PopupCharEvolveIdentity.HPTitleLabel.Text = systemHp;
            _popupCharInfoIendity.PopupCharEvolveIdentity.HPCurrentLabel.Text = curPowerupPercentString;
            _popupCharInfoIendity.PopupCharEvolveIdentity.HPNextLabel.Text = nextPowerupPercentString;
        }

        // 강화하는데 필요한 재화
        {
            // One pass per entry of EvolveResourceItemSlotList. An empty entry is filled from the
            // matching panel: the panel's first child control is reused when present; otherwise
            // the slot template is added to the panel and moved onto the panel's position. The
            // result is cached in the list, so later redraws skip this step.
            for (int i = 0; i < _popupCharInfoIendity.PopupCharEvolveIdentity.EvolveResourceItemSlotList.Length; ++i)
            {
                var resourceItemSlot = _popupCharInfoIendity.PopupCharEvolveIdentity.EvolveResourceItemSlotList[i];
                if (resourceItemSlot == null)
                {
                    var panelControl = _popupCharInfoIendity.PopupCharEvolveIdentity.EvolveResourceItemSlotPanelList[i];
                    if (panelControl.Controls.Count <= 0)
                    {
                        var control = panelControl.AddPrefab(_popupCharInfoIendity.PopupCharEvolveIdentity.EvolveResourceItemSlotControl.gameObject);
                        resourceItemSlot = ((dfControl)control).GetComponent<B1UIEnchantResourceItemSlotIdentity>();
                        resourceItemSlot.transform.position = panelControl.transform.position;
                        _popupCharInfoIendity.PopupCharEvolveIdentity.EvolveResourceItemSlotList[i] = resourceItemSlot;
                    }
                    else
                    {
                        resourceItemSlot = ((dfControl)panelControl.Controls[0]).GetComponent<B1UIEnchantResourceItemSlotIdentity>();
                        _popupCharInfoIendity.PopupCharEvolveIdentity.EvolveResourceItemSlotList[i] = resourceItemSlot;
                    }
                }

                // Material i is read from curChrEvolveNode, the next-grade row, so at max grade
                // the slots show the max grade row's materials. A table id of 0 means that place
                // holds no material, and its slot is hidden.
                var itemTableId = B1DataNodeHelper.GetCharacterEvolveTableResourceItemTableID(curChrEvolveNode, i);
                if (itemTableId != 0)// 비어있으면 채워준다.
                {
                    var ownedStackableItem = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(itemTableId);
                    var needStackCount = B1DataNodeHelper.GetCharacterEvolveTableResourceItemStackCount(curChrEvolveNode, i);

                    // An owned stack shows its real count. A missing one still shows the material,
                    // using values from the item table and an owned count of 0, so the player sees
                    // what is lacking against needStackCount.
                    if (ownedStackableItem != null)
                    {
                        var ownedStackCount = ownedStackableItem.GetStackCount();
                        resourceItemSlot.UpdateUI(ownedStackableItem.GetTableId(), ownedStackableItem.GetGrade(), ownedStackableItem.GetRarity(), ownedStackableItem.GetStackCount(), needStackCount);
                    }
                    else
                    {
                        var ownedStackCount = 0;
                        var resourceGrade = B1DataNodeHelper.GetItemGrade(itemTableId);
                        var resourceRarity = B1DataNodeHelper.GetItemGrade(itemTableId);
                        resourceItemSlot.UpdateUI(itemTableId, resourceGrade, resourceRarity, ownedStackCount, needStackCount);
                    }
                }
                else // 비워준다.
                {
                    resourceItemSlot.HideAll();
                }
            }

            // 강화하는데 필요한 금화
            var needGoldCount = 0;
            // Gold is read from the table only while the hero is below max grade; at max grade the
            // label shows 0.
            if (curCharGrade < maxCharGrade)
                needGoldCount = B1DataNodeHelper.GetCharacterEvolveTableEvolvePrice(curChrEvolveNode);
            _popupCharInfoIendity.PopupCharEvolveIdentity.GoldLabel.Text = needGoldCount.ToString();
        }
    }

    // 캐릭터 강화 !!
    public void OnClickCharEvolve()
    {
        // Sends the evolve request for the hero in the evolve popup. The popup block set next is
        // lifted in the callback on a failed result, or by CharEvolveResultDelay after a success
        // that plays the effect.
        if(_curSelectedEvolveCharacterData == null)
            return;

        B1LobbyManager.Instance.PopupEventBlock(true);

        MonoSingleton<B1GameClient>.Instance.TryRequestCharEvolve(_curSelectedEvolveCharacterData,
                 delegate (B1GameResultCode result)
                 {
                     // 강화 성공
                     if (result == B1GameResultCode.Success)
                     {
                         // The evolve effect comes from the _Enchant_Effect prefab, instantiated
                         // once into _enchantEffectObject1 and reused afterwards; both
                         // result-delay coroutines hide it after their wait.
                         if (_enchantEffectObject1 == null)
                         {
                             GameObject prefab = B1LobbyManager.Instance._Enchant_Effect;
                             if (prefab != null)
                                 _enchantEffectObject1 = GameObject.Instantiate<GameObject>(B1LobbyManager.Instance._Enchant_Effect);
                         }

                         if (_enchantEffectObject1 != null)
                         {
                             // The effect is placed at the hero name label's center, raised by 70%
                             // of the resource slot template's height; a template 80 high gives an
                             // offset of (0, 56).
                             var destManager = _popupCharInfoIendity.PopupCharEvolveIdentity.PopupPanel.GetManager();
                             var pos = destManager.GUICenterToWorldPoint
                                 (_popupCharInfoIendity.PopupCharEvolveIdentity.CharName
                                 , new Vector2(0, _popupCharInfoIendity.PopupCharEvolveIdentity.EvolveResourceItemSlotControl.Height * 0.70f));
                             _enchantEffectObject1.transform.position = pos;
                             _enchantEffectObject1.SetActive(true);

                             float delayToHurry = 1f;
                             var skeletonAnimation = B1ObjectHelper.GetSafeComponent<Spine.Unity.SkeletonAnimation>(_enchantEffectObject1);
                             if (skeletonAnimation != null)
                             {
                                 skeletonAnimation.state.SetAnimation(0, skeletonAnimation.AnimationName, false);
                                 // The wait passed to CharEvolveResultDelay is the first
                                 // animation's length over the time scale, or one second when the
                                 // object has no SkeletonAnimation.
                                 delayToHurry = skeletonAnimation.skeletonDataAsset.GetSkeletonData(false).Animations.Items[0].Duration / skeletonAnimation.timeScale;
                             }
                             MonoSingleton<B1SoundManager>.Instance.PlaySound("ItemEnchant");
                             B1LobbyManager.Instance.StartCoroutine(CharEvolveResultDelay(delayToHurry));
                         }
                     }
                     // 강화 실패
                     else if (result == B1GameResultCode.NetworkError)
                     {
                         B1LobbyManager.Instance.PopupEventBlock(false);
                         // A network error lifts the block and shows a notice whose callback is
                         // OnClickCharEvolve, which sends the same request again if the popup
                         // still holds a hero. Other errors show a notice with no retry.
                         B1LobbyManager.Instance.OpenPopupNotice(result, OnClickCharEvolve);
                     }
                     else
                     {
                         B1LobbyManager.Instance.PopupEventBlock(false);
                         B1LobbyManager.Instance.OpenPopupNotice(result, null);
                     }
                 }
        );
    }
    /// <summary>
    /// After the evolve effect's length, lifts both input blocks, hides the effect, and redraws the
    /// lobby, inventory, char, detail and evolve popup views and quest progress. It then puts the
    /// hero model back on the evolve popup's CharPos. That last step reads
    /// _curSelectedEvolveCharacterData, so it expects the evolve popup to still be open when the
    /// wait ends.
    /// </summary>
    public IEnumerator CharEvolveResultDelay(float delay)
    {
        // Animation 이 끝날 때 까지 잠시 대기
        yield return new WaitForSeconds(delay);

        B1LobbyManager.Instance.EventBlock(false);
        B1LobbyManager.Instance.PopupEventBlock(false);
        var skeleton = B1ObjectHelper.GetSafeComponent<Spine.Unity.SkeletonAnimation>(_enchantEffectObject1);
        if (_enchantEffectObject1 != null)
            _enchantEffectObject1.SetActive(false);

        // 1. 왼쪽 아래 캐릭터 뽑기
        if (B1LobbyManager.Instance.SelectedCharacter != null)
            B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(B1LobbyManager.Instance.SelectedCharacter).UpdateStatus();


        // 2. 로비 하단 UI 강제 재 계산
        B1LobbyManager.Instance.UpdateUILobby();

        // 3. 인벤토리 재계산
        SetNeedUpdateUIInventory(true);

        // 4. 캐릭터 자세히보기
        SetNeedUpdateUIChar(true);

        // 5. 상세 정보
        SetNeedUpdateUIDetailInfo(true);

        // 6. 한번에 갱신
        UpdateUI();

        // 7. 업데이트 플래그 켜기
        SetNeedUpdateUICharEvolvePopup(true);
        // The forced redraw reloads the evolve rows for the hero's new grade, so the costs and
        // percents move one grade up, or switch to MAX.
        UpdateUICharEvolvePopup();

        UpdateQuestProgress();

        var charPos = _popupCharInfoIendity.PopupCharEvolveIdentity.CharPos.GetManager().GUIToWorldPoint(_popupCharInfoIendity.PopupCharEvolveIdentity.CharPos, 0.5f, 0.5f);
        B1LobbyUIHelper.SetHeroPosition(charPos, _popupCharInfoIendity.PopupCharEvolveIdentity.CharPos
        , _curSelectedEvolveCharacterData.GetTableId()
        , "GUIPopupOverlap", "Walk");
    }

    /// <summary>
    /// Need-update flag for the level-up popup, used the same way as the evolve flag.
    /// </summary>
    public bool GetNeedUpdateUICharLevelUpPopup() { return _needUpdateUICharLevelUpPopup; }
    public void SetNeedUpdateUICharLevelUpPopup(bool needUpdateUI) { _needUpdateUICharLevelUpPopup = needUpdateUI; }
    /// <summary>
    /// Opens the level-up popup unless the selected hero is already at max level; in that case an
    /// OK-only notice built from system messages 812, 7808 and 103 is shown instead.
    /// </summary>
    public void OnClickOpenCharLevelUpPopup()
    {
        if (B1LobbyManager.Instance.SelectedCharacter == null)
            return;

        var selectedCharacterData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(B1LobbyManager.Instance.SelectedCharacterID);
        if (selectedCharacterData.GetLevel() >= selectedCharacterData.GetMaxLevel())
        {
            B1LobbyManager.Instance.OpenPopupNoticeOkOnly(B1DataNodeHelper.GetSystemMessage(812), B1DataNodeHelper.GetSystemMessage(7808), B1DataNodeHelper.GetSystemMessage(103));
            return;
        }
        OpenCharLevelUpPopup();
    }

    /// <summary>
    /// Same lazy creation as OpenCharEvolvePopup, with the Popup_CharLevelUp prefab and
    /// PopupCharLevelUpIdentity, and a one-frame delay only on first creation.
    /// </summary>
    protected void OpenCharLevelUpPopup()
    {
        if (_popupCharInfoIendity.PopupCharLevelUpIdentity == null)
        {
            var guiManager = B1LobbyManager.Instance.GetPopupGUIManager().GetComponent<dfGUIManager>();
            var prefab = Resources.Load("Prefabs/Popup_CharLevelUp") as GameObject;
            var control = prefab.GetComponent<dfControl>();
            control.IsVisible = false;
            guiManager.ResolutionPerform(control);
            control = _popupCharInfoIendity.Panel.AddPrefab(prefab, Vector3.zero, 640f, 1060f);
            _popupCharInfoIendity.PopupCharLevelUpIdentity = control.GetComponent<B1UIPopupCharLevelUpIdentity>();

            B1LobbyManager.Instance.StartCoroutine(OpenCharLevelUpPopupInternalCorouine());
        }
        else
        {
            OpenCharLevelUpPopupInternal();
        }
    }

    private IEnumerator OpenCharLevelUpPopupInternalCorouine()
    {
        yield return null;
        OpenCharLevelUpPopupInternal();
    }

    /// <summary>
    /// Fills the level-up popup for the selected hero. The material list is emptied on every open,
    /// and the popup is redrawn before it is made active, the reverse of the evolve popup's order.
    /// </summary>
    private void OpenCharLevelUpPopupInternal()
    {
        var charPos = _popupCharInfoIendity.PopupCharLevelUpIdentity.CharPos.GetManager().GUIToWorldPoint(_popupCharInfoIendity.PopupCharLevelUpIdentity.CharPos, 0.5f, 0.5f);
        B1LobbyUIHelper.SetHeroPosition(charPos, _popupCharInfoIendity.PopupCharLevelUpIdentity.CharPos
        , B1LobbyManager.Instance.SelectedCharacterID
        , "GUIPopupOverlap", "Walk");

        _curSelectedLevelUpCharacterData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(B1LobbyManager.Instance.SelectedCharacterID);

        _charLevelUpResourceItemList.Clear();
        
        SetBottomCategory(BottomCategory.BC_Inventory);
        SetInvenState(InvenState.IS_CharLevelUp);

        UpdateUIInventory();
        UpdateUIBottom();
        SetNeedUpdateUICharLevelUpPopup(true);
        UpdateUICharLevelUpPopup();
        _popupCharInfoIendity.PopupCharLevelUpIdentity.gameObject.SetActive(true);
        _popupCharInfoIendity.PopupCharLevelUpIdentity.PopupPanel.IsVisible = true;
    }

    /// <summary>
    /// Items still in the material list are deselected before the list is cleared, so their
    /// inventory marks do not carry over. This and the state reset happen only when the popup was
    /// showing, while the hero data is always cleared.
    /// </summary>
    public void CloseCharLevelUpPopup()
    {
        if (_popupCharInfoIendity.PopupCharLevelUpIdentity == null)
            return;

        _curSelectedLevelUpCharacterData = null;

        if (_popupCharInfoIendity.PopupCharLevelUpIdentity.gameObject.active)
        {
            for (int i = 0; i < _charLevelUpResourceItemList.Count; ++i)
            {
                _charLevelUpResourceItemList[i].SetSelected(false);
            }
            _charLevelUpResourceItemList.Clear();
            _popupCharInfoIendity.PopupCharLevelUpIdentity.gameObject.SetActive(false);
            SetInvenState(InvenState.IS_Normal);
            SetNeedUpdateUIChar(true);
            UpdateUI();
        }
    }

    /// <summary>
    /// Toggles one inventory slot in or out of the level-up material list. Only items of the
    /// hero's level-up resource type are accepted, and only below the max level.
    /// </summary>
    public void SelectCharLevelUpPopupResourceItemSlot(B1UIInvenIdentity selectedInvenSlotIdentity)
    {
        if (_curSelectedLevelUpCharacterData == null)
            return;

        var neededResourceItemType = B1DataNodeHelper.GetCharacterTableLevelUpResourceItemType(_curSelectedLevelUpCharacterData.GetTableId());
        var selectedItemData = selectedInvenSlotIdentity.GetItem();
        if (selectedItemData == null)
            return;
        if (neededResourceItemType != selectedItemData.GetItemType())
            return;

        if (_curSelectedLevelUpCharacterData.IsMaxLevel())
        {
            B1LobbyManager.Instance.OpenPopupNoticeOkOnly(B1DataNodeHelper.GetSystemMessage(812), B1DataNodeHelper.GetSystemMessage(7808), B1DataNodeHelper.GetSystemMessage(103));
            return;
        }

        // A second tap on a chosen item takes it out again.
        if (_charLevelUpResourceItemList.Remove(selectedItemData))
        {
            // The list holds item data, not slots, so only this item and the tapped slot lose
            // their selected mark.
            selectedItemData.SetSelected(false);
            selectedInvenSlotIdentity.SetSelected(false);
        }
        else
        {
            // Capacity is the number of slot panels. When full, a new pick is ignored.
            if (_charLevelUpResourceItemList.Count >= _popupCharInfoIendity.PopupCharLevelUpIdentity.ResourceItemSlotPanelList.Length)
                return;

            selectedItemData.SetSelected(true);
            selectedInvenSlotIdentity.SetSelected(true);
            _charLevelUpResourceItemList.Add(selectedItemData);
        }
        SetNeedUpdateUICharLevelUpPopup(true);
        UpdateUICharLevelUpPopup();
    }

    /// <summary>
    /// Shows the chosen materials, the level and exp the hero would reach with them (Power1 is a
    /// material's exp, as in TryRequestCharLevelUp) and their gold cost (their use prices).
    /// </summary>
    public void UpdateUICharLevelUpPopup()
    {
        if (!GetNeedUpdateUICharLevelUpPopup())
            return;

        SetNeedUpdateUICharLevelUpPopup(false);

        if (_curSelectedLevelUpCharacterData == null)
            return;

        var identity = _popupCharInfoIendity.PopupCharLevelUpIdentity;

        // Each chosen material adds its Power1 to the exp gain and its use price to the gold cost.
        // An empty list gives 0 and 0, so the labels show the hero's own state.
        int addExp = 0;
        int needGoldCount = 0;
        for (int i = 0; i < _charLevelUpResourceItemList.Count; ++i)
        {
            addExp += _charLevelUpResourceItemList[i].GetPower1();
            needGoldCount += _charLevelUpResourceItemList[i].GetUsePrice();
        }

        // The level is climbed row by row as B1CharacterData.LevelUp does, without changing the
        // hero.
        uint statusTableId = B1DataNodeHelper.GetCharacterTableStatusTableID(_curSelectedLevelUpCharacterData.GetTableId());
        int curLevel = _curSelectedLevelUpCharacterData.GetLevel();
        int maxLevel = _curSelectedLevelUpCharacterData.GetMaxLevel();
        int curExp = _curSelectedLevelUpCharacterData.GetExp();
        // Mathf.Max reads level 1's row for a hero at level 0, so the need-exp lookup always uses
        // a level of at least 1.
        int curNeedExp = B1DataNodeHelper.GetCharacterStatusTableNeedExp(B1DataNodeHelper.GetCharacterStatusTableCharLevelNode(statusTableId, Mathf.Max(curLevel, 1)));
        int nextLevel = curLevel;
        int nextExp = curExp + addExp;
        int nextNeedExp = curNeedExp;
        // The climb spends exp row by row. Example: level 5 of 10 with 30 exp and 250 added,
        // needing 100 at level 5, 150 at 6 and 200 at 7. 280 − 100 leaves 180 at level 6, 180 −
        // 150 leaves 30 at level 7, and 30 < 200 stops with nextLevel 7 and nextExp 30. A row
        // needing 0 or less ends the climb at once.
        while (nextLevel < maxLevel)
        {
            nextNeedExp = B1DataNodeHelper.GetCharacterStatusTableNeedExp(B1DataNodeHelper.GetCharacterStatusTableCharLevelNode(statusTableId, Mathf.Max(nextLevel, 1)));
            if (nextNeedExp <= 0 || nextExp < nextNeedExp)
                break;
            nextExp -= nextNeedExp;
            ++nextLevel;
        }

        // The arrow form appears only when the materials raise the level; with exp added but no
        // level gained, the label stays at Lv.5 alone.
        if (addExp > 0 && nextLevel > curLevel)
            identity.LevelLabel.Text = B1StringHelper.StrBuilder.Append("Lv.").Append(curLevel).Append("   [sprite Icon_Arrow_Right]  ").Append("Lv.").Append(nextLevel).ToString();
        else
            identity.LevelLabel.Text = B1StringHelper.StrBuilder.Append("Lv.").Append(curLevel).ToString();

        // Reaching max level fills the next bar and shows MAX. The current bar empties when levels
        // were gained or the row has no need exp, and stays full for a hero already at max with
        // nothing gained.
        if (nextLevel >= maxLevel)
        {
            identity.ExpBarCurrent.Value = (nextLevel > curLevel || curNeedExp <= 0) ? 0.0f : 1.0f;
            identity.ExpBarNext.Value = 1.0f;
            identity.ExpBarLabel.Text = "MAX";
        }
        else
        {
            // The current bar shows the hero's own exp only while the level stays the same.
            identity.ExpBarCurrent.Value = (nextLevel > curLevel || nextNeedExp <= 0) ? 0.0f : Mathf.Clamp01((float)curExp / nextNeedExp);
            // nextNeedExp here is the need of the row where the climb stopped. In the example
            // above, 30 of 200 gives a next bar of 0.15 and the label 30/200. With no level
            // gained, 30 exp plus 20 against a need of 100 gives bars of 0.3 and 0.5 and the label
            // 50/100.
            identity.ExpBarNext.Value = nextNeedExp <= 0 ? 0.0f : Mathf.Clamp01((float)nextExp / nextNeedExp);
            identity.ExpBarLabel.Text = B1StringHelper.StrBuilder.Append(nextExp).Append("/").Append(nextNeedExp).ToString();
        }

        // Slot identities are made from the slot template the first time, as in the hero enchant
        // popup.
        if (identity.ResourceItemIdentityList == null || identity.ResourceItemIdentityList.Length != identity.ResourceItemSlotPanelList.Length)
            identity.ResourceItemIdentityList = new B1UIInvenIdentity[identity.ResourceItemSlotPanelList.Length];

        // The identity array is rebuilt whenever its length differs from the panel count, which
        // also drops the cached slots. Each empty place then takes the panel's first child control
        // or a new copy of the slot template, as in the evolve popup.
        for (int i = 0; i < identity.ResourceItemSlotPanelList.Length; ++i)
        {
            B1UIInvenIdentity invenIdentiy = identity.ResourceItemIdentityList[i];
            if (invenIdentiy == null)
            {
                dfControl slotParentPanel = identity.ResourceItemSlotPanelList[i];
                if (slotParentPanel.Controls.Count <= 0)
                {
                    dfControl itemControl = slotParentPanel.AddPrefab(identity.ResourceItemSlotControl.gameObject);
                    invenIdentiy = itemControl.GetComponent<B1UIInvenIdentity>();
                    invenIdentiy.transform.position = slotParentPanel.transform.position;
                }
                else
                {
                    invenIdentiy = slotParentPanel.Controls[0].GetComponent<B1UIInvenIdentity>();
                }
                identity.ResourceItemIdentityList[i] = invenIdentiy;
            }

            B1ItemData invenData = null;
            if (i < _charLevelUpResourceItemList.Count)
                invenData = _charLevelUpResourceItemList[i];

            // Panels past the end of the material list are hidden, so removing an item shifts the
            // later ones left and hides the last slot.
            invenIdentiy.ParentControl.IsVisible = (invenData != null);
            if (invenData != null)
                invenIdentiy.UpdateUI(invenData, uint.MaxValue, false, false, false, true);
        }

        identity.GoldLabel.Text = needGoldCount.ToString();
    }

    /// <summary>
    /// Sends the level-up request with the hero and the chosen materials. The callback lifts the
    /// popup block first, whatever the result.
    /// </summary>
    public void OnClickCharLevelUp()
    {
        if (_curSelectedLevelUpCharacterData == null)
            return;

        B1LobbyManager.Instance.PopupEventBlock(true);

        MonoSingleton<B1GameClient>.Instance.TryRequestCharLevelUp(_curSelectedLevelUpCharacterData, _charLevelUpResourceItemList, delegate (B1GameResultCode result)
        {
            B1LobbyManager.Instance.PopupEventBlock(false);
            if (result == B1GameResultCode.Success)
            {
                // The materials were used up, so the list is emptied; on failure it is kept for a
                // retry.
                _charLevelUpResourceItemList.Clear();

                // After the list is emptied, the lobby player and lobby UI are refreshed. The
                // inventory, char, detail and skill views are then redrawn in one UpdateUI pass,
                // the skill view included here unlike after the enchant and evolve results.
                // Finally the popup is forced to redraw with the new level and no materials.
                if (B1LobbyManager.Instance.SelectedCharacter != null)
                    B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(B1LobbyManager.Instance.SelectedCharacter).UpdateStatus();

                B1LobbyManager.Instance.UpdateUILobby();
                SetNeedUpdateUIInventory(true);
                SetNeedUpdateUIChar(true);
                SetNeedUpdateUIDetailInfo(true);
                SetNeedUpdateUISkill(true);
                UpdateUI();

                SetNeedUpdateUICharLevelUpPopup(true);
                UpdateUICharLevelUpPopup();

                UpdateQuestProgress();
                MonoSingleton<B1SoundManager>.Instance.PlaySound("Levelup");
            }
            else if (result == B1GameResultCode.NetworkError)
            {
                // The retry callback reruns OnClickCharLevelUp with the materials still in the
                // list, since only a success clears it.
                B1LobbyManager.Instance.OpenPopupNotice(result, OnClickCharLevelUp);
            }
            else
            {
                B1LobbyManager.Instance.OpenPopupNotice(result, null);
            }
        });
    }

    /// <summary>
    /// True while one of the popups opened inside the character info popup is showing.
    /// </summary>
    public bool AnyPopupOpened()
    {
        // A popup counts as open when its identity exists and its own GameObject is active. A null
        // identity means that popup was never created; nine popups are checked.
        return (_popupCharInfoIendity.PopupItemIdentity != null && _popupCharInfoIendity.PopupItemIdentity.gameObject.activeSelf)
            || (_popupCharInfoIendity.PopupItemEvolveIdentity != null && _popupCharInfoIendity.PopupItemEvolveIdentity.gameObject.activeSelf)
            || (_popupCharInfoIendity.PopupItemComposeIdentity != null && _popupCharInfoIendity.PopupItemComposeIdentity.gameObject.activeSelf)
            || (_popupCharInfoIendity.PopupItemExtractIdentity != null && _popupCharInfoIendity.PopupItemExtractIdentity.gameObject.activeSelf)
            || (_popupCharInfoIendity.PopupItemLevelUpIdentity != null && _popupCharInfoIendity.PopupItemLevelUpIdentity.gameObject.activeSelf)
            || (_popupCharInfoIendity.PopupItemEnchantIdentity != null && _popupCharInfoIendity.PopupItemEnchantIdentity.gameObject.activeSelf)
            || (_popupCharInfoIendity.PopupCharLevelUpIdentity != null && _popupCharInfoIendity.PopupCharLevelUpIdentity.gameObject.activeSelf)
            || (_popupCharInfoIendity.PopupCharEnchantIdentity != null && _popupCharInfoIendity.PopupCharEnchantIdentity.gameObject.activeSelf)
            || (_popupCharInfoIendity.PopupCharEvolveIdentity != null && _popupCharInfoIendity.PopupCharEvolveIdentity.gameObject.activeSelf);
    }

    /// <summary>
    /// Closes every popup opened inside the character info popup. The item popups that reopen
    /// the item info on closing go first, the item info last.
    /// </summary>
    public void CloseAllPopup()
    {
        // The hero popups close after the item ones and before the item info. CloseCharEvolvePopup
        // and CloseCharLevelUpPopup return at once when their popup was never created.
        CloseItemEnchantPopup();
        CloseItemLevelUpPopup();
        CloseItemEvolvePopup();
        CloseItemComposePopup();
        CloseItemExtractPopup();
        CloseCharLevelUpPopup();
        CloseCharEnchantPopup();
        CloseCharEvolvePopup();
        CloseItemInfoCenter(true);
    }
}
