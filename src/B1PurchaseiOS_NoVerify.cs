/*
 * Runs iOS in-app purchases through the StoreKit wrapper and grants the bought goods once the
 * device receipt is loaded. StartInAppPurchase records the shop table id, loads the store through
 * InitPurchase if needed, then calls StartiOSInAppPurchase, which buys the product mapped from
 * that id. A Purchased transaction triggers a local receipt fetch, and OnReceiptLoaded grants
 * goods through B1Purchase and records the sale. _curShopTableID links the start of a purchase to
 * its receipt, so only one purchase can be in flight at a time. The lobby loading overlay and
 * popup block are turned on before each asynchronous wait and off when its result arrives.
 */
using System.Collections;
using System.Collections.Generic;
using SA.Common.Data;
using SA.Common.Pattern;
using UnityEngine;

public class B1PurchaseiOS_NoVerify : MonoSingleton<B1PurchaseiOS_NoVerify>
{
    public delegate void CallbackBillingResult(SA.Common.Models.Result result);
    public delegate void TakeGoodsCallback(bool success);

    /// <summary>
    /// Holds the caller's callback until OnStoreKitInitComplete fires, and is cleared at the start
    /// of every InitPurchase call.
    /// </summary>
    private CallbackBillingResult	_callbackInitPuchase;
    private string _lastProductCode;
    private string _lastNanooUniqueId;
    /// <summary>
    /// Shop table id of the purchase in progress, read later by StartiOSInAppPurchase and
    /// OnReceiptLoaded; uint.MaxValue is treated as no valid id.
    /// </summary>
    private uint _curShopTableID;
    /// <summary>
    /// Set to true only when store init succeeds, and nothing here sets it back to false.
    /// </summary>
    private bool _initialized = false;
    /// <summary>
    /// Raw receipt bytes from the last successful load, which SendRequest base64-encodes.
    /// </summary>
    private byte[] _lastReceiptData = null;
    private string _lastReceiptString = null;

    public bool IsInitialized() {
        return _initialized;
    }
    /// <summary>
    /// Subscribes to the wrapper's static store-init and transaction events for the lifetime of
    /// this instance.
    /// </summary>
    public void Awake()
    {
        //subscribe for store init complete event
        IOSInAppPurchaseManager.OnStoreKitInitComplete += OnStoreKitInitComplete;
        IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;
    }

    /// <summary>
    /// The callback is stored and the store load started only when the store is neither loaded nor
    /// already loading; in any other uninitialized state the callback is not kept.
    /// </summary>
    public void InitPurchase(CallbackBillingResult callback)
    {
        _callbackInitPuchase = null;
        // Once initialized, the callback gets a freshly constructed Result at once, without
        // reloading the store.
        if (_initialized) {
            SA.Common.Models.Result result = new SA.Common.Models.Result ();
            callback.Invoke (result);
            return;
        }

        if(!IOSInAppPurchaseManager.Instance.IsStoreLoaded && !IOSInAppPurchaseManager.Instance.IsWaitingLoadResult)
        {
            _callbackInitPuchase = callback;
            IOSInAppPurchaseManager.Instance.LoadStore(false);
        }
    }

