/*
 * Drives in-app purchases through AndroidInAppPurchaseManager for the lobby shop. It connects the
 * billing client, loads product details, asks the game server for a purchase ticket, starts the
 * store purchase, has the server validate the receipt and then consumes the item to grant goods.
 * StartInAppPurchase re-enters itself until billing setup and product retrieval have both
 * succeeded, then StartGoogleInAppPurchase runs with the shop table id kept in _curShopTableID.
 * Results come back through plugin events, so each step continues in a handler rather than a
 * return value. The lobby loading indicator and popup block are switched on before each
 * asynchronous call and off in its callback.
 */
using System;
using System.Security;

using UnityEngine;

using LitJson;

public class B1PurchaseGoogle : MonoSingleton<B1PurchaseGoogle>
{
    public delegate void TakeGoodsCallback(bool success);
    private TakeGoodsCallback _takeGoodsCallback;

    public string buyID;

    public delegate void CallbackPurchaseResultGoogle(bool success);
    public delegate void CallbackBillingResult(BillingResult result);

    /// <summary>
    /// Single callback slot shared by InitGooglePurchase and OnGoogleBillingSetupFinished. Each
    /// InitGooglePurchase call replaces the previous callback, so only the latest caller hears the
    /// setup result.
    /// </summary>
    private CallbackBillingResult _callbackPuchaseResultgoogle;

    private BillingResult _lastResult;
    private string _lastProductCode;
    
    /// <summary>
    /// Set only by a successful setup event and never reset in this class, so later
    /// InitGooglePurchase calls report success immediately.
    /// </summary>
    private bool _purchaseGoogleInited = false; // 구글 결제 초기화가 되었는가? BillingSetupFinsh
    /// <summary>
    /// Set by a successful product retrieval. StartInAppPurchase requires it, together with
    /// IsInventoryLoaded, before it will buy.
    /// </summary>
    private bool _retrieveProductDtailsSuccess = false; // 구글 결제 리트리브 성공했는가?

    /// <summary>
    /// Callback slot for RetrieveProductDetails. It is invoked once from OnRetriveProductsFinised
    /// with the retrieval result.
    /// </summary>
    private CallbackBillingResult _callbackRetrieveProductDtails;

    /// <summary>
    /// UInt32.MaxValue marks that no shop item has been chosen yet; StartGoogleInAppPurchase
    /// refuses to run while the field holds that value.
    /// </summary>
    private uint _curShopTableID = UInt32.MaxValue;
    /// <summary>
    /// Set by RequestCompletePurchase(purchase) and cleared after a consume finishes, whichever
    /// consume handler receives the result.
    /// </summary>
    private GooglePurchaseTemplate _lastPurchase = null;

    public bool IsInitialized()
    {
        return _purchaseGoogleInited;
    }

    public bool IsRetrieveProductDtailsSuccess()
    {
        return _retrieveProductDtailsSuccess;
    }
    
    /// <summary>
    /// Subscribes the handlers that carry the flow forward: purchase completion, consume completion
    /// and billing setup. The product-retrieval handler is attached per request in
    /// RetrieveProductDetails instead.
    /// </summary>
    public void Awake() {

        AndroidInAppPurchaseManager.ActionProductPurchased += OnGoogleProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnGoogleProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnGoogleBillingSetupFinished;
    }

    //인앱 초기화
    public void InitGooglePurchase(CallbackBillingResult callback) {

        _callbackPuchaseResultgoogle = callback;
        // Already connected: the method reports a success result with code 0 at once instead of
        // connecting again, so StartInAppPurchase's retry can proceed.
        if (_purchaseGoogleInited == true) {
            BillingResult result = new BillingResult(0, "SUCCESS");
            _callbackPuchaseResultgoogle(result);
            B1DebugHelper.Log("google purchase already initialized");
        } else {
            // The connect result arrives later in OnGoogleBillingSetupFinished, which passes it to
            // the stored callback.
            AndroidInAppPurchaseManager.Client.Connect();
        }
    }
    
