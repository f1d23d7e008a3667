/*
 * A Unity popup component that shows a notice with a title, a description and one of three button
 * layouts: a centred OK only, OK plus Cancel, or OK plus Cancel plus a special button. The SetData
 * overloads turn a B1GameResultCode or a string key into system-message texts and then call one of
 * the SetDataOk* setters, which fill the labels, show the matching buttons and store the callbacks
 * in fields shared by the whole popup. The setters never change the panel's visibility, so a
 * caller sets the data and then calls Open. A click handler or OnAutoClose hides or finishes the
 * popup, clears every stored callback and then runs one of them. The static helpers serve as OK
 * callbacks: they switch the lobby to a shop tab, quit the application or reload the login scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class B1UIPopupNoticeIdentity : MonoBehaviour
{

    /// <summary>
    /// Keys compared by SetData(string). "Shop" is also the lobby name passed to
    /// B1LobbyManager.ChangeLobby and GetLobby. ItemSell, Gacha and EquipGem have no branch in
    /// SetData(string).
    /// </summary>
    public const string NORMALYN_POPUP_KEY_ItemSell = "ItemSell";
    public const string NORMALYN_POPUP_KEY_GACHA = "Gacha";
    public const string NORMALYN_POPUP_KEY_SHOP = "Shop";
    public const string NORMALYN_POPUP_KEY_BUYCHARACTER = "BuyCharacter";
    public const string NORMALYN_POPUP_KEY_CHARGEGOLD = "ChargeGold";
    public const string NORMALYN_POPUP_KEY_CHARGECRYSTAL = "ChargeCrystal";
    public const string NORMALYN_POPUP_KEY_CHARGEHEART = "ChargeHeart";
    public const string NORMALYN_POPUP_KEY_EQUIPGEM = "EquipGem";
    public const string NORMALYN_POPUP_KEY_EXIT = "Exit";
    public const string NORMALYN_POPUP_KEY_GiveUp = "Giveup";

    /// <summary>
    /// Only IsVisible is changed on this panel. Open shows it, and each click handler hides it
    /// before running its callback.
    /// </summary>
    public dfPanel PopupNoticePanel;

    public dfLabel TitleLabel;
    public dfLabel DescLabel;

    /// <summary>
    /// OkBtn and CancelBtn appear together in the two- and three-button layouts. CenterOkBtn is
    /// used only by SetDataOkOnly. OnAutoClose checks CenterOkBtn's visibility to tell which layout
    /// is showing.
    /// </summary>
    public dfButton OkBtn;
    public dfLabel OkBtnLabel;

    public dfButton CancelBtn;
    public dfLabel CancelBtnLabel;

    public dfButton CenterOkBtn;
    public dfLabel CenterOkBtnLabel;


    /// <summary>
    /// Shown only by SetDataWithSpecial. Every other setter hides it.
    /// </summary>
    public dfButton SpecialBtn;
    public dfLabel SpecialBtnLabel;

    /// <summary>
    /// Set by SetData(string). It is reset to empty by SetData(B1GameResultCode) and by every click
    /// or auto-close handler after that handler's callback returns.
    /// </summary>
    private string _currentKey = string.Empty;
    /// <summary>
    /// Written only when a result code adds its number to the description. Nothing here resets it
    /// to -1.
    /// </summary>
    private int _currentErrorCode = -1; //유니티에서 처리하지 못한 에러일때만 종료코드 노출

    /// <summary>
    /// At most one of these runs per close, because each handler nulls all three before it invokes
    /// its copy. A setter replaces only the fields it takes, so SetDataOkOnly leaves any earlier
    /// cancel and special callbacks in place.
    /// </summary>
    private CallbackOk _callbackOk;
    private CallbackCancel _callbackCancel;
    private CallbackSpeiclBtn _callbackSpecialBtn;


    /// <summary>
    /// Maps a server or client result code to message-table texts. Shortage codes replace the
    /// caller's OK callback with a shop-tab helper and use the two-button layout, with a null
    /// cancel callback, so Cancel only closes the popup. NetworkError and NotAvaliableVersion
    /// return early with the OK-only layout. Every other code breaks out of the switch into the
    /// shared suffix step and ends in SetDataOkOnly with the caller's callbackOK.
    /// </summary>
    public void SetData(B1GameResultCode gameResultCode, CallbackOk callbackOK = null, CallbackCancel callbackCancel = null)
    {
        _currentKey = string.Empty;

        string title = string.Empty;
        string desc = string.Empty;
        string okBtn = string.Empty;

        // These are the defaults for every case that does not assign title or okBtn itself. Cases
        // such as Item_Unequip_InvenMax or AdventureMode_PlayCountResetMax override only the
        // title.
        title = B1DataNodeHelper.GetSystemMessage(812);
        okBtn = B1DataNodeHelper.GetSystemMessage(103); //확인

        // -1 is the sentinel for "no number appended". A code whose integer value is -1 would get
        // no suffix.
        int exitCodeAdd = -1;

        switch (gameResultCode)
        {
            case B1GameResultCode.NetworkError:
                title = B1DataNodeHelper.GetSystemMessage(703);
                desc = B1DataNodeHelper.GetSystemMessage(892);
                okBtn = B1DataNodeHelper.GetSystemMessage(103); //확인
                SetDataOkOnly(title, desc, okBtn, callbackOK);
                return;
            case B1GameResultCode.NotAvaliableVersion:
                // The caller's callbackOK is discarded here, so OK always goes to the login scene
                // for this code.
                callbackOK = GotoLoginScene;
                desc = B1DataNodeHelper.GetSystemMessage(755);
                SetDataOkOnly(title, desc, okBtn, callbackOK);
                return;
            case B1GameResultCode.Player_ShieldShortage:
                // The cancel argument is omitted, so the Cancel button (labelled with message 102)
                // just hides the popup.
                callbackOK = OpenShopTabShield;
                desc = B1DataNodeHelper.GetSystemMessage(808);
                SetDataOkAndCancel(title, desc, okBtn, callbackOK);
                return;
            case B1GameResultCode.Player_GoldShortage:
                callbackOK = OpenShopTabGold;
                desc = B1DataNodeHelper.GetSystemMessage(806);
                SetDataOkAndCancel(title, desc, okBtn, callbackOK);
                return;
            case B1GameResultCode.Player_CashShortage:
                callbackOK = OpenShopTabCristal;
                desc = B1DataNodeHelper.GetSystemMessage(807);
                SetDataOkAndCancel(title, desc, okBtn, callbackOK);
                return;
            case B1GameResultCode.Player_ArcStoneShortage:
                callbackOK = OpenShopTabPackage;
                desc = B1DataNodeHelper.GetSystemMessage(810);
                SetDataOkAndCancel(title, desc, okBtn, callbackOK);
                return;
            // This is the only team-setting code that also appends its numeric value to the
            // description.
            case B1GameResultCode.Player_TeamSetting_CharObjIDDiplication:
                desc = B1DataNodeHelper.GetSystemMessage(840);
                exitCodeAdd = (int)gameResultCode;
                break;
            case B1GameResultCode.Player_TeamSetting_LeaderMustSet:
                desc = B1DataNodeHelper.GetSystemMessage(839);
                break;
            case B1GameResultCode.Player_TeamSetting_LeaderExitImpossible:
                desc = B1DataNodeHelper.GetSystemMessage(838);
                break;
            case B1GameResultCode.Player_SkillPointShortage:
                desc = B1DataNodeHelper.GetSystemMessage(631);
                break;



            case B1GameResultCode.Char_AleadyHas:
                desc = B1DataNodeHelper.GetSystemMessage(863);
                break;
            case B1GameResultCode.Char_Skill_LevelMax:
                desc = B1DataNodeHelper.GetSystemMessage(865);
                break;
            case B1GameResultCode.Char_Skill_RequireCharLevel:
                desc = B1DataNodeHelper.GetSystemMessage(866);
                break;
            case B1GameResultCode.Char_Skill_InvalidSkillTableId:
                desc = B1DataNodeHelper.GetSystemMessage(867);
                break;
            case B1GameResultCode.Char_Skill_HasNotSkillID:
                desc = B1DataNodeHelper.GetSystemMessage(867);
                break;
            case B1GameResultCode.Char_Evolve_GradeMax:
                desc = B1DataNodeHelper.GetSystemMessage(630);
                break;
            case B1GameResultCode.Char_Evolve_NotEnchantLevelMax:
                desc = B1DataNodeHelper.GetSystemMessage(629);
                break;
            case B1GameResultCode.Char_Evolve_NotEnoughResources:
                desc = B1DataNodeHelper.GetSystemMessage(628);
                break;
            case B1GameResultCode.Char_LevelUp_NeedResourceSelect:
                desc = B1DataNodeHelper.GetSystemMessage(662);
                break;
            case B1GameResultCode.Char_LevelUp_InvalidResources:
                desc = B1DataNodeHelper.GetSystemMessage(663);
                break;
            case B1GameResultCode.Char_Enchant_NeedResourceSelect:
                desc = B1DataNodeHelper.GetSystemMessage(664);
                break;
            case B1GameResultCode.Char_Enchant_InvalidResources:
                desc = B1DataNodeHelper.GetSystemMessage(663);
                break;
            case B1GameResultCode.Char_Enchant_EnchantLevelMax:
                desc = B1DataNodeHelper.GetSystemMessage(665);
                break;


            case B1GameResultCode.Item_Unequip_InvenMax:
                title = B1DataNodeHelper.GetSystemMessage(715);
                desc = B1DataNodeHelper.GetSystemMessage(870);
                break;
            case B1GameResultCode.Item_Equip_UnableCharClass:
                title = B1DataNodeHelper.GetSystemMessage(716);
                desc = B1DataNodeHelper.GetSystemMessage(871);
                break;
            case B1GameResultCode.Item_Equip_NotEequipEnable:
                desc = B1DataNodeHelper.GetSystemMessage(874);
                break;
            case B1GameResultCode.Item_Enchant_IsEquipedItem:
                desc = B1DataNodeHelper.GetSystemMessage(874);
                break;
            case B1GameResultCode.Item_Enchant_NotEnchantEnable:
                desc = B1DataNodeHelper.GetSystemMessage(837);
                break;
            case B1GameResultCode.Item_Enchant_LevelMax:
                desc = B1DataNodeHelper.GetSystemMessage(875);
                break;
            case B1GameResultCode.Item_Enchant_ResourceItemShortage:
                desc = B1DataNodeHelper.GetSystemMessage(836);
                break;
            case B1GameResultCode.Item_Evolve_RarityMax:
                desc = B1DataNodeHelper.GetSystemMessage(881);
                break;
            case B1GameResultCode.Item_Evolve_NotEnchantLevelMax:
                desc = B1DataNodeHelper.GetSystemMessage(882);
                break;
            case B1GameResultCode.Item_Evolve_NotEnoughResourceItems:
                desc = B1DataNodeHelper.GetSystemMessage(835);
                break;
            case B1GameResultCode.Item_Evolve_ResourceItemEquipped:
                desc = B1DataNodeHelper.GetSystemMessage(834);
                break;
            case B1GameResultCode.Item_Evolve_ResourceItemDuplicated:
                desc = B1DataNodeHelper.GetSystemMessage(833);
                break;
            case B1GameResultCode.Item_Evolve_MaxEvolveState:
                desc = B1DataNodeHelper.GetSystemMessage(632);
                break;
            case B1GameResultCode.Item_Evolve_NotEnoughLevel:
                desc = B1DataNodeHelper.GetSystemMessage(633);
                break;
            case B1GameResultCode.Item_Evolve_NeedResourceSelect:
                desc = B1DataNodeHelper.GetSystemMessage(642);
                break;

            case B1GameResultCode.Item_Compose_NotRarityMax:
                desc = B1DataNodeHelper.GetSystemMessage(832);
                break;
            case B1GameResultCode.Item_Compose_NotEnchantLevelMax:
                desc = B1DataNodeHelper.GetSystemMessage(831);
                break;
            case B1GameResultCode.Item_Compose_ResourceItemEquipped:
                desc = B1DataNodeHelper.GetSystemMessage(830);
                break;
            case B1GameResultCode.Item_Compose_MaxGrade:
                desc = B1DataNodeHelper.GetSystemMessage(7814);
                break;
            case B1GameResultCode.Item_Compose_NotExistResourceItems:
                desc = B1DataNodeHelper.GetSystemMessage(634);
                break;
            case B1GameResultCode.Item_Compose_NotEnoughResourceItems:
                desc = B1DataNodeHelper.GetSystemMessage(635);
                break;
            case B1GameResultCode.Item_Compose_InvalidResourceItems:
                desc = B1DataNodeHelper.GetSystemMessage(636);
                break;
            case B1GameResultCode.Item_Compose_InvalidComposeID:
                desc = B1DataNodeHelper.GetSystemMessage(636);
                break;
            case B1GameResultCode.Item_Extract_InvalidResourceItem:
                desc = B1DataNodeHelper.GetSystemMessage(637);
                break;
            case B1GameResultCode.Item_Extract_ResourceItemEquipped:
                desc = B1DataNodeHelper.GetSystemMessage(638);
                break;
            case B1GameResultCode.Item_Extract_ResourceItemMinLevel:
                desc = B1DataNodeHelper.GetSystemMessage(639);
                break;
            case B1GameResultCode.Item_LevelUp_NotUsableResourceItem:
                desc = B1DataNodeHelper.GetSystemMessage(640);
                break;
            case B1GameResultCode.Item_LevelUp_LevelMax:
                desc = B1DataNodeHelper.GetSystemMessage(641);
                break;
            case B1GameResultCode.Item_LevelUp_NotEnoughResourceItem:
                desc = B1DataNodeHelper.GetSystemMessage(642);
                break;

            case B1GameResultCode.Item_AreadyEquipped:
                desc = B1DataNodeHelper.GetSystemMessage(829);
                break;
            case B1GameResultCode.Item_AreadyUnquipped:
                desc = B1DataNodeHelper.GetSystemMessage(828);
                break;
            case B1GameResultCode.Item_Sell_NotExistItem:
                desc = B1DataNodeHelper.GetSystemMessage(827);
                break;
            case B1GameResultCode.Item_Sell_ImpossibleEquippedItem:
                desc = B1DataNodeHelper.GetSystemMessage(714);
                break;
            case B1GameResultCode.Item_InvenExtendLevelMax:
                title = B1DataNodeHelper.GetSystemMessage(747);
                desc = B1DataNodeHelper.GetSystemMessage(749);
                break;
            case B1GameResultCode.Gacha_ItemInvenMax:
                desc = B1DataNodeHelper.GetSystemMessage(877);
                break;
            case B1GameResultCode.Gacha_NotExist_TableId:
                desc = B1DataNodeHelper.GetSystemMessage(878);
                break;
            case B1GameResultCode.Gacha_ItemTypesError:
                desc = B1DataNodeHelper.GetSystemMessage(823);
                break;
            case B1GameResultCode.AdventureMode_PlayCountMax:
                desc = B1DataNodeHelper.GetSystemMessage(826);
                break;
            case B1GameResultCode.AdventureMode_ItemInvenMax:
                desc = B1DataNodeHelper.GetSystemMessage(736);
                break;
            case B1GameResultCode.AdventureMode_PlayCountResetMax:
                title = B1DataNodeHelper.GetSystemMessage(742);
                desc = B1DataNodeHelper.GetSystemMessage(744);
                break;
            case B1GameResultCode.AdventureMode_AutoClearRankCountShortage:
                desc = B1DataNodeHelper.GetSystemMessage(643);
                break;
            case B1GameResultCode.AdventureMode_AutoClearTicketCountShortage:
                desc = B1DataNodeHelper.GetSystemMessage(644);
                break;
            case B1GameResultCode.AdventureMode_RankReward_ItemInvenMax:
                desc = B1DataNodeHelper.GetSystemMessage(645);
                break;
            case B1GameResultCode.AdventureMode_RankReward_InvalidAcquireCondition:
                desc = B1DataNodeHelper.GetSystemMessage(646);
                break;
            case B1GameResultCode.AdventureMode_AutoReplayRankCountShortage:
                desc = B1DataNodeHelper.GetSystemMessage(643);
                break;
            case B1GameResultCode.ConquestMode_PlayCountMax:
                desc = B1DataNodeHelper.GetSystemMessage(647);
                break;
            case B1GameResultCode.ConquestMode_NeedDailyReset:
                desc = B1DataNodeHelper.GetSystemMessage(648);
                break;
            case B1GameResultCode.ConquestMode_NeedTeamSetting:
                desc = B1DataNodeHelper.GetSystemMessage(649);
                break;
            case B1GameResultCode.ConquestMode_NeedTeamHPRecovery:
                desc = B1DataNodeHelper.GetSystemMessage(650);
                break;
            case B1GameResultCode.ConquestMode_HPPotionShortage:
                desc = B1DataNodeHelper.GetSystemMessage(651);
                break;
            case B1GameResultCode.ConquestMode_PlayTicketShortage:
                desc = B1DataNodeHelper.GetSystemMessage(653);
                break;
            case B1GameResultCode.ConquestMode_PlayTicketRechargeCountMax:
                desc = B1DataNodeHelper.GetSystemMessage(654);
                break;
            case B1GameResultCode.DailyMode_NeedDailyReset:
                desc = B1DataNodeHelper.GetSystemMessage(652);
                break;
            case B1GameResultCode.DailyMode_PlayTicketShortage:
                desc = B1DataNodeHelper.GetSystemMessage(653);
                break;
            case B1GameResultCode.DailyMode_PlayTicketRechargeCountMax:
                desc = B1DataNodeHelper.GetSystemMessage(654);
                break;
            case B1GameResultCode.InfinityMode_NotExist_RewardBox:
                desc = B1DataNodeHelper.GetSystemMessage(655);
                break;
            case B1GameResultCode.InfinityMode_InfinityPointShortage:
                desc = B1DataNodeHelper.GetSystemMessage(656);
                break;
            case B1GameResultCode.InfinityMode_StarPointShortage:
                desc = B1DataNodeHelper.GetSystemMessage(657);
                break;
            case B1GameResultCode.InfinityMode_NotExist_EmptyRewardBoxSlot:
                desc = B1DataNodeHelper.GetSystemMessage(658);
                break;
            case B1GameResultCode.InfinityMode_NeedDailyReset:
                desc = B1DataNodeHelper.GetSystemMessage(659);
                break;
            case B1GameResultCode.InfinityMode_RewardBoxNotLocked:
                desc = B1DataNodeHelper.GetSystemMessage(660);
                break;
            case B1GameResultCode.InfinityMode_NeedGoogleLoginForOpenRewardBox:
                desc = B1DataNodeHelper.GetSystemMessage(661);
                break;
            // No description is set here, so the popup text becomes only the number. For a code
            // value of 7, desc goes from "" to "7".
            case B1GameResultCode.Quest_NotOpenTimeSection:
                exitCodeAdd = (int)gameResultCode;
                break;
            case B1GameResultCode.Attendence_NotExistReward:
                desc = B1DataNodeHelper.GetSystemMessage(1394);
                break;
            case B1GameResultCode.System_CloudSaveSuccess:
                desc = B1DataNodeHelper.GetSystemMessage(3971);
                break;
            case B1GameResultCode.System_CloudSaveFailed:
                desc = B1DataNodeHelper.GetSystemMessage(3972);
                break;
            case B1GameResultCode.System_CloudLoadSuccess:
                desc = B1DataNodeHelper.GetSystemMessage(3974);
                break;
            case B1GameResultCode.System_CloudLoadFailed:
                desc = B1DataNodeHelper.GetSystemMessage(3975);
                break;
            case B1GameResultCode.System_CloudSaveAndLoadNeedLogin:
                desc = B1DataNodeHelper.GetSystemMessage(3976);
                break;
            case B1GameResultCode.System_CloudLoadNotExistSavedData:
                desc = B1DataNodeHelper.GetSystemMessage(3993);
                break;
            // Like Quest_NotOpenTimeSection, this shows just the numeric code, with no message
            // text in front of it.
            case B1GameResultCode.AssetBundleError:
                exitCodeAdd = (int)gameResultCode;
                break;
            case B1GameResultCode.NotExistGameResultCode:
                exitCodeAdd = (int)gameResultCode;
                break;
            // Any code without its own case lands here too. It gets the generic message 862 with
            // the code's integer value appended.
            case B1GameResultCode.UnknownError:
            default:
                desc = B1DataNodeHelper.GetSystemMessage(862);
                exitCodeAdd = (int)gameResultCode;
                break;
        }

        // The number is appended straight after the message with no separator. If message 862 were
        // "Error" and the code value 42, the description would read "Error42".
        if (exitCodeAdd != -1)
        {
            _currentErrorCode = exitCodeAdd;
            desc = B1StringHelper.StrBuilder.Append(desc).Append(_currentErrorCode).ToString();
        }
        SetDataOkOnly(title, desc, okBtn, callbackOK);
    }

    /// <summary>
    /// Builds a confirmation popup for a fixed key. Each branch calls the first SetDataOkAndCancel
    /// overload, so the Cancel label is always message 102. A key that matches no branch, such as
    /// ItemSell, changes only _currentKey. The previous texts, callbacks and layout then stay on
    /// the popup. string.Equals here is an ordinal, case-sensitive comparison.
    /// </summary>
    public void SetData(string key, CallbackOk callbackOK = null, CallbackCancel callbackCancel = null)
    {
        _currentKey = key;

        if (string.Equals(NORMALYN_POPUP_KEY_BUYCHARACTER, key))
        {
            // The character comes from the lobby's current selection, not from a parameter, so the
            // selection must be set before this key is used.
            uint selectedCharacterId = B1LobbyManager.Instance.SelectedCharacterID;

            B1DataNode tbCharacter = B1DataNodeHelper.GetCharacterNode(selectedCharacterId);
            int areaIndex = (int)B1DataNodeHelper.GetUIntAttribute(tbCharacter, "BuyConditionClearAreaIndex");
            int stageIndex = (int)B1DataNodeHelper.GetUIntAttribute(tbCharacter, "BuyConditionClearStageIndex");
            int difficulty = (int)B1DataNodeHelper.GetUIntAttribute(tbCharacter, "BuyConditionClearStageDifficultyIndex");
            // The stage indices are read from the table as area, stage, difficulty, but
            // GetStageClear takes them in the order area, difficulty, stage.
            bool isClear = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageClear(areaIndex, difficulty, stageIndex);
            bool buyCashOnly = B1DataNodeHelper.GetCharacterBuyCashOnly(tbCharacter);

            string desc2;
            // Gold is offered only when the unlock stage is cleared and the character is not
            // cash-only. In every other case the price is shown in cash points, for example an
            // uncleared stage or a cash-only character.
            if (isClear && !buyCashOnly)
            {
                // The uint prices are cast to int, so a table value above int.MaxValue would turn
                // negative.
                desc2 = B1GlobalHelper.PriceString(null, (int)B1DataNodeHelper.GetCharacterBuyPriceGold(selectedCharacterId), "gold");
            }
            else
            {
                desc2 = B1GlobalHelper.PriceString(null, (int)B1DataNodeHelper.GetCharacterBuyPriceCash(selectedCharacterId), "cashpoint");
            }

            // The price string goes into the OK button label, the third argument. The description
            // is message 801 formatted with the character's name.
            SetDataOkAndCancel(B1DataNodeHelper.GetSystemMessage(701), B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(801), B1DataNodeHelper.GetCharacterNameStr(selectedCharacterId)), desc2, callbackOK, callbackCancel);
        }
        else if (string.Equals(NORMALYN_POPUP_KEY_SHOP, key))
        {
            // The cast uses as, so if the "Shop" lobby is not a B1LobbyShop, the
            // .SelectedShopTableId access throws a NullReferenceException.
            uint shopId = (B1LobbyManager.Instance.GetLobby(NORMALYN_POPUP_KEY_SHOP) as B1LobbyShop).SelectedShopTableId;
            uint price = B1DataNodeHelper.GetShopPrice(shopId);
            string priceDataType = B1DataNodeHelper.GetShopPriceType(shopId);
            string desc2 = string.Empty;
            // A price type other than Cash, Gold or Currency leaves desc2 empty, so the OK button
            // gets a blank label.
            if (string.Equals(priceDataType, "Cash"))
            {
                desc2 = B1GlobalHelper.PriceString(null, (int)price, "cashpoint");
            }
            else if (string.Equals(priceDataType, "Gold"))
            {
                desc2 = B1GlobalHelper.PriceString(null, (int)price, "gold");
            }
            else if (string.Equals(priceDataType, "Currency"))
            {
                // Real-money items take their price text from B1UIAPManager by product code
                // instead of formatting the table price.
                string productCode = B1DataNodeHelper.GetShopProductCode(shopId);
                desc2 = MonoSingleton<B1UIAPManager>.Instance.GetPriceString(productCode);
            }
            // The shop item's name is looked up in two steps: GetShopNameLinkID gives a message
            // ID, which is then resolved with GetSystemMessage before being formatted into message
            // 801.
            SetDataOkAndCancel(B1DataNodeHelper.GetSystemMessage(701), B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(801), B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetShopNameLinkID(shopId))), desc2, callbackOK, callbackCancel);
        }
        else if (string.Equals(NORMALYN_POPUP_KEY_CHARGEGOLD, key))
        {
            SetDataOkAndCancel(B1DataNodeHelper.GetSystemMessage(704), B1DataNodeHelper.GetSystemMessage(806), B1DataNodeHelper.GetSystemMessage(103), callbackOK, callbackCancel); // 골드 충전/ 충전하러가기 / 확인
        }
        else if (string.Equals(NORMALYN_POPUP_KEY_CHARGECRYSTAL, key))
        {
            SetDataOkAndCancel(B1DataNodeHelper.GetSystemMessage(705), B1DataNodeHelper.GetSystemMessage(807), B1DataNodeHelper.GetSystemMessage(103), callbackOK, callbackCancel); // 크리스탈 충전/ 충전하러가기 / 확인
        }
        else if (string.Equals(NORMALYN_POPUP_KEY_CHARGEHEART, key))
        {
            SetDataOkAndCancel(B1DataNodeHelper.GetSystemMessage(706), B1DataNodeHelper.GetSystemMessage(808), B1DataNodeHelper.GetSystemMessage(103), callbackOK, callbackCancel); // 방패 충전/ 충전하러가기 / 확인
        }
        else if (string.Equals(NORMALYN_POPUP_KEY_EXIT, key))
        {
            SetDataOkAndCancel(B1DataNodeHelper.GetSystemMessage(709), B1DataNodeHelper.GetSystemMessage(811), B1DataNodeHelper.GetSystemMessage(103), callbackOK, callbackCancel); // 게임종료/ 게임을 종료할까요? / 확인
        }
        else if (string.Equals(NORMALYN_POPUP_KEY_GiveUp, key))
        {
            SetDataOkAndCancel(B1DataNodeHelper.GetSystemMessage(734), B1DataNodeHelper.GetSystemMessage(735), B1DataNodeHelper.GetSystemMessage(103), callbackOK, callbackCancel); // 전투포기하기/정말 게임을 포기할까요?(복구불가) / 확인
        }
    }

    /// <summary>
    /// Single centred-button layout. Only _callbackOk is overwritten, so cancel and special
    /// callbacks from an earlier setup remain stored. OnAutoClose treats this layout as an OK,
    /// because CenterOkBtn is visible.
    /// </summary>
    public void SetDataOkOnly(string title, string desc, string okBtn, CallbackOk callbackOK = null)
    {
        this._callbackOk = callbackOK;

        B1GlobalHelper.SetText(TitleLabel, title);
        B1GlobalHelper.SetText(DescLabel, desc);

        B1GlobalHelper.SetVisible(CenterOkBtn, true);
        B1GlobalHelper.SetText(CenterOkBtnLabel, okBtn);

        B1GlobalHelper.SetVisible(OkBtn, false);
        B1GlobalHelper.SetVisible(CancelBtn, false);
        B1GlobalHelper.SetVisible(SpecialBtn, false);
    }

    /// <summary>
    /// The only setter that shows SpecialBtn. All three callbacks are replaced, even when a null is
    /// passed for one of them.
    /// </summary>
    public void SetDataWithSpecial(string title, string desc, string okBtn, string cancelBtn, string specialBtnDesc, CallbackOk callbackOK, CallbackCancel callbackCancel, CallbackSpeiclBtn callbackSpecial)
    {
        this._callbackOk = callbackOK;
        this._callbackCancel = callbackCancel;
        this._callbackSpecialBtn = callbackSpecial;

        B1GlobalHelper.SetText(TitleLabel, title);
        B1GlobalHelper.SetText(DescLabel, desc);

        B1GlobalHelper.SetVisible(OkBtn, true);
        B1GlobalHelper.SetText(OkBtnLabel, okBtn);

        B1GlobalHelper.SetVisible(CancelBtn, true);
        B1GlobalHelper.SetText(CancelBtnLabel, cancelBtn);

        B1GlobalHelper.SetVisible(SpecialBtn, true);
        B1GlobalHelper.SetText(SpecialBtnLabel, specialBtnDesc);

        B1GlobalHelper.SetVisible(CenterOkBtn, false);
    }

    /// <summary>
    /// Same as the next overload except that the Cancel label is always message 102. This overload
    /// is picked whenever the fourth argument is a callback rather than a string.
    /// </summary>
    public void SetDataOkAndCancel(string title, string desc, string okBtn, CallbackOk callbackOK = null, CallbackCancel callbackCancel = null)
    {
        this._callbackOk = callbackOK;
        this._callbackCancel = callbackCancel;

        B1GlobalHelper.SetText(TitleLabel, title);
        B1GlobalHelper.SetText(DescLabel, desc);

        B1GlobalHelper.SetVisible(OkBtn, true);
        B1GlobalHelper.SetText(OkBtnLabel, okBtn);

        B1GlobalHelper.SetVisible(CancelBtn, true);
        B1GlobalHelper.SetText(CancelBtnLabel, B1DataNodeHelper.GetSystemMessage(102));

        B1GlobalHelper.SetVisible(CenterOkBtn, false);
        B1GlobalHelper.SetVisible(SpecialBtn, false);
    }

    /// <summary>
    /// Lets the caller choose the Cancel label. Both callbacks are overwritten, including with
    /// null.
    /// </summary>
    public void SetDataOkAndCancel(string title, string desc, string okBtn, string cancelBtn, CallbackOk callbackOK = null, CallbackCancel callbackCancel = null)
    {
        this._callbackOk = callbackOK;
        this._callbackCancel = callbackCancel;

        B1GlobalHelper.SetText(TitleLabel, title);
        B1GlobalHelper.SetText(DescLabel, desc);

        B1GlobalHelper.SetVisible(OkBtn, true);
        B1GlobalHelper.SetText(OkBtnLabel, okBtn);

        B1GlobalHelper.SetVisible(CancelBtn, true);
        B1GlobalHelper.SetText(CancelBtnLabel, cancelBtn);

        B1GlobalHelper.SetVisible(CenterOkBtn, false);
        B1GlobalHelper.SetVisible(SpecialBtn, false);
    }
    /// <summary>
    /// Only shows the panel. The text and buttons must already be set by one of the SetData*
    /// methods, since Open does not touch them.
    /// </summary>
    public void Open()
    {
        PopupNoticePanel.IsVisible = true;
    }

    /// <summary>
    /// The panel is hidden and all callbacks are cleared before the stored OK callback runs. A
    /// callback that sets new data and calls Open therefore leaves the popup visible with its new
    /// callbacks. _currentKey is cleared after the callback returns, so a key set by the callback
    /// itself does not survive. When no OK callback is stored, the cancel and special callbacks are
    /// left as they are.
    /// </summary>
    public void OnClickOK()
    {
        PopupNoticePanel.IsVisible = false;

        if (null != _callbackOk)
        {
            B1DebugHelper.Log("Call callback start " + _callbackOk);
            var tempCallback = _callbackOk;
            _callbackOk = null;
            _callbackCancel = null;
            _callbackSpecialBtn = null;

            tempCallback();
        }

        _currentKey = string.Empty;
    }

    /// <summary>
    /// Mirrors OnClickOK for the cancel callback. The copy, the clearing and the invoke happen in
    /// the same order, so a callback can safely reopen the popup.
    /// </summary>
    public void OnClickCancel()
    {
        PopupNoticePanel.IsVisible = false;

        if (null != _callbackCancel)
        {
            var tempCallback = _callbackCancel;
            _callbackCancel = null;
            _callbackOk = null;
            _callbackSpecialBtn = null;

            tempCallback();
        }
        _currentKey = string.Empty;
    }

    /// <summary>
    /// Runs the special-button callback, following the same hide, copy, clear and invoke order as
    /// the other click handlers.
    /// </summary>
    public void OnClickSpecialBtn()
    {
        PopupNoticePanel.IsVisible = false;

        if (null != _callbackSpecialBtn)
        {
            var tempCallback = _callbackSpecialBtn;
            _callbackCancel = null;
            _callbackOk = null;
            _callbackSpecialBtn = null;

            tempCallback();
        }
        _currentKey = string.Empty;

    }

    /// <summary>
    /// Closes without a click. It does not hide PopupNoticePanel itself. The visible layout decides
    /// which callback runs: the OK-only layout runs the OK callback, and the two- and three-button
    /// layouts run the cancel callback. The special callback is never invoked from here, but it is
    /// cleared along with the others when a callback runs.
    /// </summary>
    public void OnAutoClose()
    {
        if (CenterOkBtn.IsVisible)
        {
            if (null != _callbackOk)
            {
                var tempCallback = _callbackOk;
                _callbackOk = null;
                _callbackCancel = null;
                _callbackSpecialBtn = null;

                tempCallback();
            }
        }
        else
        {

            if (null != _callbackCancel)
            {
                var tempCallback = _callbackCancel;
                _callbackOk = null;
                _callbackCancel = null;
                _callbackSpecialBtn = null;
                tempCallback();
            }
        }
        _currentKey = string.Empty;
    }

    /// <summary>
    /// Replaces one stored callback without touching texts or buttons. Call it after the SetData*
    /// method, because those methods overwrite the callbacks they take.
    /// </summary>
    public void SetCallbackOK(CallbackOk calbackOK)
    {
        _callbackOk = calbackOK;
    }

    public void SetCallbackCancel(CallbackCancel calbackCancel)
    {
        _callbackCancel = calbackCancel;
    }

    public void SetCallbackSpecialBtn(CallbackSpeiclBtn callback)
    {
        _callbackSpecialBtn = callback;
    }



    /// <summary>
    /// Each shop helper switches to the "Shop" lobby first and then fetches it to select a tab. If
    /// the fetched lobby is not a B1LobbyShop, the as cast yields null and the tab call throws.
    /// SetData(B1GameResultCode) uses these as OK callbacks for the shortage codes.
    /// </summary>
    public static void OpenShopTabShield()
    {
        B1LobbyManager.Instance.ChangeLobby(NORMALYN_POPUP_KEY_SHOP);
        var lobby = B1LobbyManager.Instance.GetLobby(NORMALYN_POPUP_KEY_SHOP) as B1LobbyShop;
        lobby.OnClickTabShield();
    }

    public static void OpenShopTabGold()
    {
        B1LobbyManager.Instance.ChangeLobby(NORMALYN_POPUP_KEY_SHOP);
        var lobby = B1LobbyManager.Instance.GetLobby(NORMALYN_POPUP_KEY_SHOP) as B1LobbyShop;
        lobby.OnClickTabGold();

    }

    public static void OpenShopTabCristal()
    {
        B1LobbyManager.Instance.ChangeLobby(NORMALYN_POPUP_KEY_SHOP);
        var lobby = B1LobbyManager.Instance.GetLobby(NORMALYN_POPUP_KEY_SHOP) as B1LobbyShop;
        lobby.OnClickTabCristal();
    }

    public static void OpenShopTabPackage()
    {
        B1LobbyManager.Instance.ChangeLobby(NORMALYN_POPUP_KEY_SHOP);
        var lobby = B1LobbyManager.Instance.GetLobby(NORMALYN_POPUP_KEY_SHOP) as B1LobbyShop;
        lobby.OnClickPackageTab();
    }

    /// <summary>
    /// Application.Quit closes a built player. It is ignored inside the Unity editor.
    /// </summary>
    public static void ServerStatusCheckGameQuit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Starts the loading screen owned by the game controller when one exists, and otherwise the
    /// lobby manager's. It then stops the background music and loads "LoginScene" by name.
    /// SetData(B1GameResultCode) forces this as the OK callback for NotAvaliableVersion.
    /// </summary>
    public static void GotoLoginScene()
    {
        if (B1ObjectHelper.gGameController != null)
        {
            B1ObjectHelper.gGameController.LodingScreen.LoadingStart();
        }
        else
        {
            B1LobbyManager.Instance.LoadingScreen.LoadingStart();
        }
        MonoSingleton<B1SoundManager>.Instance.StopBGM();
        SceneManager.LoadScene("LoginScene");
    }

    /// <summary>
    /// Three parameterless delegate types with the same shape, one for each button field. A method
    /// group such as GotoLoginScene converts to any of them.
    /// </summary>
    public delegate void CallbackOk();
    public delegate void CallbackCancel();
    public delegate void CallbackSpeiclBtn();
}
