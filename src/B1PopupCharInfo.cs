/*
 * Drives the lobby popup that shows one character, with a bottom area that switches among
 * inventory, detail info and skill views. Each UI section has a dirty flag. Setters raise the
 * flag, and the matching UpdateUI method returns at once unless it is set, then clears it and
 * redraws, so several changes cost one redraw. Enter loads the selected character, raises the
 * section flags, resets scroll panels and calls UpdateUI, which chains the character, bottom-area
 * and item-info updates; Leave restores the lobby panels. The skill view lists the character's
 * skills, shows skill points with a recharge countdown, and sends level-up and recharge requests
 * whose result callbacks refresh the UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class B1PopupCharInfo : B1PopupBase
{
    /// <summary>
    /// Current inventory mode, exposed through GetInvenState; Resume refreshes the inventory and
    /// enchant popup only when it is IS_ItemEnchant.
    /// </summary>
    public enum InvenState
    {
        IS_Normal,
        IS_ItemEvolve,
        IS_ItemCompose,
        IS_ItemExtract,
        IS_ItemLevelUp,
        IS_ItemEnchant,
        IS_CharLevelUp,
        IS_CharEnchant,
        IS_CharEvolve,
    }
    public enum InvenCategory
    {
        IC_EquipmentAllItem,
        IC_EquipmentOnlyItem,
        IC_ResourceItem,
    }
    /// <summary>
    /// Picks which of the three bottom panels UpdateUIBottom shows; the matching tab button is
    /// drawn white and the other two black.
    /// </summary>
    public enum BottomCategory
    {
        BC_Inventory,
        BC_DetailInfo,
        BC_Skill,
    }
    public enum ItemSort
    {
        ITEM_SORT_PRIMARY_LEVEL_DESC,
    }
    enum AbilityCategory
    {
    }
    enum ItemShowFlag
    {
    }
    enum ItemOrderFlag
    {
    }

    /// <summary>
    /// Raised on every Enter so the character section is redrawn by the next UpdateUI.
    /// </summary>
    private bool _needUpdateUIChar = true;
    /// <summary>
    /// Looked up from the lobby's selected character id on each Enter; the skill methods return
    /// early or send no request while it is null.
    /// </summary>
    private B1CharacterData _curCharData;
    /// <summary>
    /// Found on the popup's panel on the first Enter and kept afterwards; every UI method reaches
    /// its widgets through it, so Enter must run before any of them.
    /// </summary>
    private B1UIPopupCharInfoIdentity _popupCharInfoIendity;

    #region UpdateUIBottomCategory
    private bool _needUpdateUIBottomCategory = true;
    /// <summary>
    /// Starts as BC_Inventory, the first enum member, and changes only through SetBottomCategory.
    /// </summary>
    private BottomCategory _curBottomCategory;
    #endregion UpdateUIBottomCategory

    #region UpdateUISkill
    private AbilityCategory _curAbilityCategory;

    private bool _curAbilityCategoryChanged = true;
    private bool _needUpdateUISkill = true;
    /// <summary>
    /// Rebuilt on each skill redraw as (character table id, skill id) pairs and handed to the skill
    /// scroll panel's Virtualize.
    /// </summary>
    public List<KeyValuePair<uint, uint>> _skillList = new List<KeyValuePair<uint, uint>>();
    #endregion UpdateUISkill

    #region UpdateUIDetailInfo
    private bool _needUpdateUIDetailInfo = true;

    #endregion UpdateUIDetailInfo

    #region UpdateUIInventory
    private bool _needUpdateUIInventory = true;

    private List<int> InvenSlotSortedList = new List<int>();
    private List<List<int>> _invenSlotRowBakingList = new List<List<int>>();
    private InvenState _curInvenState;
    public B1PopupCharInfo.InvenState GetInvenState() { return _curInvenState; }
    private InvenCategory _curInvenCategory;
    private bool _invenUsableOnly;
    private int _curInvenPageIndex;

    #endregion UpdateUIInventory

    #region UpdateUIPopupItemInfo
    private bool _needUpdateUIPopupItemInfo = true;

    #endregion UpdateUIPopupItemInfo

    #region ItemEvolve
    private bool _needUpdateUIItemEvolvePopup = true;
    private uint _evolveMaxResourceItemCount = 5;
    private List<B1ItemData> _evolveResourceItemList = new List<B1ItemData>();
    private B1ItemData _evolveItem = null;
    private int _evolvePrice = 0;
    /// <summary>
    /// Created on the first successful skill level-up and reused for later ones.
    /// </summary>
    private GameObject _skillLevelupEffectObject;
    /// <summary>
    /// Kept so that SkillLevelUp can run with no arguments when it is retried from a network-error
    /// notice; 0 means no skill was chosen and blocks the request.
    /// </summary>
    private uint _lastLevelUpSkillTableId = 0;
    private GameObject _enchantEffectObject1;
    private GameObject _enchantEffectObject2;
    private bool _isEvolveEnd = false;
    #endregion ItemEvolve

    #region ItemCompose
    private bool _needUpdateUIItemComposePopup = true;
    private List<B1ItemData> _selectedItemComposeResourceItemList = new List<B1ItemData>();
    private bool _isComposeEnd = false;
    private B1ItemData _composeResultItem = null;
    private int _curSelectedComposePopupSelectedGradeTabIndex = 0;
    #endregion ItemCompose

    #region ItemExtract
    private bool _needUpdateUIItemExtractPopup = true;
    private bool _curSelectedItemExtractTypeGold = true;
    private B1ItemData _curSelectedExtractItem;
    private B1UIInvenIdentity _curSelectedExtractItemIdentity;
    private List<List<KeyValuePair<uint, int>>> _itemExtractResultItemInfoList = new List<List<KeyValuePair<uint, int>>>();

    #endregion ItemExtract

    #region ItemLevelUp
    private uint _lastTeamSettingFirstCharTableId = uint.MaxValue;
    private uint _lastTeamSettingSecondCharTableId = uint.MaxValue;
    private uint _lastTeamSettingThirdCharTableId = uint.MaxValue;
    private B1ItemData _curSelectedLevelUpPopupDestItem = null;
    private List<B1ItemData> _levelUpResourceItemList = new List<B1ItemData>();
    private bool _needUpdateUIItemLevelUpPopup = true;

    #endregion ItemLevelUp

    #region ItemEnchant
    private bool _requestEnchantCallbackEnd = false;
    private B1ItemData _curSelectedEnchantPopupDestItem = null;
    private uint _lastSelectedEnchantResourceItemTableId;
    private bool _lastAutoItemEnchant = false;
    private bool _needUpdateUIItemEnchantPopup = true;
    #endregion ItemEnchant

    #region CharLevelUp
    private B1CharacterData _curSelectedLevelUpCharacterData = null;
    private List<B1ItemData> _charLevelUpResourceItemList = new List<B1ItemData>();
    private bool _needUpdateUICharLevelUpPopup = true;

    #endregion CharLevelUp

    #region CharEnchant
    private bool _isCharEnchantEffectEnd = false;
    private B1CharacterData _curSelectedEnchantCharacterData = null;
    private List<B1ItemData> _CharEnchantResourceItemList = new List<B1ItemData>();
    private bool _needUpdateUICharEnchantPopup = true;
    #endregion CharEnchant

    #region CharEvolve
    private bool _isCharEvolveEffectEnd = false;
    private B1CharacterData _curSelectedEvolveCharacterData = null;
    private B1PopupCharInfo.ItemSort itemSortOrder = ItemSort.ITEM_SORT_PRIMARY_LEVEL_DESC;
    private bool _needUpdateUICharEvolvePopup = true;
    #endregion CharEvolve

    #region ItemFlag
    private ItemShowFlag itemShowFlag;
    private ItemOrderFlag itemOrderFlag;
    #endregion
    
    #region SkillPoint
    /// <summary>
    /// Collects frame time so the skill-point countdown label is rebuilt about once per second
    /// rather than on every frame.
    /// </summary>
    private float _skillPointTimeAccumSec = 0.0f;
    #endregion SkillPoint

    #region Skill levelup object position
    private const string SkillLevelupPosition0 = "SkillLevelupPosition0";
    private const string SkillLevelupPosition1 = "SkillLevelupPosition1";
    private const string SkillLevelupPosition2 = "SkillLevelupPosition2";
    private const string SkillLevelupPosition3 = "SkillLevelupPosition3";
    #endregion Skill levelup object position
    /// <summary>
    /// Animation name played on the level-up effect's Spine skeleton.
    /// </summary>
    private const string SkillLevelup = "SkillLevelup";

    public B1PopupCharInfo(string name) : base(name)
    {
    }

    /// <summary>
    /// Returns null until Enter has run once.
    /// </summary>
    public B1UIPopupCharInfoIdentity GetPopupCharInfoIdentity()
    {
        return _popupCharInfoIendity;
    }
    #region Flow

    public override void Enter()
    {
        // Reloaded on every Enter, so reopening the popup after another character was selected
        // shows that character.
        _curCharData = B1GameClient.Instance.CharInven.GetCharacter(B1LobbyManager.Instance.SelectedCharacterID);
        // The lookup runs only once; later Enters reuse the stored component.
        if (_popupCharInfoIendity == null)
            _popupCharInfoIendity = B1ObjectHelper.GetSafeComponent<B1UIPopupCharInfoIdentity>(B1LobbyManager.Instance.GetPanel(PopupName));

        // Closes sub-popups left open from an earlier visit before the main view is drawn.
        CloseAllPopup();

        // Every section flag is raised, otherwise UpdateUI would skip sections still marked clean
        // from the last visit and keep showing the previous character's data.
        SetNeedUpdateUIChar(true);
        SetNeedUpdateUIInventory(true);
        SetNeedUpdateUISkill(true);
        SetNeedUpdateUIDetailInfo(true);
        SetNeedUpdateUIBottomCategory(true);

        // Both scroll panels restart from the top for the newly loaded character.
        _popupCharInfoIendity.InvenIdentity.InvenSlotScrollPanel.Reset();
        _popupCharInfoIendity.SkillIdentity.ScrollPanel.Reset();

        // Must follow the flag setters, since UpdateUI draws only the sections that are flagged.
        UpdateUI();

        //로비 하단 탭바 가리기
        B1LobbyManager.Instance.GetPanel(B1LobbyManager.Instance.CurrentLobbyName).IsVisible = false;
        // Hidden here and shown again in Leave.
        dfPanel bottomMenuPanel = B1LobbyManager.Instance.GetPanel("Bottom_Menu");
        bottomMenuPanel.IsVisible = false;
    }
    /// <summary>
    /// Undoes the panel hiding done by Enter and moves the lobby's own character back into place.
    /// </summary>
    public override void Leave()
    {
        B1LobbyManager.Instance.ResetOwnCharacterPosition();

        //로비 하단 탭바 표시
        B1LobbyManager.Instance.GetPanel(B1LobbyManager.Instance.CurrentLobbyName).IsVisible = true;
        // Clearing the new-item list also raises the inventory flag, so the inventory is redrawn
        // against the cleared list on its next update.
        if ( B1GameClient.Instance.ItemInven.HasNewItemList() )
        {
            B1GameClient.Instance.ItemInven.ClearNewItemList();
            SetNeedUpdateUIInventory(true);
        }
        dfPanel bottomMenuPanel = B1LobbyManager.Instance.GetPanel("Bottom_Menu");
        bottomMenuPanel.IsVisible = true;
        // Closes any sub-popup still open so it does not stay on screen over the lobby.
        CloseAllPopup();
    }
    public override void Pause(bool invisible = false)
    {
    }
    /// <summary>
    /// Only the enchant mode refreshes on resume; in every other mode the view is left as it was.
    /// </summary>
    public override void Resume()
    {
        if( _curInvenState == InvenState.IS_ItemEnchant )
        {
            SetNeedUpdateUIInventory(true);
            SetNeedUpdateUIItemEnchantPopup(true);
            // UpdateUI does not draw the enchant popup, so it is updated explicitly right after.
            UpdateUI();
            UpdateUIItemEnchantPopup();
        }
    }

    /// <summary>
    /// The order is character, then bottom area, then item-info popup; each call returns at once
    /// unless its own flag is set.
    /// </summary>
    public override void UpdateUI()
    {
        UpdateUIChar();
        UpdateUIBottom();
        UpdateUIPopupItemInfo();
    }

    #endregion Flow

    #region UpdateUIBottom
    /// <summary>
    /// Choosing the tab already shown does nothing; otherwise only the flag is raised, and the
    /// redraw waits for UpdateUIBottom or UpdateUI.
    /// </summary>
    public void SetBottomCategory(BottomCategory bottomCategory)
    {
        if (_curBottomCategory != bottomCategory)
        {
            _curBottomCategory = bottomCategory;
            SetNeedUpdateUIBottomCategory(true);
        }
    }
    public bool GetNeedUpdateUIBottomCategory() { return _needUpdateUIBottomCategory; }
    public void SetNeedUpdateUIBottomCategory(bool needUpdate) { _needUpdateUIBottomCategory = needUpdate; }
    /// <summary>
    /// Recolors the tab buttons, toggles the panels, then calls the chosen section's update, which
    /// checks its own flag; switching tabs therefore rebuilds a section's contents only if that
    /// section is also flagged.
    /// </summary>
    public void UpdateUIBottom()
    {
        if (!GetNeedUpdateUIBottomCategory())
        {
            return;
        }

        // Cleared before drawing, so a redraw requested during the section updates is kept for the
        // next call.
        SetNeedUpdateUIBottomCategory(false);

        // The skill notice icon is refreshed on every bottom redraw, whichever tab is active.
        _popupCharInfoIendity.SkillBtnNoticeIcon.IsVisible = _curCharData.HasSkillLevelUpNotice();


        // For example, BC_Skill paints the Skill button white and the others black, shows only the
        // skill panel and calls UpdateUISkill.
        if (_curBottomCategory == BottomCategory.BC_Inventory)
        {
            _popupCharInfoIendity.InventoryBtn.Color = Color.white;
            _popupCharInfoIendity.SkillBtn.Color = Color.black;
            _popupCharInfoIendity.DetailInfoBtn.Color = Color.black;
            _popupCharInfoIendity.InvenIdentity.Panel.IsVisible = true;
            _popupCharInfoIendity.DetailInfoIdentity.Panel.IsVisible = false;
            _popupCharInfoIendity.SkillIdentity.Panel.IsVisible = false;

            UpdateUIInventory();
        }
        else if (_curBottomCategory == BottomCategory.BC_Skill)
        {
            _popupCharInfoIendity.InventoryBtn.Color = Color.black;
            _popupCharInfoIendity.SkillBtn.Color = Color.white;
            _popupCharInfoIendity.DetailInfoBtn.Color = Color.black;
            _popupCharInfoIendity.InvenIdentity.Panel.IsVisible = false;
            _popupCharInfoIendity.DetailInfoIdentity.Panel.IsVisible = false;
            _popupCharInfoIendity.SkillIdentity.Panel.IsVisible = true;

            UpdateUISkill();
        }
        else //BottomCategory.BC_DetailInfo)
        {
            _popupCharInfoIendity.InventoryBtn.Color = Color.black;
            _popupCharInfoIendity.SkillBtn.Color = Color.black;
            _popupCharInfoIendity.DetailInfoBtn.Color = Color.white;
            _popupCharInfoIendity.InvenIdentity.Panel.IsVisible = false;
            _popupCharInfoIendity.DetailInfoIdentity.Panel.IsVisible = true;
            _popupCharInfoIendity.SkillIdentity.Panel.IsVisible = false;

            UpdateUIDetailInfo();
        }
    }

    #endregion UpdateUIBottom

    #region UpdateUISkill
    /// <summary>
    /// Needs a loaded character; closes any open skill description on every call, then rebuilds the
    /// skill list only when the skill flag is set.
    /// </summary>
    public void UpdateUISkill()
    {
        if (_curCharData == null)
        {
            return;
        }
        _popupCharInfoIendity.SkillIdentity.CloseSkillDetailDesc();
        if (!GetNeedUpdateUISkill())
        {
            return;
        }
        SetNeedUpdateUISkill(false);
        // Skill points are refreshed together with the list, so the label matches the state at
        // redraw time.
        UpdateUISkillPoint();

        if (_popupCharInfoIendity.SkillIdentity.ScrollPanel.Controls.Count > 0)
        {
            // 리프레쉬시 화면외의 버튼에 액터 정보를 전달하는 경우가 있으므로 강제로 리셋해준다.
            _popupCharInfoIendity.SkillIdentity.ScrollPanel.ScrollToTop();
        }

        // 기본스킬을 제외한 보유한 스킬을 보여줌
        // _curCharData.BasicSkillSlotCount를 제외시키면 안됨
        _skillList.Clear();
        // Every entry carries the same character table id; for example, a view list of three skill
        // ids gives three pairs sharing the current character's id.
        for (int i = 0; i < _curCharData.GetSkillIDViewList().Length; i++)
        {
            _skillList.Add(new KeyValuePair<uint, uint>(_curCharData.GetTableId(), _curCharData.GetSkillIDViewList()[i]));
        }

        _popupCharInfoIendity.SkillIdentity.ScrollPanel.Virtualize(_skillList);
    }

    /// <summary>
    /// Advances the player's skill points to the current unbiased time before reading them, so
    /// points recharged while away are counted.
    /// </summary>
    void UpdateUISkillPoint()
    {
        // 스킬포인트
        long now = UnbiasedTime.Instance.UtcNow().Ticks;
        B1GameClient.Instance.Player.UpdateSkillPoint(now);
        int currentPoint = B1GameClient.Instance.Player.GetSkillPoint();
        int maxPoint = B1GameClient.Instance.Player.GetSkillPointMax();
        // The plus icon is shown only when no points remain.
        _popupCharInfoIendity.SkillIdentity.SkillPointPlusIcon.IsVisible = (0 == currentPoint);
        // Shows current and max, for example 3 and 10 give "3/10".
        _popupCharInfoIendity.SkillIdentity.SkillPointLabel.Text = B1StringHelper.StrBuilder.Append(currentPoint).Append("/").Append(maxPoint).ToString();

        // 타임 코스트 표시
        string timeCost = B1DataNodeHelper.GetPlayerInfoTableSkillPointDesc(B1DataNodeHelper.GetPlayerInfoTable());
        // 스킬포인트회복 잔여시간
        if (currentPoint < maxPoint)
        {
            // Only below max is the remaining recharge time put in parentheses in front of the
            // table's description; at max the label holds the description alone.
            long now2 = UnbiasedTime.Instance.UtcNow().Ticks;
            long remainPointTime = B1GameClient.Instance.Player.GetSkillPointRechargeRemainTimeSec(now2);
            string strMinutes = B1GlobalHelper.SecondsToTimeStringMinLimited(remainPointTime);
            timeCost = B1StringHelper.StrBuilder.Append("(").Append(strMinutes).Append(")").Append(timeCost).ToString();
        }
        _popupCharInfoIendity.SkillIdentity.SkillPointDescLabel.Text = timeCost;
    }
    /// <summary>
    /// Returns unless the skill tab is shown and points are below max. For example, at about 60
    /// frames per second roughly 60 calls pass before a refresh; time above one second is dropped
    /// when the sum resets to zero.
    /// </summary>
    public void UpdateUISkillPointRemainTime()
    {
        if (_curBottomCategory != BottomCategory.BC_Skill)
        {
            return;
        }
        if (B1GameClient.Instance.Player.GetSkillPoint() >= B1GameClient.Instance.Player.GetSkillPointMax())
        {
            return;
        }

        _skillPointTimeAccumSec += Time.deltaTime;
        if (_skillPointTimeAccumSec >= 1.0f)
        {
            _skillPointTimeAccumSec = 0.0f;
            UpdateUISkillPoint();
        }
    }
    /// <summary>
    /// Fills one selection popup with a cash option and an ad option, both read from the player
    /// info table.
    /// </summary>
    public void OnClickSkillPoint()
    {
        // 유료로 스킬포인트 100% 충전
        B1DataNode playerInfoTable = B1DataNodeHelper.GetPlayerInfoTable();
        int price = B1DataNodeHelper.GetPlayerInfoTableSkillPointPriceCash(playerInfoTable);
        string title = B1DataNodeHelper.GetSystemMessage(812);
        string msg = B1DataNodeHelper.GetPlayerInfoTableSkillPointRechargeDesc(playerInfoTable);
        string iconPath = B1DataNodeHelper.GetPlayerInfoTableSkillPointCashRechargeIconName(playerInfoTable);
        string texthint = B1DataNodeHelper.GetPlayerInfoTableSkillPointCashRechargeTitle(playerInfoTable);
        // The cash hint text is the key sprite followed by X and the price, so a price of 50 gives
        // "[sprite icon_key]X50".
        string hintParam = B1StringHelper.StrBuilder.Append("[sprite icon_key]X").Append(price).ToString();

        // 무료로 스킬포인트 100% 충전
        string iconPath2 = B1DataNodeHelper.GetPlayerInfoTableSkillPointAdsRechargeIconName(playerInfoTable);
        string texthint2 = B1DataNodeHelper.GetPlayerInfoTableSkillPointAdsRechargeTitle(playerInfoTable);
        string msg2 = B1DataNodeHelper.GetPlayerInfoTableSkillPointAdsRechargeDesc(playerInfoTable);

        // The popup object is fetched before it is opened, and its callbacks and texts are set
        // after opening.
        B1PopupAdsSelect popup = B1LobbyManager.Instance.GetPopup("Popup_AdsSelect") as B1PopupAdsSelect;
        B1LobbyManager.Instance.OpenPopup("Popup_AdsSelect", false);
        // The ad handler goes first and the cash handler second, matching the popup's two choices.
        popup.SetCallback(OnClickSkillPointRechargeByAds, OnClickSkillPointRechargeByCash);
        popup.SetInfo(title, msg, iconPath2, texthint2, msg2, iconPath, texthint, hintParam);
    }
    /// <summary>
    /// Blocks input on the top popup and shows loading until the server replies; the callback lifts
    /// both before any notice is opened.
    /// </summary>
    public void OnClickSkillPointRechargeByCash()
    {
        B1LobbyManager.Instance.PopupTopEventBlock(true);
        B1LobbyManager.Instance.LoadingActive(true);
        B1GameClient.Instance.TrySkillPointBuy(false, delegate (B1GameResultCode result)
        {
            B1LobbyManager.Instance.PopupTopEventBlock(false);
            B1LobbyManager.Instance.LoadingActive(false);
            // On success the label and notice icon are refreshed and the selection popup closes;
            // on other results it stays open behind the notice.
            if (result == B1GameResultCode.Success)
            {
                UpdateUISkillPoint();
                _popupCharInfoIendity.SkillBtnNoticeIcon.IsVisible = _curCharData.HasSkillLevelUpNotice();
                B1LobbyManager.Instance.ClosePopup("Popup_AdsSelect", false);
            }
            else if( result == B1GameResultCode.NetworkError)
            {
                // A network error offers this same method as the retry action.
                B1LobbyManager.Instance.OpenPopupNotice(result, OnClickSkillPointRechargeByCash, null);
            }
            else
            {
                B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
            }
        });
    }
    /// <summary>
    /// Blocks input while the ad plays; only a Finished result goes on to request the recharge, and
    /// any other result just unblocks.
    /// </summary>
    public void OnClickSkillPointRechargeByAds()
    {
        B1LobbyManager.Instance.LoadingActive(true);
        B1LobbyManager.Instance.PopupEventBlock(true);
        B1AdsManager.Instance.Show((showResult) =>
        {
            B1LobbyManager.Instance.LoadingActive(false);
            B1LobbyManager.Instance.PopupEventBlock(false);
            if (showResult == B1AdsManager.ShowResult.Finished)
            {
                // Passing true asks for the ad-based recharge, while the cash path passes false.
                B1GameClient.Instance.TrySkillPointBuy(true, delegate (B1GameResultCode result)
                {
                    B1LobbyManager.Instance.PopupTopEventBlock(false);
                    B1LobbyManager.Instance.LoadingActive(false);
                    if (result == B1GameResultCode.Success)
                    {
                        UpdateUISkillPoint();
                        _popupCharInfoIendity.SkillBtnNoticeIcon.IsVisible = _curCharData.HasSkillLevelUpNotice();
                        B1LobbyManager.Instance.ClosePopup("Popup_AdsSelect", false);
                        // The ad view is recorded only after the server accepts the recharge.
                        B1AnalyticsManager.Instance.RecordAdsView("SkillPoint", 1);
                    }
                    else if (result == B1GameResultCode.NetworkError)
                    {
                        B1LobbyManager.Instance.OpenPopupNotice(result, OnClickSkillPointRechargeByCash, null);
                    }
                    else
                    {
                        B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
                    }
                });
            }
        }, false);
    }

    /// <summary>
    /// Stores the skill id first so that SkillLevelUp, and any later retry of it, uses the same
    /// skill.
    /// </summary>
    public void OnClickSkillLevelUp(uint charTableId, uint skillTableId)
    {
        if( charTableId < 0 || skillTableId < 0 )
        {
            return;
        }
        _lastLevelUpSkillTableId = skillTableId;
        SkillLevelUp();
    }
    /// <summary>
    /// Takes no parameters so that it can be passed as the retry callback for a network-error
    /// notice.
    /// </summary>
    public void SkillLevelUp()
    {
        if (_curCharData == null || _lastLevelUpSkillTableId == 0)
        {
            return;
        }
        B1LobbyManager.Instance.PopupEventBlock(true);
        B1LobbyManager.Instance.LoadingActive(true);
        B1GameClient.Instance.TryCharacterSkillLevelUp(_curCharData.GetTableId(), _lastLevelUpSkillTableId, delegate (B1GameResultCode result)
        {
            B1LobbyManager.Instance.PopupEventBlock(false);
            B1LobbyManager.Instance.LoadingActive(false);
            if (result == B1GameResultCode.Success)
            {
                B1UIPopupCharInfoSkillSlotIdentity signedSlot = null;
                // Refreshes only the visible slot whose skill id matches; the effect below is
                // placed against that slot.
                for (int i = 0; i < _popupCharInfoIendity.SkillIdentity.ScrollPanel.Controls.Count; ++i)
                {
                    signedSlot = _popupCharInfoIendity.SkillIdentity.ScrollPanel.Controls[i].GetComponent<B1UIPopupCharInfoSkillSlotIdentity>();
                    if (signedSlot.GetSkillTableID() == _lastLevelUpSkillTableId)
                    {
                        signedSlot.RefreshUI();
                        break;
                    }
                }
                
                // Skill points are redrawn because the level-up spends them.
                UpdateUISkillPoint();
                // The arcstones spent show in the bag too.
                SetNeedUpdateUIInventory(true);
                // The level-up can advance quests and change lobby notices, so those are refreshed
                // here too.
                UpdateQuestProgress();
                B1LobbyManager.Instance.UpdateUILobby();

                // 로비 영웅 버튼 팝업에도 레벨업 알림 갱신에 대한 처리가 필요합니다.
                B1LobbyTeam heroLobby = B1LobbyManager.Instance.GetLobby("Hero") as B1LobbyTeam;
                // The hero lobby's notice flag is raised before its update, so the update is not
                // skipped.
                heroLobby.SetNeedUpdateUINotice(true);
                heroLobby.UpdateUINotice();

                _popupCharInfoIendity.SkillBtnNoticeIcon.IsVisible = _curCharData.HasSkillLevelUpNotice();

                // 이펙트 표시
                {
                    // The effect is instantiated once from the lobby's template and reused on
                    // later level-ups.
                    if (_skillLevelupEffectObject == null)
                    {
                        GameObject levelUpEffectObject = B1LobbyManager.Instance.LevelUpEffectObject;
                        _skillLevelupEffectObject = UnityEngine.Object.Instantiate(levelUpEffectObject) as GameObject;
                    }
                    if (_skillLevelupEffectObject != null)
                    {
                        int slotIndex = _curCharData.GetSkillSlotIndex(_lastLevelUpSkillTableId);
                        // 슬롯 위치로 이동
                        dfGUIManager manager = signedSlot.Icon.GetManager();
                        // Converts a point offset from the slot icon by the icon's height into
                        // world space, placing the effect at that slot.
                        Vector3 temp1 = manager.GUICenterToWorldPoint(signedSlot.Icon, new Vector2(0.0f, signedSlot.Icon.Height));
                        _skillLevelupEffectObject.transform.position = temp1;

                        _skillLevelupEffectObject.SetActive(true);

                        // 스킨의 애니매이션 타임 구하기
                        float remainTime = 1.0f;
                        // Keeps the default of one second when the effect has no skeleton
                        // animation.
                        Spine.Unity.SkeletonAnimation skeletonAni = B1ObjectHelper.GetSafeComponent<Spine.Unity.SkeletonAnimation>(_skillLevelupEffectObject);
                        if (skeletonAni != null)
                        {
                            skeletonAni.state.SetAnimation(0, SkillLevelup, false);
                            skeletonAni.Update();

                            // Find the animation we want to query.
                            Spine.Animation anim = skeletonAni.skeletonDataAsset.GetSkeletonData(false).Animations.Items[0];
                            float animDuration = anim.Duration; // The duration in seconds of the animation.
                            float animTimeScale = skeletonAni.timeScale; // Multiply this by AnimationState.TimeScale to get the actual seconds elapsed.
                            remainTime = animDuration / animTimeScale;
                        }

                        // 강화 사운드 출력
                        B1SoundManager.Instance.PlaySound("ItemEnchant");

                        // The coroutine is started on the lobby manager with the computed
                        // duration.
                        B1LobbyManager.Instance.StartCoroutine(SkillLevelupEffectDealyDeactive(remainTime));
                    }
                }
            }
            else if (result == B1GameResultCode.Player_SkillPointShortage)
            {
                // A shortage of skill points opens the recharge selection popup directly instead
                // of a notice.
                OnClickSkillPoint();
            }
            else if (result == B1GameResultCode.NetworkError)
            {
                // A network error offers SkillLevelUp as the retry, and it reuses the stored skill
                // id.
                B1LobbyManager.Instance.OpenPopupNotice(result, SkillLevelUp, null);
            }
            else
            {
                B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
            }
        });
    }
    #endregion UpdateUISkill

    public override void LateUpdate()
    {
    }
}