    /// <summary>
    /// On success, marks the store initialized and counts products flagged available, logging each
    /// product's details only when logging is on. On failure, records the error code with
    /// analytics. Both paths pass the result to the stored callback.
    /// </summary>
    private void OnStoreKitInitComplete(SA.Common.Models.Result result) {

        if (result.IsSucceeded) {

            _initialized = true;
            int availableProductsCount = 0;
            foreach (IOSProductTemplate tpl in IOSInAppPurchaseManager.Instance.Products) {

                if (tpl.IsAvaliable) {
                    availableProductsCount++;
                    if (MonoSingleton<B1GameClient>.Instance.LogEnabled ()) {
                        B1DebugHelper.Log ("-------------");
                        B1DebugHelper.Log ("available : " + tpl.Id);
                    }
                }

                if (MonoSingleton<B1GameClient>.Instance.LogEnabled ()) {
                    B1DebugHelper.Log ("id " + tpl.Id);
                    B1DebugHelper.Log ("title " + tpl.Title);
                    B1DebugHelper.Log ("description " + tpl.Description);
                    B1DebugHelper.Log ("price " + tpl.Price);
                    B1DebugHelper.Log ("localizedPrice " + tpl.LocalizedPrice);
                    B1DebugHelper.Log ("currencySymbol " + tpl.CurrencySymbol);
                    B1DebugHelper.Log ("currencyCode " + tpl.CurrencyCode);
                    B1DebugHelper.Log ("-------------");
                }
            }
            if (MonoSingleton<B1GameClient>.Instance.LogEnabled ()) {
                IOSNativePopUpManager.showMessage ("StoreKit Init Succeeded", "Available products count: " + availableProductsCount);
                B1DebugHelper.Log ("StoreKit Init Succeeded Available products count: " + availableProductsCount);
            }

            _callbackInitPuchase(result);
        } else {
            if (MonoSingleton<B1GameClient>.Instance.LogEnabled ()) {
                IOSNativePopUpManager.showMessage ("StoreKit Init Failed", "Error code: " + result.Error.Code + "\n" + "Error description:" + result.Error.Message );
            }
            MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError(
                "PurErr_ios_StoreKitInitFailed", result.Error.Code.ToString());
            _callbackInitPuchase(result);
        }
    }

    /// <summary>
    /// Clears the overlay for every state, then turns it on again only for Purchased while the
    /// receipt loads. Restored and Deferred take no further action.
    /// </summary>
    private void OnTransactionComplete(IOSStoreKitResult result) {

        B1LobbyManager.Instance.LoadingActive(false);
        B1LobbyManager.Instance.PopupEventBlock(false);

        B1DebugHelper.Log("OnTransactionComplete: " + result.ProductIdentifier );
        B1DebugHelper.Log("OnTransactionComplete: state: " + result.State );
        switch(result.State) {
            case InAppPurchaseState.Purchased:
                B1DebugHelper.Log("Purchase Success");

                B1LobbyManager.Instance.LoadingActive(true);
                B1LobbyManager.Instance.PopupEventBlock(true);

                // Subscribes before requesting so the event is not missed; OnReceiptLoaded
                // unsubscribes itself, so each purchase adds exactly one handler.
                ISN_Security.OnReceiptLoaded += OnReceiptLoaded;
                ISN_Security.Instance.RetrieveLocalReceipt();
                break;

            case InAppPurchaseState.Restored:
                break;

            case InAppPurchaseState.Deferred:
                break;

            case InAppPurchaseState.Failed:
                B1DebugHelper.Log("Transaction failed with error, code: " + result.Error.Code);
                B1DebugHelper.Log("Transaction failed with error, description: " + result.Error.Message);
                break;
        }

        // Unlike the init-failure popup, this message is shown whether or not logging is enabled.
        if(result.State == InAppPurchaseState.Failed) {
            IOSNativePopUpManager.showMessage("Transaction Failed", "Error code: " + result.Error.Code + "\n" + "Error description:" + result.Error.Message);
            MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError(
                "PurErr_ios_TransactionComplete_Failed", result.Error.Code.ToString());
        }
    }