    public void OnGoogleBillingSetupFinished(BillingResult result) {

        B1DebugHelper.Log("Enter OnGoogleBillingSetupFinished");

        if (result.IsSuccess == true) {
            _purchaseGoogleInited = true;
        } else {
            MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_BillingSetupFinished", result.Response.ToString());
        }
        
        // Runs on success and on failure alike, so the caller always gets a result for the connect
        // attempt.
        _callbackPuchaseResultgoogle(result);
    }

    public void RetrieveProductDetails(CallbackBillingResult callback) {
        _callbackRetrieveProductDtails = callback;

        // The handler is added for this one request and removed again in OnRetriveProductsFinised,
        // so repeated calls do not stack it.
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
        AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
    }

    public void OnRetriveProductsFinised(BillingResult result) {

        B1DebugHelper.Log("Enter OnRetriveProductsFinised");

        // Detaches first so this handler runs once per RetrieveProductDetails call.
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;

        if (result.IsSuccess == true) {
            _retrieveProductDtailsSuccess = true;
            if (MonoSingleton<B1GameClient>.Instance.LogEnabled()) {
                AndroidMessage.Create("OnRetriveProductsFinised Success", "Billing init complete inventory contains: " + AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count + " products");
            }
        } else {
            if(MonoSingleton<B1GameClient>.Instance.LogEnabled()) {
                AndroidMessage.Create("OnRetriveProductsFinised failed", result.Response.ToString() + " " + result.Message);
            }
            
            MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_ProductsFinished", result.Response.ToString());
        }
        B1DebugHelper.Log("Leave OnRetriveProductsFinised");
        
        _callbackRetrieveProductDtails(result);
    }

