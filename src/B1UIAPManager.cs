/*
 * Sets up in-app purchasing on top of the store layer, starts purchases by shop table ID and
 * grants the bought goods when a purchase succeeds. A purchase requested before setup ends is held
 * in _curShopTableID, and OnInitialized starts it once setup completes. The store then calls
 * ProcessPurchase, which checks the receipt on some platforms, maps the product code back to a
 * shop table ID and hands it to TakeShopGoods. TakeShopGoods changes player currency, items,
 * quests and buffs, saves, refreshes the lobby and opens a notice popup. Failure callbacks clear
 * the loading overlay and show an error popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Registered with the store as its listener, so OnInitialized, OnInitializeFailed, ProcessPurchase
/// and OnPurchaseFailed are called back on this instance.
/// </summary>
public class B1UIAPManager : MonoSingleton<B1UIAPManager>, IStoreListener
{
    /// <summary>
    /// Counts every call to Initialize, including calls that return early because setup is running
    /// or already done.
    /// </summary>
    public int InitializeTryCount;

    /// <summary>
    /// True from the start of Initialize until OnInitialized clears it; blocks a second concurrent
    /// setup and makes InitiatePurchase only record the requested ID.
    /// </summary>
    private bool initializing = false;

    /// <summary>
    /// Holds the product IDs that ConfirmPendingPurchaseAfterDelay is currently waiting on; each is
    /// removed once the confirmation is sent.
    /// </summary>
    private HashSet<string> m_PendingProducts = new HashSet<string>();

    private IStoreController m_Controller;

    private IAppleExtensions m_AppleExtensions;
    private ITransactionHistoryExtensions m_TransactionHistoryExtensions;
    private IGooglePlayStoreExtensions m_GooglePlayStoreExtensions;

    private bool m_IsGooglePlayStoreSelected;
    private bool m_IsSamsungAppsStoreSelected;
    private bool m_IsCloudMoolahStoreSelected;
    private string m_LastTransactionID;
    private bool m_IsLoggedIn;
    private bool m_FetchReceiptPayloadOnPurchase;
    private bool m_PurchaseInProgress;

    /// <summary>
    /// Built in Initialize from the tangle data and the app identifier; ProcessPurchase uses it to
    /// validate receipts.
    /// </summary>
    private CrossPlatformValidator validator;

    /// <summary>
    /// Shop table ID of the purchase in flight, or 0 for none. OnInitialized starts a purchase only
    /// when this is nonzero, so both purchase callbacks reset it to 0.
    /// </summary>
    private uint _curShopTableID = 0;

    /// <summary>
    /// Setup counts as done only once OnInitialized has stored a controller; a failed setup leaves
    /// this false.
    /// </summary>
    public bool Initialized { get {return m_Controller != null; } }

    /// <summary>
    /// Builds the product catalogue from the shop table and starts store setup; the result arrives
    /// later through OnInitialized or OnInitializeFailed.
    /// </summary>
    public void Initialize()
    {
        InitializeTryCount++;

        // A call made while setup is running or after it has finished does nothing beyond the
        // counter increment above.
        if (initializing || Initialized)
        {
            return;
        }

        initializing = true;

        // Picks one of two tangle data sets by the paid-version flag; they must be assigned before
        // the validator below reads GooglePlayTangle.Data().
        if (B1GameDebugOption.IsPaidVersion)
        {
            // Real KEY and Value
            GooglePlayTangle.data = Convert.FromBase64String("8ELB4vDNxsnqRohGN83BwcHFwMOARVhFCzFUEjE6b7RBf16DsNpz9CmQm2NhbsilliEdaSFLh3hfoJxjNmuS+II7S541KLIr5dETaSclbdparJk3PyNnqpfw17jE5jFaCg0wyyvittxbZGMwbjtCDMO0XuMUM9iKtu65RBzRk5AES8t5iJqxnDlJnVxCwc/A8ELBysJCwcHAdQFmjOvW88jjwwZiWLWDIBt28ph0iUdoGWKIkuY7AmEwSCEUZCOvljJkLoY6Fa0oQstRBKzOiuIltEIgWNmHWONgKoGfP/jIMdWNpikA5/jHFy65aGU6Rd41ItUEY2eEo/GmzfuJT7iOi6ZIu/L8Nc1leJrP+8oSQvjRKP2TaI7uPobqtALMJ8LDwcDB");
            GooglePlayTangle.order = new int[] { 0, 4, 7, 7, 12, 11, 8, 12, 10, 12, 10, 12, 12, 13, 14 };
            GooglePlayTangle.key = 192;
        }
        else
        {
            // Test KEY and Value
            GooglePlayTangle.data = Convert.FromBase64String("GPzxp3WlmzMPLtLVEYvUu8mOhr5xw0BjcUxHSGvHCce2TEBAQERBQoWv5nwqlmEP+NErz6jWopciHfrbmT8Tvce2LyTu5hglFu5kNqKccleCVgZMaEPlckjvuFPrs07XyhfcuHe0AJunhdog5gVjXfKQxwuOijrC4OpLJou6FAPqwHmPi8/RV2LUVhRFFJI6kFDaQJUmfAM6N5390LyDPndsokQRTl4Y9LSVceGrB+yOyj9seDldd8ApeKrw8QN5dEyomLDtd2vDQE5BccNAS0PDQEBB6mHvrAiVfPEzsrqnQtKf5pHWeQ/mcoR7IAA4MdbDLUVqCHET1YQnyWYz7KmFiw0xXOfRHfo5XYr0notbOnuNTE+d4Vw9Its23rpH3ENCQEFA");
            GooglePlayTangle.order = new int[] { 10, 10, 4, 13, 6, 11, 7, 12, 12, 12, 10, 11, 12, 13, 14 };
            GooglePlayTangle.key = 65;
        }

        var module = StandardPurchasingModule.Instance();
        // Fake store UI mode only affects the library's fake store used in the editor; real stores
        // ignore it.
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
        var builder = ConfigurationBuilder.Instance(module);

        var ms = builder.Configure<IMicrosoftConfiguration>();
        ms.useMockBillingSystem = false;

        // Receipt validation in ProcessPurchase keys off this flag, which is true only for an
        // Android build whose module targets Google Play.
        m_IsGooglePlayStoreSelected = Application.platform == RuntimePlatform.Android && module.appStore == AppStore.GooglePlay;

        B1DataNode shopNode = B1DataNodeHelper.GetShopTableNode();

        // Each shop row with a non-empty ProductCode becomes a consumable product. Rows without a
        // code are skipped, so they can never be bought through the store.
        for (int i = 0; i < shopNode.GetChildNodeCount(); ++i)
        {
            B1DataNode node = shopNode.GetNode(i);

            string productCode = B1DataNodeHelper.GetStringAttribute(node, "ProductCode");

            if (string.IsNullOrEmpty(productCode))
            {
                continue;
            }

            builder.AddProduct(productCode, ProductType.Consumable);
        }

        string identifier = Application.identifier;

        // The app identifier is passed so that receipts issued for another bundle are rejected.
        validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), UnityChannelTangle.Data(), identifier);

        // Store setup is asynchronous: this returns right away and the store later calls this
        // listener back.
        Action initializeUnityIap = delegate
        {
            UnityPurchasing.Initialize(this, builder);
        };

        initializeUnityIap();
    }

    /// <summary>
    /// Called by the store when setup succeeds. Stores the controller and extensions, logs the
    /// catalogue, ends the initializing state and resumes any purchase that was requested while
    /// setup ran.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Store Controller는 IStoreController를 통해 특정 제품을 검색&구입하여 Purchasing 시스템을 초기화 할 수 있는 방법을 제공합니다.
        m_Controller = controller;

        // 각 플랫폼에 대한 모든 확장 기능을 검색합니다.
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
        // The transaction history extension is kept for OnPurchaseFailed, which reads the last
        // store-specific error code and failure description from it.
        m_TransactionHistoryExtensions = extensions.GetExtension<ITransactionHistoryExtensions>();
        m_GooglePlayStoreExtensions = extensions.GetExtension<IGooglePlayStoreExtensions>();

        // 구매 연기 알림에 응답하기 위해 리스너를 등록해야합니다.
        m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

        // These two dictionaries are fetched but not read later in this method.
        Dictionary<string, string> introductory_info_dict = m_AppleExtensions.GetIntroductoryPriceDictionary();
        Dictionary<string, string> google_play_product_JSON_dict = m_GooglePlayStoreExtensions.GetProductJSONDictionary();

        // 상점에서 제품을 가져옵니다.
        B1DebugHelper.Log("Available items:");

        // Only products the store reports as purchasable are logged here; LogProductDefinitions
        // below logs every product.
        foreach (var item in controller.products.all)
        {
            if (item.availableToPurchase)
            {
                B1DebugHelper.Log(string.Join(" - ",
                    new[]
                    {
                        item.metadata.localizedTitle,
                        item.metadata.localizedDescription,
                        item.metadata.isoCurrencyCode,
                        item.metadata.localizedPrice.ToString(),
                        item.metadata.localizedPriceString,
                        item.transactionID,
                        item.receipt
                    }));
            }
        }

        // Debug Status
        LogProductDefinitions();

        // Must be cleared before the InitiatePurchase call below, because InitiatePurchase starts
        // a store purchase only when initializing is false.
        initializing = false;

        // Example: the user taps a shop row with ID 7 before setup, so InitiatePurchase stores 7
        // and calls Initialize; on reaching this line the ID is nonzero and the purchase begins.
        if (_curShopTableID != 0)
        {
            InitiatePurchase(_curShopTableID);
        }
    }

    /// <summary>
    /// Called by the store for each successful purchase, including ones restored or delivered again
    /// after a restart. Validates the receipt where the platform supports it, grants the goods and
    /// always finishes the transaction.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Removes the loading overlay and input block that InitiatePurchase turned on.
        B1LobbyManager.Instance.LoadingActive(false);
        B1LobbyManager.Instance.PopupEventBlock(false);

        // Cleared so that a later OnInitialized does not start this purchase again.
        _curShopTableID = 0;

        B1DebugHelper.Log("Purchase OK: " + e.purchasedProduct.definition.id);
        B1DebugHelper.Log("Receipt: " + e.purchasedProduct.receipt);

        m_LastTransactionID = e.purchasedProduct.transactionID;

        m_PurchaseInProgress = false;

        // JSON 파싱으로 전달받은 receipt 에서 영수증 결제 상태를 확인합니다.
        // 이것은 클라이언트측의 로컬 확인.
        if (m_IsGooglePlayStoreSelected || m_FetchReceiptPayloadOnPurchase ||
            Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer ||
            Application.platform == RuntimePlatform.tvOS)
        {
            // Local receipt check runs on Google Play, Apple platforms or when the fetch flag is
            // set; on other stores the goods are granted without it.
            try
            {
                // Validate throws IAPSecurityException on a receipt that fails the check; on
                // success it returns the parsed receipts, which are only logged here.
                IPurchaseReceipt[] purchases = validator.Validate(e.purchasedProduct.receipt);

                // 유효성 검사가 통과되면 모든 영수증을 처리합니다.
                B1DebugHelper.Log("Receipt is valid. Contents:");

                foreach (IPurchaseReceipt purchase in purchases)
                {
                    B1DebugHelper.Log(purchase.productID);
                    B1DebugHelper.Log(purchase.purchaseDate);
                    B1DebugHelper.Log(purchase.transactionID);

                    GooglePlayReceipt google = purchase as GooglePlayReceipt;
                    if (null != google)
                    {
                        B1DebugHelper.Log(google.purchaseState);
                        B1DebugHelper.Log(google.purchaseToken);
                    }

                    AppleInAppPurchaseReceipt apple = purchase as AppleInAppPurchaseReceipt;
                    if (null != apple)
                    {
                        B1DebugHelper.Log(apple.originalTransactionIdentifier);
                        B1DebugHelper.Log(apple.subscriptionExpirationDate);
                        B1DebugHelper.Log(apple.cancellationDate);
                        B1DebugHelper.Log(apple.quantity);
                    }
                }
            }
            catch (IAPSecurityException reason)
            {
                B1DebugHelper.Log("Invalid receipt, not unlocking content. " + reason);
                // An invalid receipt grants nothing but still returns Complete, so the store
                // treats the transaction as finished.
                return PurchaseProcessingResult.Complete;
            }
        }

        // Goods are granted only when the product definition has a payouts list; otherwise the
        // purchase completes with nothing granted.
        if (e.purchasedProduct.definition.payouts != null)
        {
            B1DebugHelper.Log("Purchase complete, paying out based on defined payouts");

            // The store product ID is the shop table ProductCode, so it maps back to the shop row
            // that defines the reward.
            uint shopTableId = B1DataNodeHelper.GetShopTableIdByProductCode(e.purchasedProduct.definition.id);

            TakeShopGoods(shopTableId);
        }

        // Complete tells the store the transaction is finished; the grant above has already been
        // saved in TakeShopGoods.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Coroutine that confirms a pending purchase after about five seconds, keeping the product ID
    /// in m_PendingProducts while it waits.
    /// </summary>
    IEnumerator ConfirmPendingPurchaseAfterDelay(Product p)
    {
        m_PendingProducts.Add(p.definition.id);

        B1DebugHelper.Log("Delaying confirmation of " + p.definition.id + " for 5 seconds.");

        // Uses Time.time, so the wait follows scaled game time and stretches if the time scale is
        // slowed.
        float end = Time.time + 5.0f;

        // Yields one frame per loop until the deadline passes.
        while (Time.time < end)
        {
            yield return null;
           int remaining = Mathf.CeilToInt(end - Time.time);
        }

        B1DebugHelper.Log("Confirming purchase of " + p.definition.id);

        m_Controller.ConfirmPendingPurchase(p);

        m_PendingProducts.Remove(p.definition.id);

    }

    /// <summary>
    /// Called by the store when a purchase fails or is cancelled. Logs the details, clears the
    /// purchase state and overlay, records an analytics error and shows a popup unless the user
    /// cancelled.
    /// </summary>
    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        B1DebugHelper.Log("Purchase failed: " + item.definition.id);
        B1DebugHelper.Log(r);

        B1DebugHelper.Log("Store specific error code: " + m_TransactionHistoryExtensions.GetLastStoreSpecificPurchaseErrorCode());

        // The failure description can be null, so it is checked before its message is read.
        if (m_TransactionHistoryExtensions.GetLastPurchaseFailureDescription() != null)
        {
            B1DebugHelper.Log("Purchase failure description message: " + m_TransactionHistoryExtensions.GetLastPurchaseFailureDescription().message);
        }

        // Resets the in-flight ID so the failed purchase is not restarted by a later
        // OnInitialized.
        m_PurchaseInProgress = false;
        _curShopTableID = 0;

        // Loading End
        B1LobbyManager.Instance.LoadingActive(false);
        B1LobbyManager.Instance.PopupEventBlock(false);

        MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("UIAP_Fail", r.ToString());

        // A user cancel only closes the overlay; any other reason shows a popup with the reason
        // appended, for example "(FailErrorCode : PaymentDeclined)".
        if (r != PurchaseFailureReason.UserCancelled)
        {
            string title = B1DataNodeHelper.GetSystemMessage(713);
            string btn = B1DataNodeHelper.GetSystemMessage(103);
            string strPopupDesc = B1DataNodeHelper.GetSystemMessage(1182);

            string s = B1StringHelper.StrBuilder.Append(strPopupDesc).Append("\n\n(FailErrorCode : ").Append(r).Append(")").ToString();

            B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, s, btn, null);
        }


    }

    /// <summary>
    /// Called by the store when setup fails. Removes the overlay, logs the reason, records it to
    /// analytics and, if the lobby manager is present, shows a popup with the reason appended.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // The lobby manager is null-checked here and before the popup below, unlike the other
        // callbacks, so this path does not require a lobby manager to exist.
        if (B1LobbyManager.Instance != null)
        {
            B1LobbyManager.Instance.LoadingActive(false);
            B1LobbyManager.Instance.PopupEventBlock(false);
        }

        B1DebugHelper.Log("Billing failed to initialize!");

        // Reasons other than the three listed are not logged here but still reach analytics and
        // the popup.
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                B1DebugHelper.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                // Ask the user if billing is disabled in device settings.
                B1DebugHelper.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                // Developer configuration error; check product metadata.
                B1DebugHelper.Log("No products available for purchase!");
                break;
        }

        MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("UIAP_InitFail", error.ToString());

        if (B1LobbyManager.Instance != null)
        {
            string title = B1DataNodeHelper.GetSystemMessage(713);
            string btn = B1DataNodeHelper.GetSystemMessage(103);
            string strPopupDesc = B1DataNodeHelper.GetSystemMessage(1181);

            string s = B1StringHelper.StrBuilder.Append(strPopupDesc).Append("\n\n(Init Failure Code : ").Append(error).Append(")").ToString();

            B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, s, btn, null);
        }
    }

    /// <summary>
    /// Registered with the Apple extension in OnInitialized; only logs the deferred product's ID.
    /// </summary>
    private void OnDeferred(Product item)
    {
        B1DebugHelper.Log("Purchase deferred: " + item.definition.id);
    }

    /// <summary>
    /// Logs the ID, store-specific ID, type and enabled state of every product the controller
    /// holds; needs m_Controller to be set.
    /// </summary>
    private void LogProductDefinitions()
    {
        var products = m_Controller.products.all;
        foreach (var product in products)
        {
            B1DebugHelper.Log(string.Format("id: {0}\nstore-specific id: {1}\ntype: {2}\nenabled: {3}\n", product.definition.id, product.definition.storeSpecificId, product.definition.type.ToString(), product.definition.enabled ? "enabled" : "disabled"));
        }

    }

    /// <summary>
    /// Returns the store's localized price once setup is done, or the shop table's default price
    /// before that.
    /// </summary>
    public string GetPriceString(string productCode)
    {
        string result = string.Empty;

        // When the controller exists but has no product with this code, the result stays an empty
        // string and the table default is not used.
        if (m_Controller != null)
        {
            Product p = m_Controller.products.WithID(productCode);

            if (p != null)
            {
                result = p.metadata.localizedPriceString;
            }
        }
        else
        {
            result = B1DataNodeHelper.GetShopTableDefaultLocalizedPriceByProductCode(productCode);
        }

        return result;
    }

    /// <summary>
    /// Starts a purchase for a shop row, first running store setup if it has not started yet.
    /// </summary>
    public void InitiatePurchase(uint shopTableId)
    {
        // Recorded before the branches so OnInitialized can pick it up if setup is still running
        // or is started below.
        _curShopTableID = shopTableId;

        // Not set up and not setting up: show the overlay and start setup, and OnInitialized will
        // resume the purchase. While setup runs, neither branch is taken and only the ID above is
        // recorded.
        if (!initializing && !Initialized)
        {
            B1LobbyManager.Instance.LoadingActive(true);
            B1LobbyManager.Instance.PopupEventBlock(true);
            Initialize();
        }
        else if (!initializing && Initialized)
        {
            B1DebugHelper.Log("InitiatePurchase.start");

            B1LobbyManager.Instance.LoadingActive(true);
            B1LobbyManager.Instance.PopupEventBlock(true);

            string productId = B1DataNodeHelper.GetShopProductCode(_curShopTableID);

            // With no product code for the row, the overlay turned on above stays on because no
            // store callback will arrive to remove it.
            if (string.IsNullOrEmpty(productId))
            {
                B1DebugHelper.Log("Not found productId");
            }
            else
            {
                m_Controller.InitiatePurchase(productId);
            }
        }
    }

    /// <summary>
    /// Grants what a purchased shop row gives; does nothing unless the row's price type is
    /// Currency. Pays the main currency, optional item list rewards, quest activation and buffs,
    /// then saves and opens a result popup.
    /// </summary>
    public void TakeShopGoods(uint shopTableId)
    {
        B1DataNode shopTableNode = B1DataNodeHelper.GetShopNode(shopTableId);
        string priceType = B1DataNodeHelper.GetShopPriceType(shopTableId);

        // The comparison is case-sensitive and exact.
        if (priceType == "Currency")
        {
            string takeGoodsType = B1DataNodeHelper.GetShopTakeGoodsType(shopTableId);
            int takeGoodsCount = B1DataNodeHelper.GetShopTakeGoodsCount(shopTableId);

            // Only the exact type "Gold" gives gold; any other value is paid as IAP cash.
            if (takeGoodsType == "Gold")
            {
                B1DebugHelper.Log("Increased gold : " + takeGoodsCount.ToString());

                MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(takeGoodsCount);
            }
            else
            {
                B1DebugHelper.Log("Increased cash : " + takeGoodsCount.ToString());

                MonoSingleton<B1GameClient>.Instance.Player.IncreaseIAPCash(takeGoodsCount);
            }

            // The buy count is raised once per grant, whatever the rewards.
            MonoSingleton<B1GameClient>.Instance.Shop.IncreaseBuyCount(shopTableId);

            //ItemList에서 지급 로직
            bool isRewardFromItemList = B1DataNodeHelper.GetShopTableIsRewardFromItemList(shopTableNode);
            // The ID and count lists are paired by index, so the count list must be at least as
            // long as the ID list.
            if (isRewardFromItemList)
            {
                uint cashItemTableId = B1DataNodeHelper.GetShopTableCashItemTableId(shopTableNode);
                uint goldItemTableId = B1DataNodeHelper.GetShopTableGoldItemTableId(shopTableNode);
                uint shieldItemTableId = B1DataNodeHelper.GetShopTableShieldItemTableId(shopTableNode);
                uint[] itemIdList = B1DataNodeHelper.GetShopTableItemIDList(shopTableNode);
                int[] itemCountList = B1DataNodeHelper.GetShopTableItemCountList(shopTableNode);
                // Each entry is matched first against the cash, gold and shield item IDs and is
                // paid as that currency; any other ID is granted as an inventory item.
                for (int i = 0; i < itemIdList.Length; i++)
                {
                    uint itemTableId = itemIdList[i];
                    int itemCount = itemCountList[i];
                    if (cashItemTableId == itemTableId)
                    {
                        MonoSingleton<B1GameClient>.Instance.Player.IncreaseIAPCash(itemCount);
                    }
                    else if (goldItemTableId == itemTableId)
                    {
                        MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(itemCount);
                    }
                    else if (shieldItemTableId == itemTableId)
                    {
                        MonoSingleton<B1GameClient>.Instance.Player.IncreaseShield(itemCount);
                    }
                    else
                    {
                        // Stackable items add to one existing stack, creating it first if the
                        // player has none; other items are added one object per unit.
                        bool isStackable = B1DataNodeHelper.GetItemStackEnable(itemTableId);
                        if (isStackable)
                        {
                            B1ItemData itemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(itemTableId);
                            // A new stack is added to the inventory before its count is raised, so
                            // it first enters the inventory with its starting count.
                            if (itemData == null)
                            {
                                var itemRandomId = MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData();
                                itemData = new B1ItemData(itemTableId, itemRandomId);
                                MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(itemData, true);
                            }
                            itemData.IncreaseStackCount(itemCount);
                        }
                        else
                        {
                            // Example: a count of 3 adds three separate items, each with its own
                            // random data; a count of 0 or less adds none.
                            for (int j = 0; j < itemCount; j++)
                            {
                                var itemRandomId = MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData();
                                B1ItemData itemData = new B1ItemData(itemTableId, itemRandomId);
                                MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(itemData, true);
                            }
                        }
                    }
                }
            }

            // 3일 이벤트 카운트
            uint activeQuestTableId = B1DataNodeHelper.GetShopTableActiveQuestTableId(shopTableNode);
            // Both 0 and uint.MaxValue mean no linked quest.
            if (activeQuestTableId != 0 && activeQuestTableId != uint.MaxValue)
            {
                B1DataNode questNode = B1DataNodeHelper.GetQuestTableQuestGroupNode(activeQuestTableId, 0);
                // Only group entry 0 of the quest is checked; the quest is activated if it is
                // either limit-day or need-active.
                bool isActiveQuest = B1DataNodeHelper.GetQuestTableIsLimitDayActive(questNode) || B1DataNodeHelper.GetQuestTableIsNeedActiveQuest(questNode);
                if (isActiveQuest)
                {
                    int activateRemainSec = B1DataNodeHelper.GetShopTableActiveQuestTimeSec(shopTableNode);
                    // The timer comes from the shop row in seconds; the PlayerLevelUp progress
                    // below runs only when activation reports success.
                    bool isSuccess = MonoSingleton<B1GameClient>.Instance.Quest.ActivateActiveQuest(activeQuestTableId, activateRemainSec);
                    if (isSuccess)
                    {
                        // 3일 카운트 === Active가능한 퀘스트의 경우 PlayerLevelUp은 WaitQuest가 발동할때만 카운트가 되기때문에 첫 Active때,
                        //               1회 카운트를 해주고 있었음.
                        uint questTargetIdPlayerLevelUp = B1DataNodeHelper.GetQuestTargetIDTableQuestTargetID("PlayerLevelUp");
                        // For a PlayerLevelUp quest, progress is recorded once at activation using
                        // the player's current level.
                        uint questTargetId = B1DataNodeHelper.GetQuestTableQuestTargetID(questNode);
                        if (questTargetId == questTargetIdPlayerLevelUp)
                        {
                            bool isProgress = MonoSingleton<B1GameClient>.Instance.Quest.ProgressQuest(questTargetIdPlayerLevelUp, 0, MonoSingleton<B1GameClient>.Instance.Player.GetLevel(), -1, -1, -1);
                        }
                    }
                    B1LobbyManager.Instance.UpdateUILobby();
                }
            }

            string buffType = B1DataNodeHelper.GetShopTableBuffType(shopTableNode);
            // Each buff type reads the same shop row duration and applies it only when it is above
            // 0; an unknown type applies no buff.
            if (buffType.Equals("AutoReplayAndGoldBuff"))
            {
                int buffTimeSec = B1DataNodeHelper.GetShopTableBuffTimeSec(shopTableNode);
                if (buffTimeSec > 0)
                {
                    const int GoldIncreaseHourPerDay = 1;
                    // Gold buff here is fixed: 3600 × 1 = 3600 seconds, while auto replay takes
                    // the row's own duration, for example 86400.
                    int goldBuffTimeSec = 3600 * GoldIncreaseHourPerDay; // 골드 버프 1시간
                    MonoSingleton<B1GameClient>.Instance.Player.SetGoldBuffTimeApply(goldBuffTimeSec);
                    MonoSingleton<B1GameClient>.Instance.Player.SetAutoReplayBuffTimeApply(buffTimeSec);
                }
            }
            else if (buffType.Equals("Auto"))
            {
                int buffTimeSec = B1DataNodeHelper.GetShopTableBuffTimeSec(shopTableNode);
                if (buffTimeSec > 0)
                {
                    MonoSingleton<B1GameClient>.Instance.Player.SetAutoSkillBuffTimeApply(buffTimeSec);
                    MonoSingleton<B1GameClient>.Instance.Player.SetAutoReplayBuffTimeApply(buffTimeSec);
                }
            }
            else if (buffType.Equals("GoldBuff"))
            {
                int buffTimeSec = B1DataNodeHelper.GetShopTableBuffTimeSec(shopTableNode);
                if (buffTimeSec > 0)
                {
                    MonoSingleton<B1GameClient>.Instance.Player.SetGoldBuffTimeApply(buffTimeSec);
                }
            }
            else if (buffType.Equals("AutoReplayDouble"))
            {
                int buffTimeSec = B1DataNodeHelper.GetShopTableBuffTimeSec(shopTableNode);
                if (buffTimeSec > 0)
                {
                    MonoSingleton<B1GameClient>.Instance.Player.SetAutoReplayDoubleBuffTimeApply(buffTimeSec);
                }
            }

            // Saves after every change above, so the grant is stored before the lobby refreshes
            // and the popup opens.
            MonoSingleton<B1GameClient>.Instance.Save();

            // The cast yields null if the "Shop" lobby is not a B1LobbyShop, and the next line
            // would then throw.
            B1LobbyShop shopLobby = B1LobbyManager.Instance.GetLobby("Shop") as B1LobbyShop;
            shopLobby.UpdateUI();

            B1LobbyManager.Instance.UpdateUILobby();

            // 무료버젼인 경우에는 리붓으로 갈수 밖에 없도록 이벤트 핸들링 하자.
            bool isFreeVersionRemoveAds = (shopTableId == 50012 && !B1GameDebugOption.IsPaidVersion);

            // For row 50012 in the free version the popup's OK button starts the reboot chain;
            // otherwise the same popup closes with no callback.
            if(isFreeVersionRemoveAds)
            {
                B1LobbyManager.Instance.OpenPopupNoticeOkOnly(B1DataNodeHelper.GetSystemMessage(702), B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(802), B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetShopNameLinkID(shopTableId))), B1DataNodeHelper.GetSystemMessage(103), OnCallbackRebootGameForRemoveGame);
            }
            else
            {
                B1LobbyManager.Instance.OpenPopupNoticeOkOnly(B1DataNodeHelper.GetSystemMessage(702), B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(802), B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetShopNameLinkID(shopTableId))), B1DataNodeHelper.GetSystemMessage(103), null);
            }
        }
    }

    /// <summary>
    /// Runs when the user presses OK on the purchase popup; hides the banner and starts the login
    /// prompt through the lobby manager's coroutine runner.
    /// </summary>
    public void OnCallbackRebootGameForRemoveGame()
    {
        MonoSingleton<B1AdMobManager>.Instance.HideBannerAd();
        B1LobbyManager.Instance.StartCoroutine(OpenGotoLoginForRemoveAds());
    }

    /// <summary>
    /// Waits B1GlobalStaticValue.frameWait before opening the next popup; its OK button leads to
    /// GotoLoginScene.
    /// </summary>
    public IEnumerator OpenGotoLoginForRemoveAds()
    {
        yield return B1GlobalStaticValue.frameWait;

        string title = B1DataNodeHelper.GetSystemMessage(812);
        string desc = B1DataNodeHelper.GetSystemMessage(667);
        string ok = B1DataNodeHelper.GetSystemMessage(103);

        B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, ok, GotoLoginScene);
    }

    /// <summary>
    /// Starts the scene change on the lobby manager, so the coroutine runs there and not on this
    /// object.
    /// </summary>
    public void GotoLoginScene()
    {
        B1LobbyManager.Instance.StartCoroutine(GotoLoginSceneInternal());
    }

    /// <summary>
    /// Shows the loading screen, waits, stops background music and then loads the login scene by
    /// name.
    /// </summary>
    public IEnumerator GotoLoginSceneInternal()
    {
        B1LobbyManager.Instance.LoadingScreen.LoadingStart();
        yield return B1GlobalStaticValue.frameWait;
        MonoSingleton<B1SoundManager>.Instance.StopBGM();
        // Single-mode load replaces the open scenes.
        SceneManager.LoadScene("LoginScene");
    }
}
