/*
 * Sends gameplay, shop, ad, currency and error events to Unity Analytics from a singleton
 * component. Each Record method runs the same gate: it logs and returns when B1GameClient reports
 * recording disabled, then logs and returns when Initialize has not run. Past the gates it clears
 * a shared parameter dictionary, fills it with one or a few key/value pairs, and passes it to
 * Analytics.CustomEvent (RecordTransaction also calls Analytics.Transaction) under a fixed event
 * name. Initialize must run before any event can be sent; earlier calls are dropped, not queued.
 * The string constants are the step, ad, currency-use, option and error names callers pass in as
 * keys.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// The only state is the ready flag and two reusable parameter dictionaries. Every Record method
/// clears and refills a dictionary instead of building a new one for each event.
/// </summary>
public class B1AnalyticsManager : MonoSingleton<B1AnalyticsManager>
{
    /// <summary>
    /// Set by Initialize and never cleared again. Every Record method checks it after the enable
    /// check, and drops its event while it is false.
    /// </summary>
    private bool _initialize;
    /// <summary>
    /// Shared by every Record method except the clear branch of RecordAdvModeStageEnd. Each method
    /// clears it first, so keys from the previous event never ride along with the next one. Methods
    /// that fill it with Add throw if given a null key, because Dictionary rejects null keys.
    /// </summary>
    private Dictionary<string, object> _eventRecord = new Dictionary<string, object>();
    /// <summary>
    /// A second parameter dictionary, used only by the area-clear event in RecordAdvModeStageEnd.
    /// </summary>
    private Dictionary<string, object> _eventRecord2 = new Dictionary<string, object>();

    ////////////////////////////////////////////////////////////////////////
    #region Funnel Tracking

    public const string Funnel1_FirstLoading = "FirstLoading";                      // Loading
    public const string Funnel2_Tuto_Start = "Tuto_Start";                         // Tuto Beginning of synopsis
    public const string Funnel3_Tuto_SkelKingKill = "Tuto_SkelKingKill";            // Tuto Kill skelking
    public const string Funnel4_FirstStageCleart = "FirstStageClear";               // Stage1_1 Clear
    public const string Funnel5_SecondHeroPartnerJoin = "SecondHeroPartnerJoin";    // Magician hero join
    public const string Funnel6_SecondStageClear = "SecondStageClear";              // Stage1_3 Clear
    public const string Funnel7_ThirdHeroPartnerJoin = "ThirdHeroPartnerJoin";      // Archer hero join
    public const string Funnel8_ThirdStageClear = "ThirdStageClear";                // Stage1_5 Clear
    public const string Funnel9_TreasureBoxOpen1 = "TreasureBoxOpen";               // Open TreasureBox1 (when reached 20% quest progress for second time)
    public const string Funnel10_ItemEquip = "ItemEquip";                           // Click the item tab
    public const string Funnel11_TutorialCompleted = "TutorialCompleted";           // Tutorial complete

    /// <summary>
    /// Sends every tutorial step under the one event name "Tutorial" and tells the steps apart by
    /// key. The caller passes one of the Funnel constants, and that constant becomes the only key,
    /// with the value 1.
    /// </summary>
    public void RecordFunnelTutorial(string stepName)
    {
        // The enable check comes before the initialization check. With recording disabled, the
        // Pass message is logged and the method returns even before Initialize has run; every
        // Record method below keeps this same order.
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordFunnelTutorial Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }

        // Example: stepName Funnel4_FirstStageCleart sends Tutorial with {FirstStageClear: 1}. A
        // null stepName makes Add throw before anything is sent.
        _eventRecord.Clear();
        _eventRecord.Add(stepName, 1);

        // A failed send is only written to the debug log. There is no retry, and the step is not
        // remembered for a later attempt.
        AnalyticsResult result = Analytics.CustomEvent("Tutorial", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordFunnelTutorial" + result.ToString());
    }

    #endregion

    ////////////////////////////////////////////////////////////////////////
    #region Ads request & show
    public const string AdsType_AdvModeRequest_Gold             = "AdvModeReq_Gold";
    /// <summary>
    /// These ad names are passed as adsType to RecordAdsRequest, RecordAdsView or
    /// RecordViewAdsInterstitial. There each name becomes a dictionary key, so the name itself
    /// identifies the ad placement in the data.
    /// </summary>
    public const string AdsType_AdvModeRequest_Cash             = "AdvModeReq_Cash";
    public const string AdsType_AdvModeRequest_Shield           = "AdvModeReq_Shield";
    public const string AdsType_InfinityModeRequest_Gold        = "InfiModeReq_Gold";
    public const string AdsType_InfinityModeRequest_Cash        = "InfiModeReq_Cash";
    public const string AdsType_InfinityModeRequest_Shield      = "InfiModeReq_Shield";
    public const string AdsType_ConquestModeRequest_Gold        = "ConqModeReq_Gold";
    public const string AdsType_ConquestModeRequest_Cash        = "ConqModeReq_Cash";
    public const string AdsType_ConquestModeRequest_Shield      = "ConqModeReq_Shield";
    public const string AdsType_DailyModeRequest_Gold           = "DailyModeReq_Gold";
    public const string AdsType_DailyModeRequest_Cash           = "DailyModeReq_Cash";
    public const string AdsType_DailyModeRequest_Shield         = "DailyModeReq_Shield";
    public const string AdsType_DailyModeRequest_ArcStone       = "DailyModeReq_ArcStone";

    public const string AdsType_AdvMode_Gold                    = "AdvMode_Gold";
    public const string AdsType_AdvMode_Cash                    = "AdvMode_Cash";
    public const string AdsType_AdvMode_Shield                  = "AdvMode_Shield";
    public const string AdsType_AdvMode_AutoReplay              = "AdvMode_AutoReplay";
    public const string AdsType_InfinityMode_Gold               = "InfiMode_Gold";
    public const string AdsType_InfinityMode_Cash               = "InfiMode_Cash";
    public const string AdsType_InfinityMode_Shield             = "InfiMode_Shield";
    public const string AdsType_InfinityMode_AutoReplay         = "InfiMode_AutoReplay";
    public const string AdsType_ConquestMode_Gold               = "ConqMode_Gold";
    public const string AdsType_ConquestMode_Cash               = "ConqMode_Cash";
    public const string AdsType_ConquestMode_Shield             = "ConqMode_Shield";
    public const string AdsType_DailyMode_Gold                  = "DailyMode_Gold";
    public const string AdsType_DailyMode_Cash                  = "DailyMode_Cash";
    public const string AdsType_DailyMode_Shield                = "DailyMode_Shield";
    public const string AdsType_DailyMode_ArcStone              = "DailyMode_ArcStone";

    public const string AdsType_Shop_Gold                       = "Shop_Gold";
    public const string AdsType_Shop_Cash                       = "Shop_Cash";
    public const string AdsType_Shop_Shield                     = "Shop_Shield";
    public const string AdsType_Shop_GoldBuff                   = "Shop_GoldBuff";

    public const string AdsType_AutoSkill                       = "AutoSkill";
    public const string AdsType_AutoReplay                      = "AutoReplay";

    /// <summary>
    /// Has the same text as Anal_CrystalUse_SkillPoint. Passed to the ad methods it lands under
    /// RquestAds or ViewAds, and passed to RecordCrystalUse it lands under CrystalUse, so the event
    /// name keeps the two apart.
    /// </summary>
    public const string AdsType_SkillPoint                      = "SkillPoint";


    public const string AdsType_InfinityBoxReduceTime1          = "InfiBoxReduceTime1";
    public const string AdsType_InfinityBoxReduceTime2          = "InfiBoxReduceTime2";
    public const string AdsType_InfinityBoxReduceTime3          = "InfiBoxReduceTime3";
    public const string AdsType_InfinityBoxReduceTime4          = "InfiBoxReduceTime4";
    public const string AdsType_InfinityBox3ReduceTime          = "InfiBox3ReduceTime";
    public const string AdsType_InfinityBox4ReduceTime          = "InfiBox4ReduceTime";

    public const string AdsType_ConquestModeHPPotionBuy         = "ConqHPPotionBuy";
    public const string AdsType_ConquestModeRevival             = "ConqRevival";

    public const string AdsType_RestRewardDbl                   = "RestRewardDbl";

    public const string AdsType_Gacha_Equipment                 = "Gacha_Eq";
    public const string AdsType_Gacha_Material                  = "Gacha_Mt";
    public const string AdsType_Gacha_Arcstone                  = "Gacha_Arc";

    public const string AdsType_interstitial_Event              = "Itr_Atn_Event";
    public const string AdsType_interstitial_Attendance         = "Itr_Atn_Conti";
    public const string AdsType_interstitial_Cumulative         = "Itr_Atn_Cumul";
    public const string AdsType_interstitial_ConnectionTime     = "Itr_Atn_Conn";
    public const string AdsType_interstitial_Rest               = "Itr_Atn_Rest";
    public const string AdsType_interstitial_AdvModeReward      = "Itr_Atn_AdvModeReward";

    #endregion

    ////////////////////////////////////////////////////////////////////////
    #region Record Crystal Currency Use
    public const string Anal_InfinityMode_InfinityBoxCreate1    = "InfiBoxCreate1";
    /// <summary>
    /// Keys for RecordInfinityModeBoxCreate, which sends each with the value 1 under the
    /// InfiModeBoxCreate event.
    /// </summary>
    public const string Anal_InfinityMode_InfinityBoxCreate2    = "InfiBoxCreate2";
    public const string Anal_InfinityMode_InfinityBoxCreate3    = "InfiBoxCreate3";
    public const string Anal_InfinityMode_InfinityBoxCreate4    = "InfiBoxCreate4";

    /// <summary>
    /// Keys for RecordCrystalUse, where each is paired with the amount spent and sent under the
    /// CrystalUse event.
    /// </summary>
    public const string Anal_CrystalUse_InfitniyBoxOpenNow1     = "InfiBoxOpenNow1";
    public const string Anal_CrystalUse_InfitniyBoxOpenNow2     = "InfiBoxOpenNow2";
    public const string Anal_CrystalUse_InfitniyBoxOpenNow3     = "InfiBoxOpenNow3";
    public const string Anal_CrystalUse_InfitniyBoxOpenNow4     = "InfiBoxOpenNow4";
    public const string Anal_CrystalUse_AdvModePlayTicket       = "AdvModePlayTicket";
    public const string Anal_CrystalUse_DailyModePlayTick       = "DailyModePlayTicket";
    public const string Anal_CrystalUse_ConquestModePlayTick    = "ConqModePlayTicket";
    public const string Anal_CrystalUse_ConquestModeHPPotion    = "ConqModeHPPotion";
    public const string Anal_CrystalUse_ConquestModeRevival     = "ConqModeRevival";
    public const string Anal_CrystalUse_SkillPoint              = "SkillPoint";
    public const string Anal_CrystalUse_AutoSkillBuff           = "AutoSkillBuff";
    public const string Anal_CrystalUse_AutoReplayBuff          = "AutoReplayBuff";
    public const string Anal_CrystalUse_InvenExtend             = "InvenExtend";
    public const string Anal_CrystalUse_SkillLevelUp            = "SkillLevelUp";
    public const string Anal_CrystalUse_ItemExtract             = "ItemExtract";
    public const string Anal_CrystalUse_ItemCompose             = "ItemCompose";

    /// <summary>
    /// Several gold-use values repeat crystal-use values: SkillLevelUp, ItemCompose and
    /// ItemExtract. RecordGoldUse sends them under GoldUse, so only the event name shows which
    /// currency was spent.
    /// </summary>
    public const string Anal_GoldUse_SkillLevelUp               = "SkillLevelUp";
    public const string Anal_GoldUse_CharLevelUp                = "CharLevelUp";
    public const string Anal_GoldUse_CharEnchant                = "CharEnchant";
    public const string Anal_GoldUse_CharEvolve                 = "CharEvolve";
    public const string Anal_GoldUse_ItemLevelUp                = "ItemLevelUp";
    public const string Anal_GoldUse_ItemEnchant                = "ItemEnchant";
    public const string Anal_GoldUse_ItemEvolve                 = "ItemEvolve";
    public const string Anal_GoldUse_ItemCompose                = "ItemCompose";
    public const string Anal_GoldUse_ItemExtract                = "ItemExtract";
    public const string Anal_GoldUse_AutoSkill                  = "AutoSkill";

    /// <summary>
    /// Keys for RecordArcstoneUse, sent under the ArcstoneUse event. SkillLevelUp and CharEvolve
    /// repeat gold-use names, and the event name separates them.
    /// </summary>
    public const string Anal_ArcStoneUse_SkillLevelUp           = "SkillLevelUp";
    public const string Anal_ArcStoneUse_CharEvolve             = "CharEvolve";
    public const string Anal_ArcStoneUse_EquipmentEvolve        = "EquipEvolve";

    #endregion

    ////////////////////////////////////////////////////////////////////////
    #region Option Setting Event
    public const string Anal_OptionSetting_ControlType_VirtualPad           = "ControlType_VirtualPad";
    /// <summary>
    /// Keys for RecordOptionSetting. Its value parameter is a plain object, so a control type, a
    /// flag or a size can all be sent under the same Option event.
    /// </summary>
    public const string Anal_OptionSetting_ControlType_Touch                = "ControlType_Touch";
    public const string Anal_OptionSetting_VirtualPad_Fixed                 = "JoystickFixed";
    public const string Anal_OptionSetting_VirtualPad_Dynamic               = "JoystickDynamic";
    public const string Anal_OptionSetting_VirtualPadSize                   = "VirtualPadSize";
    public const string Anal_OptionSetting_SkillBtnPosLeft                  = "SkillBtnPosLeft";
    public const string Anal_OptionSetting_SkillBtnPosRight                 = "SkillBtnPosRight";

    #endregion

    ////////////////////////////////////////////////////////////////////////
    #region Error Record
    public const string Anal_Error_Purchase_Google_BillingSetupFinished                 = "Ggl_BillingSetupFinished";
    /// <summary>
    /// Error-phase keys for RecordPurchaseError. The caller's response text becomes the value, all
    /// under the PurchaseProcess event.
    /// </summary>
    public const string Anal_Error_Purchase_Google_ProductsFinised                      = "Ggl_ProductsFinished";
    public const string Anal_Error_Purchase_Google_ProductConsumed                      = "Ggl_ProductConsumed";
    public const string Anal_Error_Purchase_Google_ProductConsumedPass                  = "Ggl_ProductConsumedPass";
    public const string Anal_Error_Purchase_Google_ProductPurchased                     = "Ggl_ProductPurchased";
    public const string Anal_Error_Purchase_Google_Nanoo_RequsetPurchase_Try            = "Ggl_Nanoo_ReqPurchase_Try";
    public const string Anal_Error_Purchase_Google_Nanoo_RequsetPurchase_Failed         = "Ggl_Nanoo_ReqPurchase_Failed";
    public const string Anal_Error_Purchase_Google_Nanoo_RequsetPurchase_NetworkErr     = "Ggl_Nanoo_ReqPurchaseTry_NetErr";
    public const string Anal_Error_Purchase_Google_Nanoo_ReceiptValidator_Try           = "Ggl_Nanoo_ReceiptValidator_Try";
    public const string Anal_Error_Purchase_Google_Nanoo_ReceiptValidator_Failed        = "Ggl_Nanoo_ReceiptValid_Failed";
    public const string Anal_Error_Purchase_Google_Nanoo_ReceiptValidator_NetworkErr    = "Ggl_Nanoo_ReceiptValid_NetErr";

    public const string Anal_Error_Purchase_ios_StoreKitInitFailed                      = "PurErr_ios_StoreKitInitFailed";
    public const string Anal_Error_Purchase_ios_TransactionComplete_Failed              = "PurErr_ios_TransactionComplete_Failed";
    public const string Anal_Error_Purchase_ios_ReceiptLoaded_NoReceipt                 = "PurErr_ios_ReceiptLoaded_NoReceipt";
    public const string Anal_Error_Purchase_ios_ReceiptValidator                        = "PurErr_ios_Nanoo_ReceiptValidator";

    public const string Anal_Error_Purchase_UIAP_Failed                                 = "UIAP_Fail";
    public const string Anal_Error_Purchase_UIAP_InitFailed                             = "UIAP_InitFail";



    /// <summary>
    /// Title keys for RecordError. The caller's description becomes the value, all under the Error
    /// event.
    /// </summary>
    public const string Anal_Error_Exception_GameSave                                   = "Error_Exep_GameSave";
    public const string Anal_Error_Exception_GameLoad_RallBack                          = "Error_Exep_GameLoad_RollBack";
    public const string Anal_Error_Exception_GameLoad_RallBackFailed                    = "Error_Exep_GameLoad_RollBackFaild";

    #endregion
    




    /// <summary>
    /// Turns on event sending and reports the client version exactly once. Later calls return at
    /// the first check, so the version event is never sent twice from one instance.
    /// </summary>
    public void Initialize()
    {
        if (_initialize)
            return;

        // The flag must be set before the call below. RecordClientVersion runs the same
        // initialization gate and would otherwise drop the version event.
        _initialize = true;

        // If recording is disabled at this moment, the version event is skipped for good, because
        // a repeat Initialize call returns before reaching this line.
        RecordClientVersion(MonoSingleton<B1GameClient>.Instance.GetVersionString());
    }

    ////////////////////////////////////////////////////////////////////////
    #region AdvMode Record

    public void RecordAdvModeStageEnd(int stageAreaIndex, int stageIndex, int stageDiffIndex, bool clear, bool giveup, int progress, int missionRankCount, bool firstClearMission)
    {
        // Sends a fail or give-up event for a stage that was not cleared, and a per-area event for
        // a stage that was cleared. Only the stage indices and the two flags shape what is sent.
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordAdvModeStageEnd Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }

        // The not-cleared path writes its stage string into _eventRecord and sends either
        // AdvModeGiveup or AdvModeFail. Neither result is checked or logged.
        if (clear == false)
        {
            // Area and stage are shifted to 1-based, but the difficulty index is appended as
            // given. Example: area 0, stage 2, difficulty 1 gives "1-3-1".
            string stageInfoStr = B1StringHelper.StrBuilder.Append(stageAreaIndex + 1).Append("-").Append(stageIndex + 1).Append("-").Append(stageDiffIndex).ToString();
            _eventRecord.Clear();
            _eventRecord["stage"] = stageInfoStr;
            // Give-up wins when the stage was not cleared. Any other not-cleared end counts as a
            // fail.
            if (giveup)
            {
                AnalyticsResult giveupStage = Analytics.CustomEvent("AdvModeGiveup", _eventRecord);
            }
            else
            {
                AnalyticsResult failStage = Analytics.CustomEvent("AdvModeFail", _eventRecord);
            }
        }

        // clear
        if (clear == true)
        {
            string eventString;
            // Difficulty 0, 1 and 2 choose the NormalArea, NightmarArea and HellArea prefixes plus
            // the 1-based area, so area 1 on difficulty 2 gives "HellArea2". Any other difficulty
            // returns without sending a clear event.
            if (stageDiffIndex == 0)
                eventString = B1StringHelper.StrBuilder.Append("NormalArea").Append(stageAreaIndex + 1).ToString();
            else if (stageDiffIndex == 1)
                eventString = B1StringHelper.StrBuilder.Append("NightmarArea").Append(stageAreaIndex + 1).ToString();
            else if (stageDiffIndex == 2)
                eventString = B1StringHelper.StrBuilder.Append("HellArea").Append(stageAreaIndex + 1).ToString();
            else
                return;

            // The stage number is stored as an int, not a string, with a 1-based value. Example:
            // stageIndex 4 sends {stage: 5} under the area event name built above.
            _eventRecord2.Clear();
            _eventRecord2["stage"] = stageIndex + 1;

            AnalyticsResult result = Analytics.CustomEvent(eventString, _eventRecord2);
            if (result != AnalyticsResult.Ok)
                B1DebugHelper.Log("RecordAdvModeStageEnd" + result.ToString());
        }
    }

    #endregion

    ////////////////////////////////////////////////////////////////////////
    #region Basic Event Record

    public void RecordPlayerLevel(int playerLevel)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordPlayerLevel Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }

        // Sends the player's level as an int under the fixed key Level in the PlayerLevel event.
        string eventString = "PlayerLevel";
        _eventRecord.Clear();
        _eventRecord["Level"] = playerLevel;
        AnalyticsResult result = Analytics.CustomEvent(eventString, _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordPlayerLevel" + result.ToString());
    }

    /// <summary>
    /// Records a character's new level after a level-up. The level goes under a key built from the
    /// character's table id, inside the CharLevel event.
    /// </summary>
    public void RecordCharacterLevel(uint charTableId, int characterLevelFrom, int characterLevelTo)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordCharacterLevel Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }

        // A call where the level did not rise is dropped. Equal or lower target levels, such as 5
        // to 5 or 5 to 3, send nothing.
        if (characterLevelFrom >= characterLevelTo)
            return;

        // Example: charTableId 1005 rising from level 3 to 5 sends CharLevel with {Char1005Level:
        // 5}. The starting level is used only for the check above.
        string eventString = B1StringHelper.StrBuilder.Append("Char").Append(charTableId).Append("Level").ToString();
        _eventRecord.Clear();
        _eventRecord[eventString] = characterLevelTo;
        AnalyticsResult result = Analytics.CustomEvent("CharLevel", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordCharacterLevel" + result.ToString());
    }

    /// <summary>
    /// Counts one character purchase, with a key that joins the currency and the table id. The
    /// value is always 1.
    /// </summary>
    public void RecordCharacterBuy(uint charTableId, bool goldOrCash)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordCharacterBuy Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }

        _eventRecord.Clear();
        // A true goldOrCash means gold and gives a GoldBuy_ key; false gives a CashBuy_ key.
        // Example: id 7 bought with cash gives {CashBuy_7: 1}.
        if (goldOrCash)
            _eventRecord.Add("GoldBuy_" + charTableId, 1);
        else
            _eventRecord.Add("CashBuy_" + charTableId, 1);

        AnalyticsResult result = Analytics.CustomEvent("CharacterBuy", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordCharacterBuy" + result.ToString());
    }
    
    /// <summary>
    /// Reports a purchase twice. It first calls the built-in Analytics.Transaction with the receipt
    /// data, then sends a Transaction custom event. That event pairs the product with the player's
    /// furthest cleared stage on each of the three difficulties.
    /// </summary>
    public void RecordTransaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordTransaction Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }

        // The result is only logged. The custom event below is still sent, and result is then
        // overwritten by the second call.
        AnalyticsResult result = Analytics.Transaction(productId, amount, currency, receiptPurchaseData, signature);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordTransaction" + result.ToString());

        // StageDifficulty {1-1-1}, {1-2-2}, {2-1-2}
        int areaIndex = 0;
        // Both indices start at 0, but the out arguments of GetLastClearStageInfoByDifficulty
        // overwrite them before each stage string is built.
        int stageIndex = 0;
        _eventRecord.Clear();
        // Keyed by productId with the decimal price as value. Reusing the same product id as one
        // of the StDiff keys would make a later Add throw.
        _eventRecord.Add(productId, amount);

        // Difficulties 0, 1 and 2 are queried in turn. Each result is formatted 1-based as
        // area-stage-difficulty, so a last normal clear at area 0, stage 4 gives "1-5-1".
        MonoSingleton<B1GameClient>.Instance.AdventureMode.GetLastClearStageInfoByDifficulty(0, out areaIndex, out stageIndex);
        string StageDiff = B1StringHelper.StrBuilder.Append(areaIndex + 1).Append("-").Append(stageIndex + 1).Append("-").Append(0 + 1).ToString();
        _eventRecord.Add("StDiff0", StageDiff);

        MonoSingleton<B1GameClient>.Instance.AdventureMode.GetLastClearStageInfoByDifficulty(1, out areaIndex, out stageIndex);
        StageDiff = B1StringHelper.StrBuilder.Append(areaIndex + 1).Append("-").Append(stageIndex + 1).Append("-").Append(1 + 1).ToString();
        _eventRecord.Add("StDiff1", StageDiff);

        MonoSingleton<B1GameClient>.Instance.AdventureMode.GetLastClearStageInfoByDifficulty(2, out areaIndex, out stageIndex);
        StageDiff = B1StringHelper.StrBuilder.Append(areaIndex + 1).Append("-").Append(stageIndex + 1).Append("-").Append(2 + 1).ToString();
        // The third key is spelled SteDiff2, unlike StDiff0 and StDiff1, so dashboards must look
        // it up under that exact name.
        _eventRecord.Add("SteDiff2", StageDiff);

        // The custom event keeps productId, the price and the three stage strings together, so a
        // purchase can be matched to stage progress in one record.
        result = Analytics.CustomEvent("Transaction", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordTransaction" + result.ToString());
    }

    /// <summary>
    /// Reports a price string that the caller could not use as a decimal. The raw text is sent
    /// unchanged under the key Tansinvalidprice in the TransInvalidPrice event.
    /// </summary>
    public void RecordTransactionInvalidPriceDecimal(string price)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordTransactionInvalidPriceDecimal Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }

        _eventRecord.Clear();
        _eventRecord.Add("Tansinvalidprice", price);
        AnalyticsResult result = Analytics.CustomEvent("TransInvalidPrice", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordTransactionInvalidPriceDecimal" + result.ToString());
    }

    /// <summary>
    /// Sends the entered coupon code as the value of a fixed couponcode key in the CouponUse event.
    /// </summary>
    public void RecordCouponUse(string couponCode)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordCouponUse Pass");
            return;
        }

        if (!_initialize)
        {
            // This log line names the method instead of AnalyticsManager, unlike most of the other
            // initialization checks.
            B1DebugHelper.Log("RecordCouponUse not initialized");
            return;
        }

        _eventRecord.Clear();
        _eventRecord.Add("couponcode", couponCode);
        AnalyticsResult result = Analytics.CustomEvent("CouponUse", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordCouponUse" + result.ToString());
    }

    /// <summary>
    /// Counts a free gacha draw by table id. The id string is the key and the value is 1, under
    /// FreeGacha, so free draws stay apart from paid ones sent by RecordGacha.
    /// </summary>
    public void RecordFreeGacha(uint gachaTable)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordFreeGacha Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }

        _eventRecord.Clear();
        _eventRecord.Add(gachaTable.ToString(), 1);
        AnalyticsResult result = Analytics.CustomEvent("FreeGacha", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordFreeGacha" + result.ToString());
    }

    /// <summary>
    /// Counts a gacha draw by table id under the Gacha event. It has the same key layout as
    /// RecordFreeGacha and differs only in the event name.
    /// </summary>
    public void RecordGacha(uint gachaTableId)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordGacha Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }

        _eventRecord.Clear();
        _eventRecord.Add(gachaTableId.ToString(), 1);
        AnalyticsResult result = Analytics.CustomEvent("Gacha", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordGacha" + result.ToString());
    }

    /// <summary>
    /// Counts one ad request. The adsType name is the key with the value 1, and the event name is
    /// spelled RquestAds.
    /// </summary>
    public void RecordAdsRequest(string adsType)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordAdsRequest Pass");
            return;
        }


        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }

        _eventRecord.Clear();
        _eventRecord.Add(adsType, 1);
        AnalyticsResult result = Analytics.CustomEvent("RquestAds", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordAdsRequest" + result.ToString());
    }

    /// <summary>
    /// Records a watched ad with two keys: the adsType name and a fixed key "and". Both carry the
    /// same amount, so totals can be read per placement and across all placements.
    /// </summary>
    public void RecordAdsView(string adsType, int amount)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordShopAdsView Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }

        _eventRecord.Clear();
        _eventRecord.Add(adsType, amount);
        // Uses Add like the line above. An adsType with the text "and" would therefore make this
        // Add throw.
        _eventRecord.Add("and", amount);        
        AnalyticsResult result = Analytics.CustomEvent("ViewAds", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordShopAdsView" + result.ToString());
    }

    /// <summary>
    /// Mirrors RecordAdsView for interstitial ads, with the same two keys, but sends under
    /// ViewAdsInter so the two kinds of view stay apart.
    /// </summary>
    public void RecordViewAdsInterstitial(string adsType, int amount)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            // Logs under the RecordShopAdsView name, the same text RecordAdsView uses, so the
            // debug log does not show which of the two methods dropped or failed.
            B1DebugHelper.Log("RecordShopAdsView Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }

        _eventRecord.Clear();
        _eventRecord.Add(adsType, amount);
        _eventRecord.Add("and", amount);
        AnalyticsResult result = Analytics.CustomEvent("ViewAdsInter", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordShopAdsView" + result.ToString());
    }
    /// <summary>
    /// Counts one ad request that found no ad loaded, using a fixed key and value under
    /// AdReqNotLoaded.
    /// </summary>
    public void RecordAdsReqeustNotLoaded()
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordAdsReqeustNotLoaded Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("RecordAdsReqeustNotLoaded not initialized");
            return;
        }

        _eventRecord.Clear();
        _eventRecord.Add("ReqNotLoaded", 1);
        AnalyticsResult result = Analytics.CustomEvent("AdReqNotLoaded", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordAdsReqeustNotLoaded" + result.ToString());
    }

    /// <summary>
    /// Counts a shop purchase by the shop table id. The id string is the key and the value is 1,
    /// under ShopBuy.
    /// </summary>
    public void RecordShopBuy(uint shopTableId)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordShopBuy Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }

        _eventRecord.Clear();
        _eventRecord.Add(shopTableId.ToString(), 1);
        AnalyticsResult result = Analytics.CustomEvent("ShopBuy", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordShopBuy" + result.ToString());
    }

    /// <summary>
    /// Records a paid continue. The key combines the game mode, the cash cost and the HP recovered;
    /// the value is the 1-based stage, and the event is ContinuePlay.
    /// </summary>
    public void RecordContinuePlay(B1Enums.GameMode gameMode, int cash, int hpRecorveryPercent,int stageArea, int stageIndex, int stageDifficultyIndex)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordContinuePlay Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }

        // All three indices are shifted to 1-based. Example: area 1, stage 0, difficulty 2 gives
        // "2-1-3".
        string stageString = B1StringHelper.StrBuilder.Append(stageArea + 1).Append("-").Append(stageIndex + 1).Append("-").Append(stageDifficultyIndex + 1).ToString();
        // Stays at this initial value for any mode other than the four checked below, and the
        // event is still sent with it as the key.
        string typeString = string.Empty;

        // The second string builder, StrBuilder2, holds the type text while the stage text comes
        // from StrBuilder. Example: adventure mode, cash 50, hp 30 gives "AdvMode_Cash_50 hp:30".
        if (gameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE)
            typeString = B1StringHelper.StrBuilder2.Append("AdvMode_Cash_").Append(cash).Append(" hp:").Append(hpRecorveryPercent).ToString();
        else if (gameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
            typeString = B1StringHelper.StrBuilder2.Append("InfiMode_Cash_").Append(cash).Append(" hp:").Append(hpRecorveryPercent).ToString();
        else if (gameMode == B1Enums.GameMode.GAMEMODE_CONQUEST)
            typeString = B1StringHelper.StrBuilder2.Append("ConqMode_Cash_").Append(cash).Append(" hp:").Append(hpRecorveryPercent).ToString();
        else if (gameMode == B1Enums.GameMode.GAMEMODE_DAILY)
            typeString = B1StringHelper.StrBuilder2.Append("DailyMode_Cash_").Append(cash).Append(" hp:").Append(hpRecorveryPercent).ToString();

        _eventRecord.Clear();
        _eventRecord.Add(typeString, stageString);
        AnalyticsResult result = Analytics.CustomEvent("ContinuePlay", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordContinuePlay" + result.ToString());
    }

    /// <summary>
    /// Sends the cash amount from the TNK offer wall under the key cash in the TNKOfferwall event.
    /// </summary>
    public void RecordTNKOfferWall(int cash)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordTNKOfferWall Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }

        _eventRecord.Clear();
        _eventRecord.Add("cash", cash);
        AnalyticsResult result = Analytics.CustomEvent("TNKOfferwall", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordTNKOfferWall" + result.ToString());
    }

    /// <summary>
    /// Called by Initialize right after the flag is set. The version string is the key with the
    /// value 1, so each client version shows up as its own key under ClientVersion.
    /// </summary>
    public void RecordClientVersion(string version)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordClientVersion Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }
        _eventRecord.Clear();
        _eventRecord.Add(version, 1);
        AnalyticsResult result = Analytics.CustomEvent("ClientVersion", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordClientVersion" + result.ToString());
    }

    /// <summary>
    /// Counts one box creation in infinity mode. The caller passes an InfiBoxCreate name as the
    /// key, and the value is 1.
    /// </summary>
    public void RecordInfinityModeBoxCreate(string box)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("InfiModeBoxCreate Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }
        _eventRecord.Clear();
        _eventRecord.Add(box, 1);
        AnalyticsResult result = Analytics.CustomEvent("InfiModeBoxCreate", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("InfiModeBoxCreate" + result.ToString());
    }

    /// <summary>
    /// The caller passes a CrystalUse name and the amount spent. One call sends one key, so a
    /// purchase that costs two currencies needs one call per currency method.
    /// </summary>
    public void RecordCrystalUse(string useType, int amount)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordCrystalUse Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }
        _eventRecord.Clear();
        _eventRecord.Add(useType, amount);
        AnalyticsResult result = Analytics.CustomEvent("CrystalUse", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordCrystalUse" + result.ToString());
    }

    /// <summary>
    /// Same layout as RecordCrystalUse but sends under ArcstoneUse, which keeps shared names like
    /// SkillLevelUp apart from other currencies.
    /// </summary>
    public void RecordArcstoneUse(string useType, int amount)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordArcstoneUse Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }
        _eventRecord.Clear();
        _eventRecord.Add(useType, amount);
        AnalyticsResult result = Analytics.CustomEvent("ArcstoneUse", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordArcstoneUse" + result.ToString());
    }

    /// <summary>
    /// Same layout as RecordCrystalUse but sends under GoldUse.
    /// </summary>
    public void RecordGoldUse(string useType, int amount)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordGoldUse Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }
        _eventRecord.Clear();
        _eventRecord.Add(useType, amount);
        AnalyticsResult result = Analytics.CustomEvent("GoldUse", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordGoldUse" + result.ToString());
    }

    /// <summary>
    /// The value is forwarded as an object, so it can be any type. It reaches the Option event
    /// exactly as the caller boxed it.
    /// </summary>
    public void RecordOptionSetting(string type, object value)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordOptionSetting Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }
        _eventRecord.Clear();
        _eventRecord.Add(type, value);
        AnalyticsResult result = Analytics.CustomEvent("Option", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordOptionSetting" + result.ToString());
    }

    /// <summary>
    /// Sends the try under AdvStageResult, the same event name as RecordAdvModeStageResult. The key
    /// TryStage sets it apart from that method's Clear, Giveup and Fail keys.
    /// </summary>
    public void RecordAdventureModeStageTry(int areIndex, int diffIndex, int stageIndex)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordAdventureModeStageTry Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }
        _eventRecord.Clear();

        // The parameter order is area, difficulty, stage, but the string is ordered
        // area-stage-difficulty, all 1-based. Example: area 0, difficulty 1, stage 3 gives
        // "1-4-2".
        string stageArea = B1StringHelper.StrBuilder.Append(areIndex + 1).Append("-").Append(stageIndex + 1).Append("-").Append(diffIndex + 1).ToString();
        _eventRecord["TryStage"] = stageArea;

        // A failure is logged under RecordConqestModeTry, not under this method's own name.
        AnalyticsResult result = Analytics.CustomEvent("AdvStageResult", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordConqestModeTry" + result.ToString());
    }

    /// <summary>
    /// Ends the adventure try reported by RecordAdventureModeStageTry. It uses the same stage
    /// string format and event name, but one of three outcome keys.
    /// </summary>
    public void RecordAdvModeStageResult(int areaIndex, int diffIndex, int stageIndex, bool clear, bool giveup)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordAdvModeStageResult Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }
        _eventRecord.Clear();

        string stageArea = B1StringHelper.StrBuilder.Append(areaIndex + 1).Append("-").Append(stageIndex + 1).Append("-").Append(diffIndex + 1).ToString();
        // Clear is checked first, so clear and giveup both true counts as ClearStage. Only when
        // neither flag is set is the stage recorded as FailStage.
        if (clear)
            _eventRecord["ClearStage"] = stageArea;
        else if (giveup)
            _eventRecord["GiveupStage"] = stageArea;
        else
            _eventRecord["FailStage"] = stageArea;

        AnalyticsResult result = Analytics.CustomEvent("AdvStageResult", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordAdvModeStageResult" + result.ToString());
    }

    /// <summary>
    /// Conquest stages are sent as a 1-based number string only, with no area or difficulty.
    /// Example: stageIndex 0 sends {TryStage: "1"} under ConqStageResult.
    /// </summary>
    public void RecordConquestModeStageTry(int stageIndex)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordConquestModeStageTry Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }
        _eventRecord.Clear();
        _eventRecord["TryStage"] = (stageIndex + 1).ToString();

        AnalyticsResult result = Analytics.CustomEvent("ConqStageResult", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordConquestModeStageTry" + result.ToString());
    }

    /// <summary>
    /// The outcome counterpart of RecordConquestModeStageTry, sharing the ConqStageResult event.
    /// </summary>
    public void RecordConquestModeStageResult(int conquestStageIndex, bool clear, bool giveup)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordConquestModeStageResult Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }
        _eventRecord.Clear();
        // Same priority as the adventure result: clear, then giveup, then fail. The stage number
        // is stored 1-based.
        if (clear)
            _eventRecord["ClearStage"] = (conquestStageIndex + 1).ToString();
        else if (giveup)
            _eventRecord["GiveupStage"] = (conquestStageIndex + 1).ToString();
        else
            _eventRecord["FailStage"] = (conquestStageIndex + 1).ToString();

        AnalyticsResult result = Analytics.CustomEvent("ConqStageResult", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordConquestModeStageResult" + result.ToString());
    }

    /// <summary>
    /// Daily stages are labelled by day of week and a 1-based stage. The dayOfWeek value is
    /// appended as given, so 3 with stageIndex 0 gives "DOW:3-1".
    /// </summary>
    public void RecordDailyModeStageTry(int dayOfWeek, int stageIndex)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordDailyModeStageTry Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }
        _eventRecord.Clear();

        string stageInfoStr = B1StringHelper.StrBuilder.Append("DOW:").Append(dayOfWeek).Append("-").Append(stageIndex + 1).ToString();
        _eventRecord["TryStage"] = stageInfoStr;

        AnalyticsResult result = Analytics.CustomEvent("DailyStageResult", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordDailyModeStageTry" + result.ToString());
    }

    /// <summary>
    /// The outcome counterpart of RecordDailyModeStageTry, with the same DOW label format and the
    /// DailyStageResult event.
    /// </summary>
    public void RecordDailyModeStageResult(int dayOfWeek, int stageIndex, bool clear, bool giveup)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordDailyModeStageResult Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }
        _eventRecord.Clear();

        string stageInfoStr = B1StringHelper.StrBuilder.Append("DOW:").Append(dayOfWeek).Append("-").Append(stageIndex + 1).ToString();
        if (clear)
            _eventRecord["ClearStage"] = stageInfoStr;
        else if (giveup)
            _eventRecord["GiveupStage"] = stageInfoStr;
        else
            _eventRecord["FailStage"] = stageInfoStr;

        AnalyticsResult result = Analytics.CustomEvent("DailyStageResult", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordDailyModeStageResult" + result.ToString());
    }

    /// <summary>
    /// Sends the 1-based infinity stage under TryStage in InfiStageResult. A failure is logged
    /// under RecordConqestModeTry.
    /// </summary>
    public void RecordInfinityModeStageTry(int stageIndex)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordInfinityModeStageTry Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }
        _eventRecord.Clear();

        string stageStr = (stageIndex + 1).ToString();
        _eventRecord["TryStage"] = stageStr;

        AnalyticsResult result = Analytics.CustomEvent("InfiStageResult", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordConqestModeTry" + result.ToString());
    }

    /// <summary>
    /// Has only two outcomes. giveup true gives GiveupStage, and anything else is recorded as
    /// ClearStage because there is no fail branch. A failure is logged under the
    /// RecordDailyModeStageResult name.
    /// </summary>
    public void RecordInfinityModeStageResult(int stageIndex, bool giveup)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordInfinityModeStageResult Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }
        _eventRecord.Clear();

        string stageStr = (stageIndex + 1).ToString();
        if (giveup)
            _eventRecord["GiveupStage"] = stageStr;
        else
            _eventRecord["ClearStage"] = stageStr;

        AnalyticsResult result = Analytics.CustomEvent("InfiStageResult", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordDailyModeStageResult" + result.ToString());
    }

    /// <summary>
    /// Sends the uuid under CloudSave when saveOrLoad is true and under CloudLoad otherwise, in the
    /// CloudSaveLoad event. Its disabled-recording log reuses RecordInfinityModeStageResult's text.
    /// </summary>
    public void RecordCloudSaveOrLoad(string uuid, bool saveOrLoad)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordInfinityModeStageResult Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }
        _eventRecord.Clear();

        if (saveOrLoad)
            _eventRecord["CloudSave"] = uuid;
        else
            _eventRecord["CloudLoad"] = uuid;

        AnalyticsResult result = Analytics.CustomEvent("CloudSaveLoad", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordCloudSaveOrLoad" + result.ToString());
    }

    /// <summary>
    /// Counts one auto-replay battle for adventure or infinity mode under AutoReplayBattle.
    /// </summary>
    public void RecordAdventureModeStageTryAutoReplay(B1Enums.GameMode gameMode)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordAdventureModeStageTryAutoReplay Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }
        _eventRecord.Clear();

        // Only adventure and infinity are counted, each as a single key with the value 1. Any
        // other mode returns after the dictionary was cleared, without sending anything.
        if (gameMode == B1Enums.GameMode.GAMEMODE_ADVENTURE)
            _eventRecord["AdvMode"] = 1;
        else if (gameMode == B1Enums.GameMode.GAMEMODE_INFINITY)
            _eventRecord["InfiMode"] = 1;
        else
            return;

        AnalyticsResult result = Analytics.CustomEvent("AutoReplayBattle", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordAdventureModeStageTryAutoReplay" + result.ToString());
    }

    /// <summary>
    /// The errorPhase key names the purchase step, normally one of the purchase error constants,
    /// and the response text is its value. Everything goes under the PurchaseProcess event.
    /// </summary>
    public void RecordPurchaseError(string errorPhase, string responseError)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordPurchaseError Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }

        _eventRecord.Clear();
        _eventRecord.Add(errorPhase, responseError);
        AnalyticsResult result = Analytics.CustomEvent("PurchaseProcess", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordPurchaseError" + result.ToString());
    }

    /// <summary>
    /// Sends one error title and description pair under the Error event. The save and load
    /// exception constants are the titles it is meant to receive.
    /// </summary>
    public void RecordError(string errorTitle, string errorDesc)
    {
        if (MonoSingleton<B1GameClient>.Instance.IsAnalRecordEnabled() == false)
        {
            B1DebugHelper.Log("RecordError Pass");
            return;
        }

        if (!_initialize)
        {
            B1DebugHelper.Log("AnalyticsManager not initialized");
            return;
        }

        _eventRecord.Clear();
        _eventRecord.Add(errorTitle, errorDesc);
        AnalyticsResult result = Analytics.CustomEvent("Error", _eventRecord);
        if (result != AnalyticsResult.Ok)
            B1DebugHelper.Log("RecordError" + result.ToString());
    }

    #endregion
}