    /// <summary>
    /// Example: StartInAppPurchase(5) before init turns on the overlay and calls InitPurchase. On
    /// success the closure calls StartInAppPurchase(5) again, and with _initialized now true it
    /// reaches StartiOSInAppPurchase. On failure it shows a notice built from system messages plus
    /// the error code.
    /// </summary>
    public void StartInAppPurchase(uint shopTableId)
	{
        B1DebugHelper.Log("StartInAppPurchase");

        _curShopTableID = shopTableId;

        if (!_initialized) {

            B1DebugHelper.Log("!_initialized");

            B1LobbyManager.Instance.LoadingActive(true);
            B1LobbyManager.Instance.PopupEventBlock(true);
            InitPurchase(delegate(SA.Common.Models.Result result) {
                B1LobbyManager.Instance.LoadingActive(false);
                B1LobbyManager.Instance.PopupEventBlock(false);
                if (result.IsSucceeded) {
                    StartInAppPurchase(shopTableId);
                } else {
                    string title = B1DataNodeHelper.GetSystemMessage( 713 );
                    string ok = B1DataNodeHelper.GetSystemMessage( 103 );
                    string desc = B1StringHelper.StrBuilder.Append(B1DataNodeHelper.GetSystemMessage( 1181 )).Append("\n\n(ErrorCode : ").Append(result.Error.Code).Append(")").ToString();
                    B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, ok, null);
                }
            });
        } else {
            StartiOSInAppPurchase();
        }
	}

    /// <summary>
    /// Removes itself from the event first, then clears the overlay. With a receipt present, it
    /// keeps the bytes and string, grants the goods for _curShopTableID through B1Purchase, and
    /// records the transaction with the base64 receipt. A null receipt only records an analytics
    /// error.
    /// </summary>
    public void OnReceiptLoaded(ISN_LocalReceiptResult result) {

        B1DebugHelper.Log("OnReceiptLoaded");

        ISN_Security.OnReceiptLoaded -= OnReceiptLoaded;

        B1LobbyManager.Instance.LoadingActive(false);
        B1LobbyManager.Instance.PopupEventBlock(false);

        if (result.Receipt != null) {

            _lastReceiptData = result.Receipt;
            _lastReceiptString = result.ReceiptString;

            string productCode = B1DataNodeHelper.GetShopProductCode( _curShopTableID );
            MonoSingleton<B1Purchase>.Instance.TakeShopGoods(_curShopTableID);

            string base64receipt = System.Convert.ToBase64String(_lastReceiptData);

            IOSProductTemplate product = IOSInAppPurchaseManager.Instance.GetProductById(productCode);
            // Converts the product's price to decimal for the analytics call; the currency code
            // comes from the same product template.
            decimal price = new decimal(product.Price);
            MonoSingleton<B1AnalyticsManager>.Instance.RecordTransaction(
                productCode, price, product.CurrencyCode, base64receipt, null);
        } else {

            MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError( 
                "PurErr_ios_ReceiptLoaded_NoReceipt", "NoReceipt");
        }
    }

    /// <summary>
    /// A YES answer starts a receipt refresh whose result arrives in OnReceiptRefreshComplete.
    /// </summary>
    private void OnComplete(IOSDialogResult res) {
        if (res == IOSDialogResult.YES) {
            ISN_Security.OnReceiptRefreshComplete += OnReceiptRefreshComplete;
            ISN_Security.Instance.StartReceiptRefreshRequest();
        } 
    }

    /// <summary>
    /// After a successful refresh, a dialog asks whether to reload. YES leads through
    /// Dialog_RetrieveLocalReceipt into OnReceiptLoaded, which grants goods again for the current
    /// _curShopTableID.
    /// </summary>
    private void OnReceiptRefreshComplete(SA.Common.Models.Result res) {
        if (res.IsSucceeded) {
            IOSDialog dialog = IOSDialog.Create("Success", "Receipt Refreshed, would you like to check it again?");
            dialog.OnComplete += Dialog_RetrieveLocalReceipt;
        } else {
            if (MonoSingleton<B1GameClient>.Instance.LogEnabled ()) {
                IOSNativePopUpManager.showMessage("Fail", "Receipt Refresh Failed");
            }
        }
    }

    private void Dialog_RetrieveLocalReceipt(IOSDialogResult res) {
        if (res == IOSDialogResult.YES) {
            ISN_Security.OnReceiptLoaded += OnReceiptLoaded;
            ISN_Security.Instance.RetrieveLocalReceipt();
        } 
    }

    /// <summary>
    /// Coroutine that must be started with StartCoroutine. It posts {"receipt-data": base64} as
    /// UTF-8 JSON to the sandbox verify URL and logs either the response text or the error.
    /// Convert.ToBase64String throws if _lastReceiptData is still null.
    /// </summary>
    IEnumerator SendRequest() {

        string base64string = System.Convert.ToBase64String(_lastReceiptData);

        //Validate Receipt At Cloud
        Dictionary<string, object> OriginalJSON = new Dictionary<string, object>();
        OriginalJSON.Add("receipt-data", base64string);
        string data = Json.Serialize(OriginalJSON);

        byte[] binaryData = System.Text.Encoding.UTF8.GetBytes(data);
        B1DebugHelper.Log("SendRequest : " + data);
        const string url = "https://sandbox.itunes.apple.com/verifyReceipt";

        WWW www = new WWW(url, binaryData);
        yield return www;

        B1DebugHelper.Log("SendRequest result : ");

        if (www.error == null) {
            B1DebugHelper.Log(www.text);
        } else {
            B1DebugHelper.Log(www.error);
        }
    }


	/// <summary>
	/// Clears the overlay, then exits early if the id is uint.MaxValue or the shop node's PriceType
	/// is not exactly "Currency". Otherwise it turns the overlay back on and calls BuyProduct, and
	/// OnTransactionComplete clears the overlay again.
	/// </summary>
	public void StartiOSInAppPurchase()
	{
        B1DebugHelper.Log("StartiOSInAppPurchase Enter");

        B1LobbyManager.Instance.LoadingActive(false);
        B1LobbyManager.Instance.PopupEventBlock(false);

        if(_curShopTableID == uint.MaxValue)
        {
            B1DebugHelper.Log("invalid shopTableId");
            return;
        }

        B1DataNode shopNode = B1DataNodeHelper.GetShopNode(_curShopTableID);

        string priceType = B1DataNodeHelper.GetStringAttribute(shopNode, "PriceType");
        if(priceType != "Currency")
        {
            B1DebugHelper.Log("priceType is not Currency");
            return;
        }
        string productCode = B1DataNodeHelper.GetShopProductCode(_curShopTableID);

        // The product template must exist for this code, because its CurrencyCode and Price are
        // read directly in the log line below.
        IOSProductTemplate product = IOSInAppPurchaseManager.Instance.GetProductById(productCode);
        B1DebugHelper.Log("!" + productCode + " " + product.CurrencyCode + " " + product.Price);
        string price = product.Price.ToString();



        string productId = B1DataNodeHelper.GetShopProductCode(_curShopTableID);
        B1LobbyManager.Instance.LoadingActive(true);
        B1LobbyManager.Instance.PopupEventBlock(true);
        IOSInAppPurchaseManager.Instance.BuyProduct(productId);

        B1DebugHelper.Log("StartiOSInAppPurchase Leave");
	}

    /// <summary>
    /// Returns the base64 HMAC-SHA256 of message, keyed by secret, with both strings encoded as
    /// ASCII, so non-ASCII characters become '?'. A null secret becomes an empty key. The 32-byte
    /// hash always encodes to a 44-character string.
    /// </summary>
    private string CreateToken(string message, string secret){

        secret = secret ?? "";
        var encoding = new System.Text.ASCIIEncoding();
        byte[] keyByte = encoding.GetBytes(secret);
        byte[] messageBytes = encoding.GetBytes(message);
        using (var hmacsha256 = new System.Security.Cryptography.HMACSHA256(keyByte))
        {
            byte[] hashmessage = hmacsha256.ComputeHash(messageBytes);
            return System.Convert.ToBase64String(hashmessage);
        }
    }
}