    // 잔여건 체크
    public void CheckGoogleReaminPurchase() {
        B1DebugHelper.Log("Enter CheckReaminPurchaseGoogle");

        // Walks the loaded inventory and hands the first SKU still marked purchased to
        // CheckGooglePurchasePayload. Because of the break, one pending purchase is handled per
        // call; any further ones wait for a later call.
        for (int i = 0; i < AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count; i++) {
            GooglePurchaseTemplate purchase = AndroidInAppPurchaseManager.Client.Inventory.Purchases[i];

            B1DebugHelper.Log("CheckReaminPurchaseGoogle : " + purchase.ToString());

            if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(purchase.SKU)) {
                CheckGooglePurchasePayload(purchase.SKU);
                B1DebugHelper.Log("Leave CheckReaminPurchaseGoogle");
                break;
            }
        }
        B1DebugHelper.Log("Leave CheckReaminPurchaseGoogle");
    }

    public void OnGoogleProductConsumed(BillingResult result) {

        B1DebugHelper.Log("Enter OnGoogleProductConsumed");

        // Clears the loading state that was set before Consume, whichever way the consume ended.
        B1LobbyManager.Instance.PopupEventBlock(false);
        B1LobbyManager.Instance.LoadingActive(false);

        if (result.IsSuccess == true) {

            B1DebugHelper.Log("OnGoogleProductConsumed result " + result);

            // Goods are granted here, after the store confirms the consume. The shop table id is
            // looked up from the SKU, not taken from _curShopTableID, so purchases recovered by
            // CheckGoogleReaminPurchase grant the matching item.
            uint shopTableID = B1DataNodeHelper.GetShopTableIdByProductCode(result.Purchase.SKU);
            MonoSingleton<B1Purchase>.Instance.TakeShopGoods(shopTableID);

            GoogleProductTemplate productTemplate = AndroidInAppPurchaseManager.Client.Inventory.GetProductDetails(result.Purchase.SKU);

            // Rebuilds the purchase data as JSON for the analytics transaction record, which is
            // sent together with the purchase signature.
            JsonData receipt = new JsonData();
            receipt["orderId"] = result.Purchase.OrderId;
            receipt["packageName"] = result.Purchase.PackageName;
            receipt["productId"] = result.Purchase.SKU;
            receipt["purchaseTime"] = result.Purchase.Time;
            receipt["purchaseState"] = (int)result.Purchase.State;
            receipt["developerPayload"] = result.Purchase.DeveloperPayload;
            receipt["purchaseToken"] = result.Purchase.Token;

            string chargeDataJson = receipt.ToJson();

            // The store gives the price in micros. Integer division down to whole units drops any
            // fraction, e.g. 4,990,000 micros becomes 4 and 1,200,000,000 becomes 1200.
            long amount = productTemplate.PriceAmountMicros;
            long unit = 1000000;
            long result2 = amount / unit;
            decimal priceAmountDecimal = new decimal(result2);

            B1DebugHelper.Log("priceAmountDecimal : " + priceAmountDecimal.ToString());

            MonoSingleton<B1AnalyticsManager>.Instance.RecordTransaction(result.Purchase.SKU, priceAmountDecimal, productTemplate.PriceCurrencyCode, chargeDataJson, result.Purchase.Signature);

        } else {
            B1DebugHelper.Log("OnGoogleProductConsumed failed");

            // 에러팝업
            string strTitle = B1DataNodeHelper.GetSystemMessage(SystemMessagekey.PURCHASE_ERROR_TITLE);
            string strText = B1DataNodeHelper.GetSystemMessage(SystemMessagekey.PURCHASE_ERROR_CONSUME_GOOGLE);
            string strStringBuilder = B1StringHelper.StrBuilder.Append(strText).Append("\n\n(ErrorCode : ").Append(result.Response).Append(")").ToString();
            string strConfirm = B1DataNodeHelper.GetSystemMessage(SystemMessagekey.CONFIRM);
            B1LobbyManager.Instance.OpenPopupNoticeOkOnly(strTitle, strStringBuilder, strConfirm, null);

            MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_ProductConsumed", result.Response.ToString());
        }

        // Reset after either outcome so that a finished purchase leaves no state behind.
        _lastPurchase = null;
        _lastResult = null;

        B1DebugHelper.Log("Leave OnGoogleProductConsumed");
    }

    /// <summary>
    /// Consume handler used after the server rejected a receipt. It only clears the UI and state
    /// and records the error, granting nothing, then puts OnGoogleProductConsumed back for later
    /// purchases.
    /// </summary>
    public void OnGoogleProductConsumedPass(BillingResult result) {
        B1DebugHelper.Log("Enter OnGoogleProductConsumedPass");

        B1LobbyManager.Instance.PopupEventBlock(false);
        B1LobbyManager.Instance.LoadingActive(false);

        // The swap back must happen here, or every later consume would also skip granting goods.
        AndroidInAppPurchaseManager.ActionProductConsumed -= OnGoogleProductConsumedPass;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnGoogleProductConsumed;

        _lastPurchase = null;
        _lastResult = null;

        B1DebugHelper.Log("Leave OnGoogleProductConsumedPass");

        if (MonoSingleton<B1GameClient>.Instance.LogEnabled()) {
            AndroidMessage.Create("OnGoogleProductConsumedPass", result.Response.ToString() + " " + result.Message);
        }
        MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_ProductConsumedPass", result.Response.ToString());
    }

    // 구매 완료 요청
    public void RequestCompletePurchase(GooglePurchaseTemplate purchase) {
        _lastPurchase = purchase;
        RequestCompletePurchase();
    }

    // 구매 완료 요청
    public void RequestCompletePurchase() {
    }

    // 인앱 구매 시작
    public void StartInAppPurchase(uint shopTableID) {

        _curShopTableID = shopTableID;


        // Three stages run in order: connect billing, load product details, then buy. Each
        // unfinished stage runs asynchronously and its callback calls StartInAppPurchase again
        // with the same id, so the method is re-entered until it reaches the final branch. A
        // failure at any stage ends with a popup showing the error code.
        if (!_purchaseGoogleInited) {
            B1DebugHelper.Log("! _purchaseGoogleInited start");
            B1LobbyManager.Instance.LoadingActive(true);
            B1LobbyManager.Instance.PopupEventBlock(true);

            InitGooglePurchase((BillingResult result) => {

                B1LobbyManager.Instance.LoadingActive(false);
                B1LobbyManager.Instance.PopupEventBlock(false);

                if (result.IsSuccess == true) {
                    StartInAppPurchase(shopTableID);
                } else {

                    string strTitle = B1DataNodeHelper.GetSystemMessage(SystemMessagekey.PURCHASE);
                    string strConfirm = B1DataNodeHelper.GetSystemMessage(SystemMessagekey.CONFIRM);
                    string strText = B1DataNodeHelper.GetSystemMessage(SystemMessagekey.PURCHASE_ERROR_BILLING_SETUP_GOOGLE);
                    string strStringBuilder = B1StringHelper.StrBuilder.Append(strText).Append("\n\n(ErrorCode : ").Append(result.Response).Append(")").ToString();

                    B1LobbyManager.Instance.OpenPopupNoticeOkOnly(strTitle, strStringBuilder, strConfirm, null);
                }
            });
            return;

        } else if(!AndroidInAppPurchaseManager.Client.IsInventoryLoaded || !_retrieveProductDtailsSuccess) {

            // Reached only after billing is connected. This branch loads product details when the
            // inventory or the retrieval flag is missing.
            B1DebugHelper.Log("! AndroidInAppPurchaseManager.Client.IsInventoryLoaded start");

            B1LobbyManager.Instance.LoadingActive(true);
            B1LobbyManager.Instance.PopupEventBlock(true);

            RetrieveProductDetails(((BillingResult result) => {
                B1LobbyManager.Instance.LoadingActive(false);
                B1LobbyManager.Instance.PopupEventBlock(false);

                if (result.IsSuccess == true) {
                    StartInAppPurchase(shopTableID);
                } else {
                    string strTitle = B1DataNodeHelper.GetSystemMessage(SystemMessagekey.PURCHASE);
                    string strConfirm = B1DataNodeHelper.GetSystemMessage(SystemMessagekey.CONFIRM);
                    string strText = B1DataNodeHelper.GetSystemMessage(SystemMessagekey.PURCHASE_ERROR_RETRIEVE_PRODUCT_DETAILS_GOOGLE);
                    string strStringBuilder = B1StringHelper.StrBuilder.Append(strText).Append("\n\n(ErrorCode : ").Append(result.Response).Append(")").ToString();

                    B1LobbyManager.Instance.OpenPopupNoticeOkOnly(strTitle, strStringBuilder, strConfirm, null);
                }
            }));
            return;
        } else {
            // Both stages are done; the purchase reads the id back from _curShopTableID.
            StartGoogleInAppPurchase();
        }
    }

    protected void StartGoogleInAppPurchase() {
        B1LobbyManager.Instance.LoadingActive(false);
        B1LobbyManager.Instance.PopupEventBlock(false);

        
        if (_curShopTableID == UInt32.MaxValue) {
            B1DebugHelper.Log("invalid shopTableId");
            return;
        }

        B1DataNode shopNode = B1DataNodeHelper.GetShopNode(_curShopTableID);
        string priceType = B1DataNodeHelper.GetStringAttribute(shopNode, "PriceType");

        // Only shop entries priced in real currency go through the store; every other price type
        // stops here without starting a purchase.
        if (priceType != "Currency") {
            B1DebugHelper.Log("priceType is not Currency");
            return;
        }

        string productCode = B1DataNodeHelper.GetShopProductCode(_curShopTableID);
        B1LobbyManager.Instance.LoadingActive(true);
        B1LobbyManager.Instance.PopupEventBlock(true);

        // Needs the product details loaded by RetrieveProductDetails for the store price and
        // currency code.
        GoogleProductTemplate productTemplate = AndroidInAppPurchaseManager.Client.Inventory.GetProductDetails(productCode);

        B1DebugHelper.Log("!" + productCode + " " + productTemplate.Price + " " + productTemplate.PriceCurrencyCode);

        long amount = productTemplate.PriceAmountMicros;
        long unit = 1000000;
        // Same micros-to-units truncation as in OnGoogleProductConsumed: 2,500,000 micros is sent
        // as "2".
        long result = amount / unit;
        string price = result.ToString();

        MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_Nanoo_ReqPurchase_Try", "purchaseStart");
        // The game server is asked for a purchase ticket first. The store purchase starts only
        // when the server answers SUCCESS, and the server's UniqueId is passed to Client.Purchase
        // together with the product code.
        MonoSingleton<B1NanooManager>.Instance.RequsetPurchase(productCode, price, productTemplate.PriceCurrencyCode, "ANDROID", (response) => {

            B1LobbyManager.Instance.LoadingActive(false);
            B1LobbyManager.Instance.PopupEventBlock(false);

            if (response.ResultCode == B1GameResultCode.Success) {

                B1NanooPurchaseResponseBody body = response.ResultData as B1NanooPurchaseResponseBody;

                if (body.State == "SUCCESS") {
                    // Loading stays up until OnGoogleProductPurchased reports the store result.
                    B1LobbyManager.Instance.LoadingActive(true);
                    B1LobbyManager.Instance.PopupEventBlock(true);

                    AndroidInAppPurchaseManager.Client.Purchase(productCode, body.UniqueId);
                } else {

                    string strTitle = B1DataNodeHelper.GetSystemMessage(SystemMessagekey.PURCHASE);
                    string strConfirm = B1DataNodeHelper.GetSystemMessage(SystemMessagekey.CONFIRM);
                    // Any state other than SUCCESS shows the double-purchase message and records
                    // the state string.
                    string strText = B1DataNodeHelper.GetSystemMessage(SystemMessagekey.PURCHASE_ERROR_DOUBLE_PURCHASE_GOOGLE);

                    B1LobbyManager.Instance.OpenPopupNoticeOkOnly(strTitle, strText, strConfirm, null);

                    MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_Nanoo_ReqPurchase_Failed", body.State);
                }
            } else {
                // Both error branches show the same popup; they differ only in the detail string
                // that is recorded.
                if (response.ResultCode == B1GameResultCode.NetworkError) {
                    MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_Nanoo_ReqPurchaseTry_NetErr", "networkerr");
                    B1LobbyManager.Instance.OpenPopupNotice(response.ResultCode, null, null);
                } else {
                    MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_Nanoo_ReqPurchaseTry_NetErr", response.ResultCode.ToString());
                    B1LobbyManager.Instance.OpenPopupNotice(response.ResultCode, null, null);
                }
            }
        });
    }

    public void OnGoogleProductPurchased(BillingResult result) {

        B1DebugHelper.Log("Enter OnGoogleProductPurchased");

        // Kept until a consume handler clears it.
        _lastResult = result;

        B1LobbyManager.Instance.LoadingActive(false);
        B1LobbyManager.Instance.PopupEventBlock(false);

        if (result.IsSuccess == true) {
            // The purchase is added to the local inventory first because
            // CheckGooglePurchasePayload looks it up there by SKU.
            AndroidInAppPurchaseManager.Client.Inventory.addPurchase(result.Purchase);
            CheckGooglePurchasePayload(result.Purchase.SKU);
        } else if (result.Response != 1 && result.Response != -1005) {

            string strTitle = B1DataNodeHelper.GetSystemMessage(SystemMessagekey.PURCHASE);
            string strConfirm = B1DataNodeHelper.GetSystemMessage(SystemMessagekey.CONFIRM);
            string strText = B1DataNodeHelper.GetSystemMessage(SystemMessagekey.PURCHASE_ERROR_PURCHASE_GOOGLE);
            string strStringBuilder = B1StringHelper.StrBuilder.Append(strText).Append("\n\n(ErrorCode : ").Append(result.Response).Append(")").ToString();

            B1LobbyManager.Instance.OpenPopupNoticeOkOnly(strTitle, strStringBuilder, strConfirm, null);

            MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_ProductPurchased", result.Response.ToString());
        }
        
        B1DebugHelper.Log("Leave OnGoogleProductPurchased");
    }

    /// <summary>
    /// Sends the stored purchase for a SKU to the server for receipt validation, then consumes it
    /// whatever the server decides. Only a successful validation leaves OnGoogleProductConsumed
    /// attached, which grants the goods. It is called after a new purchase and by
    /// CheckGoogleReaminPurchase for leftover purchases.
    /// </summary>
    public void CheckGooglePurchasePayload(string productCode) {

        B1DebugHelper.Log("Enter CheckPurchasePayload");

        B1LobbyManager.Instance.LoadingActive(true);
        B1LobbyManager.Instance.PopupEventBlock(true);

        GooglePurchaseTemplate googlePurchaseTemplete = AndroidInAppPurchaseManager.Client.Inventory.GetPurchaseDetails(productCode);
        
        B1LobbyManager.Instance.LoadingActive(true);
        B1LobbyManager.Instance.PopupEventBlock(true);
        


        // The receipt JSON is only logged; the validator request sends the payload, token, package
        // name and SKU as separate arguments.
        JsonData receipt = new JsonData();
        receipt["orderId"] = googlePurchaseTemplete.OrderId;
        receipt["packageName"] = googlePurchaseTemplete.PackageName;
        receipt["productId"] = googlePurchaseTemplete.SKU;
        receipt["purchaseTime"] = googlePurchaseTemplete.Time;
        receipt["purchaseState"] = (int)googlePurchaseTemplete.State;
        receipt["developerPayload"] = googlePurchaseTemplete.DeveloperPayload;
        receipt["purchaseToken"] = googlePurchaseTemplete.Token;

        string jsonTicket = receipt.ToJson();

        B1DebugHelper.Log("receipt : " + jsonTicket);

        // 영수증 체크
        MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_Nanoo_ReceiptValidator_Try", "Try");
        MonoSingleton<B1NanooManager>.Instance.RequestAndroidReceiptValidator(
            "YOUR_RECEIPT_VALIDATOR_KEY", googlePurchaseTemplete.DeveloperPayload, googlePurchaseTemplete.Token, googlePurchaseTemplete.PackageName, googlePurchaseTemplete.SKU, (response) => {

                B1LobbyManager.Instance.LoadingActive(false);
                B1LobbyManager.Instance.PopupEventBlock(false);

                if (response.ResultCode == B1GameResultCode.Success) {

                    // Validation passes only when the body's Result is exactly "SUCCESS".
                    B1NanooAndroidReceiptValidatorResponseBody body = response.ResultData as B1NanooAndroidReceiptValidatorResponseBody;

                    if (body.Result == "SUCCESS") {
                        
                        B1LobbyManager.Instance.LoadingActive(true);
                        B1LobbyManager.Instance.PopupEventBlock(true);

                        // 성공
                        _lastProductCode = googlePurchaseTemplete.SKU;
                        
                        B1DebugHelper.Log("Consume Try: ");
                        // Completion arrives in OnGoogleProductConsumed, which grants the goods
                        // and clears the loading state set just above.
                        AndroidInAppPurchaseManager.Client.Consume(_lastProductCode);
                    } else {
                        // 실패
                        B1DebugHelper.Log("purchase Failed Message : " + body.Message);
                        // Rejected receipts are still consumed so the purchase leaves the
                        // inventory. The consume handler is swapped first, so the completion
                        // reaches OnGoogleProductConsumedPass and grants nothing.
                        AndroidInAppPurchaseManager.ActionProductConsumed -= OnGoogleProductConsumed;
                        AndroidInAppPurchaseManager.ActionProductConsumed += OnGoogleProductConsumedPass;
                        
                        _lastProductCode = googlePurchaseTemplete.SKU;
                        AndroidInAppPurchaseManager.Client.Consume(_lastProductCode);
                        
                        string data = B1StringHelper.StrBuilder.Append(body.Message).Append(" / product_id : ").Append(body.Data_ProductId).ToString();
                        MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_Nanoo_ReceiptValid_Failed", data);
                    }
                } else {

                    if(response.ResultCode == B1GameResultCode.NetworkError) {
                        if (MonoSingleton<B1GameClient>.Instance.LogEnabled()) {
                            AndroidMessage.Create("RequestAndroidReceiptValidator Fail", "NetworkError");
                        }
                        // On a network error the popup's callback runs CheckGoogleReaminPurchase,
                        // which retries validation for the purchase that is still unconsumed;
                        // other errors get a plain popup.
                        B1LobbyManager.Instance.OpenPopupNotice(response.ResultCode, CheckGoogleReaminPurchase, null);
                    } else {
                        B1LobbyManager.Instance.OpenPopupNotice(response.ResultCode, null, null);  
                    }
                    MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_Nanoo_ReceiptValid_NetErr", response.ResultCode.ToString());
                }

            });

        B1DebugHelper.Log("Leave CheckPurchasePayload");
    }
}
