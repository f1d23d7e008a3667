using SA.Common.Models;
using SA.Common.Pattern;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class B1Purchase : MonoSingleton<B1Purchase>
{
    public delegate void Callback(bool success);

    /// <summary>
    /// Counts every call, including calls that return early because the store is already
    /// initialized.
    /// </summary>
    public int InitializeTryCount;

    private uint _curShopTableID = uint.MaxValue;

    /// <summary>
    /// Only real iOS and Android players can report initialized; editors always get false here.
    /// GetPriceString checks the platform singletons directly instead.
    /// </summary>
    public bool IsInitialized()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return MonoSingleton<B1PurchaseiOS_NoVerify>.Instance.IsInitialized();
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            return MonoSingleton<B1PurchaseGoogleNoVerify>.Instance.IsInitialized();
        }
        return false;
    }

    public void Initialize()
    {
        InitializeTryCount++;
        if (IsInitialized())
        {
            return;
        }
        B1DebugHelper.Log("B1Purchase Initialize Enter");
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The iOS result is ignored; IsInitialized reports the outcome later.
            MonoSingleton<B1PurchaseiOS_NoVerify>.Instance.InitPurchase(delegate(Result result)
                {
                }
            );
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            if (B1GameDebugOption.IsPaidVersion)
            {
                AndroidNativeSettings.Instance.base64EncodedPublicKey = "YOUR_PAID_VERSION_LICENSE_PUBLIC_KEY";
            }
            else
            {
                AndroidNativeSettings.Instance.base64EncodedPublicKey = "YOUR_FREE_VERSION_LICENSE_PUBLIC_KEY";
            }
            // Google setup is a chain: billing init, then product details, then the check of
            // remaining purchases. Each stage runs only if the one before it succeeded, and a
            // failure stops the chain without any report.
            MonoSingleton<B1PurchaseGoogleNoVerify>.Instance.InitGooglePurchase(delegate(BillingResult result)
                {
                    if (result.IsSuccess)
                    {
                        MonoSingleton<B1PurchaseGoogleNoVerify>.Instance.RetrieveProductDetails(delegate(BillingResult result2)
                            {
                                if (result2.IsSuccess)
                                {
                                    MonoSingleton<B1PurchaseGoogleNoVerify>.Instance.CheckGoogleReaminPurchase();
                                }
                            }
                        );
                    }
                }
            );
        }
    }

    public void StartInAppPurchase(uint shopTableId)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            MonoSingleton<B1PurchaseiOS_NoVerify>.Instance.StartInAppPurchase(shopTableId);
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            MonoSingleton<B1PurchaseGoogleNoVerify>.Instance.StartInAppPurchase(shopTableId);
        }
    }

    /// <summary>
    /// Falls back to the shop table's default price while the store is not ready. On other
    /// platforms it returns an empty string.
    /// </summary>
    public string GetPriceString(string productCode)
    {
        string text = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            if (MonoSingleton<B1PurchaseiOS_NoVerify>.Instance.IsInitialized())
            {
                IOSProductTemplate productById = SA.Common.Pattern.Singleton<IOSInAppPurchaseManager>.Instance.GetProductById(productCode);
                // The price is the symbol followed by the price text, e.g. "$" + "0.99" gives
                // "$0.99".
                text = productById.CurrencySymbol + productById.Price;
            }
            else
            {
                text = B1DataNodeHelper.GetShopTableDefaultLocalizedPriceByProductCode(productCode);
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Android also needs product details, because the inventory queried below is filled by
            // that step.
            if (MonoSingleton<B1PurchaseGoogleNoVerify>.Instance.IsInitialized() && MonoSingleton<B1PurchaseGoogleNoVerify>.Instance.IsRetrieveProductDtailsSuccess())
            {
                GoogleProductTemplate productDetails = AndroidInAppPurchaseManager.Client.Inventory.GetProductDetails(productCode);
                text = productDetails.LocalizedPrice;
            }
            else
            {
                text = B1DataNodeHelper.GetShopTableDefaultLocalizedPriceByProductCode(productCode);
            }
        }
        return text;
    }

    /// <summary>
    /// Grants only rows whose price type is "Currency". Any other type does nothing here: no grant,
    /// no save and no popup.
    /// </summary>
    public void TakeShopGoods(uint shopTableId)
    {
        B1DataNode shopNode = B1DataNodeHelper.GetShopNode(shopTableId);
        string shopPriceType = B1DataNodeHelper.GetShopPriceType(shopTableId);
        if (shopPriceType == "Currency")
        {
            string shopTakeGoodsType = B1DataNodeHelper.GetShopTakeGoodsType(shopTableId);
            int shopTakeGoodsCount = B1DataNodeHelper.GetShopTakeGoodsCount(shopTableId);
            if (shopTakeGoodsType == "Gold")
            {
                B1DebugHelper.Log("Increased gold : " + shopTakeGoodsCount);
                MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(shopTakeGoodsCount);
            }
            else
            {
                B1DebugHelper.Log("Increased cash : " + shopTakeGoodsCount);
                MonoSingleton<B1GameClient>.Instance.Player.IncreaseIAPCash(shopTakeGoodsCount);
            }
            // The buy count goes up once per purchase, however many items the row lists.
            MonoSingleton<B1GameClient>.Instance.Shop.IncreaseBuyCount(shopTableId);
            bool shopTableIsRewardFromItemList = B1DataNodeHelper.GetShopTableIsRewardFromItemList(shopNode);
            if (shopTableIsRewardFromItemList)
            {
                uint shopTableCashItemTableId = B1DataNodeHelper.GetShopTableCashItemTableId(shopNode);
                uint shopTableGoldItemTableId = B1DataNodeHelper.GetShopTableGoldItemTableId(shopNode);
                uint shopTableShieldItemTableId = B1DataNodeHelper.GetShopTableShieldItemTableId(shopNode);
                uint[] shopTableItemIDList = B1DataNodeHelper.GetShopTableItemIDList(shopNode);
                int[] shopTableItemCountList = B1DataNodeHelper.GetShopTableItemCountList(shopNode);
                // Item ids and counts are parallel arrays read at the same index. The count list
                // must be at least as long as the id list, or indexing it throws.
                for (int i = 0; i < shopTableItemIDList.Length; i++)
                {
                    uint num = shopTableItemIDList[i];
                    int num2 = shopTableItemCountList[i];
                    // Cash, gold and shield ids in the list are paid as currency instead of
                    // becoming items. They are checked in that order, so an id matching more than
                    // one goes to the first match.
                    if (shopTableCashItemTableId == num)
                    {
                        MonoSingleton<B1GameClient>.Instance.Player.IncreaseIAPCash(num2);
                        continue;
                    }
                    if (shopTableGoldItemTableId == num)
                    {
                        MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(num2);
                        continue;
                    }
                    if (shopTableShieldItemTableId == num)
                    {
                        MonoSingleton<B1GameClient>.Instance.Player.IncreaseShield(num2);
                        continue;
                    }
                    bool itemStackEnable = B1DataNodeHelper.GetItemStackEnable(num);
                    // A stackable item keeps one inventory entry per table id, created on first
                    // grant and then raised by the count.
                    if (itemStackEnable)
                    {
                        B1ItemData b1ItemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(num);
                        if (b1ItemData == null)
                        {
                            b1ItemData = new B1ItemData(num, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
                            MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(b1ItemData, true);
                        }
                        b1ItemData.IncreaseStackCount(num2);
                        continue;
                    }
                    // A non-stackable item gets one new item per unit of count; a count of zero or
                    // less adds none.
                    for (int j = 0; j < num2; j++)
                    {
                        B1ItemData iEquipItem = new B1ItemData(num, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
                        MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(iEquipItem, true);
                    }
                }
            }
            uint shopTableActiveQuestTableId = B1DataNodeHelper.GetShopTableActiveQuestTableId(shopNode);
            // A quest id of 0 or uint.MaxValue both mean the shop row activates no quest.
            if (shopTableActiveQuestTableId != 0 && shopTableActiveQuestTableId != uint.MaxValue)
            {
                B1DataNode questTableQuestGroupNode = B1DataNodeHelper.GetQuestTableQuestGroupNode(shopTableActiveQuestTableId, 0);
                bool flag = B1DataNodeHelper.GetQuestTableIsLimitDayActive(questTableQuestGroupNode) || B1DataNodeHelper.GetQuestTableIsNeedActiveQuest(questTableQuestGroupNode);
                if (flag)
                {
                    int shopTableActiveQuestTimeSec = B1DataNodeHelper.GetShopTableActiveQuestTimeSec(shopNode);
                    bool flag2 = MonoSingleton<B1GameClient>.Instance.Quest.ActivateActiveQuest(shopTableActiveQuestTableId, shopTableActiveQuestTimeSec);
                    // Once the quest is activated, a PlayerLevelUp target is advanced at once with
                    // the current level, so a level already reached is counted.
                    if (flag2)
                    {
                        uint questTargetIDTableQuestTargetID = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("PlayerLevelUp");
                        uint questTableQuestTargetID = B1DataNodeHelper.GetQuestTableQuestTargetID(questTableQuestGroupNode);
                        if (questTableQuestTargetID == questTargetIDTableQuestTargetID)
                        {
                            bool flag3 = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetIDTableQuestTargetID, 0, MonoSingleton<B1GameClient>.Instance.Player.GetLevel(), -1, -1, -1);
                        }
                    }
                    // The lobby is refreshed whenever the quest qualifies, whether or not
                    // activation succeeded.
                    B1LobbyManager.Instance.UpdateUILobby();
                }
            }
            string shopTableBuffType = B1DataNodeHelper.GetShopTableBuffType(shopNode);
            // Buff types are matched exactly and case-sensitively. A buff time of zero or less
            // applies nothing.
            if (shopTableBuffType.Equals("AutoReplayAndGoldBuff"))
            {
                int shopTableBuffTimeSec = B1DataNodeHelper.GetShopTableBuffTimeSec(shopNode);
                if (shopTableBuffTimeSec > 0)
                {
                    // For "AutoReplayAndGoldBuff" the gold buff is always 3600 seconds (one hour),
                    // while auto replay uses the table time. For example, a table time of 7200
                    // gives 3600 s of gold buff and 7200 s of auto replay.
                    int t = 3600;
                    MonoSingleton<B1GameClient>.Instance.Player.SetGoldBuffTimeApply(t);
                    MonoSingleton<B1GameClient>.Instance.Player.SetAutoReplayBuffTimeApply(shopTableBuffTimeSec);
                }
            }
            else if (shopTableBuffType.Equals("Auto"))
            {
                int shopTableBuffTimeSec2 = B1DataNodeHelper.GetShopTableBuffTimeSec(shopNode);
                if (shopTableBuffTimeSec2 > 0)
                {
                    MonoSingleton<B1GameClient>.Instance.Player.SetAutoSkillBuffTimeApply(shopTableBuffTimeSec2);
                    MonoSingleton<B1GameClient>.Instance.Player.SetAutoReplayBuffTimeApply(shopTableBuffTimeSec2);
                }
            }
            else if (shopTableBuffType.Equals("GoldBuff"))
            {
                int shopTableBuffTimeSec3 = B1DataNodeHelper.GetShopTableBuffTimeSec(shopNode);
                if (shopTableBuffTimeSec3 > 0)
                {
                    MonoSingleton<B1GameClient>.Instance.Player.SetGoldBuffTimeApply(shopTableBuffTimeSec3);
                }
            }
            else if (shopTableBuffType.Equals("AutoReplayDouble"))
            {
                int shopTableBuffTimeSec4 = B1DataNodeHelper.GetShopTableBuffTimeSec(shopNode);
                if (shopTableBuffTimeSec4 > 0)
                {
                    MonoSingleton<B1GameClient>.Instance.Player.SetAutoReplayDoubleBuffTimeApply(shopTableBuffTimeSec4);
                }
            }
            // Saves after every grant and buff, before any UI refresh or popup.
            MonoSingleton<B1GameClient>.Instance.Save();
            B1LobbyShop b1LobbyShop = B1LobbyManager.Instance.GetLobby("Shop") as B1LobbyShop;
            b1LobbyShop.UpdateUI();
            B1LobbyManager.Instance.UpdateUILobby();
            // Only shop row 50012 in the free build adds the follow-up flow when OK is pressed.
            bool flag4 = shopTableId == 50012 && !B1GameDebugOption.IsPaidVersion;
            if (flag4)
            {
                B1LobbyManager.Instance.OpenPopupNoticeOkOnly(B1DataNodeHelper.GetSystemMessage(702u), B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(802u), B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetShopNameLinkID(shopTableId))), B1DataNodeHelper.GetSystemMessage(103u), OnCallbackRebootGameForRemoveGame);
            }
            else
            {
                B1LobbyManager.Instance.OpenPopupNoticeOkOnly(B1DataNodeHelper.GetSystemMessage(702u), B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(802u), B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetShopNameLinkID(shopTableId))), B1DataNodeHelper.GetSystemMessage(103u), null);
            }
        }
    }

    public void OnCallbackRebootGameForRemoveGame()
    {
        MonoSingleton<B1AdMobManager>.Instance.HideBannerAd();
        B1LobbyManager.Instance.StartCoroutine(OpenGotoLoginForRemoveAds());
    }

    public IEnumerator OpenGotoLoginForRemoveAds()
    {
        // Waits one frame so the next popup opens after the previous popup's OK callback has
        // returned.
        yield return B1GlobalStaticValue.frameWait;
        string title = B1DataNodeHelper.GetSystemMessage(812u);
        string desc = B1DataNodeHelper.GetSystemMessage(667u);
        string ok = B1DataNodeHelper.GetSystemMessage(103u);
        B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, ok, GotoLoginScene);
    }

    public void GotoLoginScene()
    {
        B1LobbyManager.Instance.StartCoroutine(GotoLoginSceneInternal());
    }

    public IEnumerator GotoLoginSceneInternal()
    {
        B1LobbyManager.Instance.LoadingScreen.LoadingStart();
        // Yields a frame so the loading screen can draw before the synchronous scene load.
        yield return B1GlobalStaticValue.frameWait;
        MonoSingleton<B1SoundManager>.Instance.StopBGM();
        SceneManager.LoadScene("LoginScene");
    }
}
