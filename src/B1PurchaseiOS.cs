/*
 * Runs App Store purchases for shop items: loads StoreKit, buys the product, reads the local
 * receipt, sends it to a receipt validator through B1NanooManager, and grants the goods only when
 * the reply says success and its hash matches an HMAC computed locally. StartInAppPurchase is the
 * entry point; if StoreKit is not loaded it loads it and re-enters itself with the same shop table
 * ID. Results arrive through static events. OnTransactionComplete starts a receipt read for a
 * completed purchase, OnReceiptLoaded stores the receipt bytes and string, and RequestValidator
 * uses those fields plus _curShopTableID. The item granted is therefore whichever one
 * _curShopTableID holds when the validator replies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class B1PurchaseiOS : MonoSingleton<B1PurchaseiOS>
{
	public delegate void CallbackBillingResult(SA.Common.Models.Result result);

	public delegate void TakeGoodsCallback(bool success);

	/// <summary>
	/// Kept only while a StoreKit load started by InitPurchase is pending; OnStoreKitInitComplete
	/// calls it.
	/// </summary>
	private B1PurchaseiOS.CallbackBillingResult _callbackInitPuchase;

	private string _lastProductCode;

	private string _lastNanooUniqueId;

	/// <summary>
	/// Set by StartInAppPurchase and read later by StartiOSInAppPurchase and by the validator
	/// reply, which grants this row.
	/// </summary>
	private uint _curShopTableID;

	private bool _initialized;

	/// <summary>
	/// Raw receipt bytes from the last loaded receipt. They are Base64-encoded for analytics and
	/// for SendRequest.
	/// </summary>
	private byte[] _lastReceiptData;

	/// <summary>
	/// Receipt string sent to the validator; a network-error retry resends the same value.
	/// </summary>
	private string _lastReceiptString;

	public bool IsInitialized()
	{
		return this._initialized;
	}

	public void Awake()
	{
		// Hooked once per instance so StoreKit load and transaction results reach this class
		// before any purchase starts.
		IOSInAppPurchaseManager.OnStoreKitInitComplete += new Action<SA.Common.Models.Result>(this.OnStoreKitInitComplete);
		IOSInAppPurchaseManager.OnTransactionComplete += new Action<IOSStoreKitResult>(this.OnTransactionComplete);
	}

	/// <summary>
	/// Clears any earlier stored callback first. If StoreKit is already initialized, the callback
	/// gets a fresh Result synchronously. The callback is stored only when this call actually
	/// starts a store load.
	/// </summary>
	public void InitPurchase(B1PurchaseiOS.CallbackBillingResult callback)
	{
		this._callbackInitPuchase = null;
		if (this._initialized)
		{
			SA.Common.Models.Result obj = new SA.Common.Models.Result();
			callback(obj);
		}
		else if (!IOSInAppPurchaseManager.Instance.IsStoreLoaded && !IOSInAppPurchaseManager.Instance.IsWaitingLoadResult)
		{
			this._callbackInitPuchase = callback;
			IOSInAppPurchaseManager.Instance.LoadStore(false);
		}
	}

	/// <summary>
	/// Only success sets _initialized, and both outcomes pass the result to the stored init
	/// callback. The available-product count feeds only the debug popup and logs.
	/// </summary>
	private void OnStoreKitInitComplete(SA.Common.Models.Result result)
	{
		if (result.IsSucceeded)
		{
			this._initialized = true;
			int num = 0;
			foreach (IOSProductTemplate current in IOSInAppPurchaseManager.Instance.Products)
			{
				if (current.IsAvaliable)
				{
					num++;
					if (MonoSingleton<B1GameClient>.Instance.LogEnabled())
					{
						B1DebugHelper.Log("-------------");
						B1DebugHelper.Log("available : " + current.Id);
					}
				}
				if (MonoSingleton<B1GameClient>.Instance.LogEnabled())
				{
					B1DebugHelper.Log("id " + current.Id);
					B1DebugHelper.Log("title " + current.Title);
					B1DebugHelper.Log("description " + current.Description);
					B1DebugHelper.Log("price " + current.Price);
					B1DebugHelper.Log("localizedPrice " + current.LocalizedPrice);
					B1DebugHelper.Log("currencySymbol " + current.CurrencySymbol);
					B1DebugHelper.Log("currencyCode " + current.CurrencyCode);
					B1DebugHelper.Log("-------------");
				}
			}
			if (MonoSingleton<B1GameClient>.Instance.LogEnabled())
			{
				IOSNativePopUpManager.showMessage("StoreKit Init Succeeded", "Available products count: " + num);
				B1DebugHelper.Log("StoreKit Init Succeeded Available products count: " + num);
			}
			this._callbackInitPuchase(result);
		}
		else
		{
			if (MonoSingleton<B1GameClient>.Instance.LogEnabled())
			{
				IOSNativePopUpManager.showMessage("StoreKit Init Failed", string.Concat(new object[]
				{
					"Error code: ",
					result.Error.Code,
					"\nError description:",
					result.Error.Message
				}));
			}
            MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("PurErr_ios_StoreKitInitFailed", result.Error.Code.ToString());
            this._callbackInitPuchase(result);
		}
	}

	/// <summary>
	/// Clears the loading state for every transaction state. Only Purchased turns it back on and
	/// starts reading the local receipt, whose handler continues the flow. Failed logs the error,
	/// shows it to the player and records it; other states only log.
	/// </summary>
	private void OnTransactionComplete(IOSStoreKitResult result)
	{
		B1LobbyManager.Instance.LoadingActive(false);
		B1LobbyManager.Instance.PopupEventBlock(false);
		B1DebugHelper.Log("OnTransactionComplete: " + result.ProductIdentifier);
		B1DebugHelper.Log("OnTransactionComplete: state: " + result.State);
		InAppPurchaseState state = result.State;
		if (state != InAppPurchaseState.Purchased)
		{
			if (state == InAppPurchaseState.Failed)
			{
				B1DebugHelper.Log("Transaction failed with error, code: " + result.Error.Code);
				B1DebugHelper.Log("Transaction failed with error, description: " + result.Error.Message);
			}
		}
		else
		{
			B1DebugHelper.Log("Purchase Success");
			B1LobbyManager.Instance.LoadingActive(true);
			B1LobbyManager.Instance.PopupEventBlock(true);
			// One-shot subscription, because OnReceiptLoaded removes itself when it runs.
			ISN_Security.OnReceiptLoaded += new Action<ISN_LocalReceiptResult>(this.OnReceiptLoaded);
			ISN_Security.Instance.RetrieveLocalReceipt();
		}
		if (result.State == InAppPurchaseState.Failed)
		{
			IOSNativePopUpManager.showMessage("Transaction Failed", string.Concat(new object[]
			{
				"Error code: ",
				result.Error.Code,
				"\nError description:",
				result.Error.Message
			}));
            MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("PurErr_ios_TransactionComplete_Failed", result.Error.Code.ToString());
        }
	}

	/// <summary>
	/// Entry point for buying a shop row. If StoreKit is not initialized, it initializes it and
	/// re-enters with the same ID on success. On failure it shows a popup with the error code.
	/// </summary>
	public void StartInAppPurchase(uint shopTableId)
	{
		B1DebugHelper.Log("StartInAppPurchase");
		this._curShopTableID = shopTableId;
		if (!this._initialized)
		{
			B1DebugHelper.Log("!_initialized");
			B1LobbyManager.Instance.LoadingActive(true);
			B1LobbyManager.Instance.PopupEventBlock(true);
			this.InitPurchase(delegate(SA.Common.Models.Result result)
			{
				B1LobbyManager.Instance.LoadingActive(false);
				B1LobbyManager.Instance.PopupEventBlock(false);
				if (result.IsSucceeded)
				{
					this.StartInAppPurchase(shopTableId);
				}
				else
				{
					string systemMessage = B1DataNodeHelper.GetSystemMessage(713u);
					string systemMessage2 = B1DataNodeHelper.GetSystemMessage(103u);
					string systemMessage3 = B1DataNodeHelper.GetSystemMessage(1181u);
					string arg = B1StringHelper.StrBuilder.Append(systemMessage3).Append("\n\n(ErrorCode : ").Append(result.Error.Code).Append(")").ToString();
					B1LobbyManager.Instance.OpenPopupNoticeOkOnly(systemMessage, arg, systemMessage2, null);
				}
			});
		}
		else
		{
			this.StartiOSInAppPurchase();
		}
	}

	/// <summary>
	/// Sends the stored receipt to the validator with a sandbox flag taken from the game client.
	/// The reply leads to one of three outcomes: grant the goods, show an error popup, or offer a
	/// retry on network errors.
	/// </summary>
	protected void RequestValidator()
	{
		B1LobbyManager.Instance.LoadingActive(true);
		B1LobbyManager.Instance.PopupEventBlock(true);
		MonoSingleton<B1NanooManager>.Instance.RequestIOSReceiptValidator("YOUR_NANOO_APP_TOKEN", this._lastNanooUniqueId, this._lastReceiptString, MonoSingleton<B1GameClient>.Instance.IsPurchaseSandbox(), delegate(B1Response response)
		{
			B1LobbyManager.Instance.LoadingActive(false);
			B1LobbyManager.Instance.PopupEventBlock(false);
			if (response.ResultCode == B1GameResultCode.Success)
			{
				B1NanooIOSReceiptValidatorResponseBody body = response.ResultData as B1NanooIOSReceiptValidatorResponseBody;
				if (body.Result == "success")
				{
					// The granted item is the one stored when the purchase started, not one
					// derived from body.ProductId.
					uint shopTableID = this._curShopTableID;
					// The hash input is the app token, result, product ID and timestamp joined
					// with no separators, keyed by the secret in CreateToken. The goods are
					// granted only if the Base64 HMAC equals body.Hash exactly, with
					// case-sensitive comparison.
					string message = "YOUR_NANOO_APP_TOKEN" + body.Result + body.ProductId + body.Timestamp;
					string a = this.CreateToken(message, "YOUR_NANOO_SECRET_KEY");
					string text = B1StringHelper.StrBuilder.Append("ResponseHash: ").Append(body.Hash).Append("  ResultHash:").Append(a).ToString();
					if (a.Equals(body.Hash))
					{
						MonoSingleton<B1Purchase>.Instance.TakeShopGoods(shopTableID);
						// Analytics receives the receipt as Base64 of the raw receipt bytes and
						// the store price converted to decimal.
						string purchaseReceipt = Convert.ToBase64String(this._lastReceiptData);
						IOSProductTemplate productById = IOSInAppPurchaseManager.Instance.GetProductById(body.ProductId);
						decimal d = new decimal(productById.Price);
						MonoSingleton<B1AnalyticsManager>.Instance.RecordTransaction(body.ProductId, d, productById.CurrencyCode, purchaseReceipt, null);
					}
					else
					{
						string systemMessage = B1DataNodeHelper.GetSystemMessage(713u);
						string text2 = B1DataNodeHelper.GetSystemMessage(819u);
						// A fixed "Invalid purchase" note is added only when the server sent a
						// message, but the message text itself is not shown.
						if (!string.IsNullOrEmpty(body.Message))
						{
							text2 = B1StringHelper.StrBuilder.Append(text2).Append("\n(").Append("Invalid purchase").Append(")").ToString();
						}
						string systemMessage2 = B1DataNodeHelper.GetSystemMessage(103u);
						B1LobbyManager.Instance.OpenPopupNoticeOkOnly(systemMessage, text2, systemMessage2, null);
					}
				}
				else
				{
					string systemMessage3 = B1DataNodeHelper.GetSystemMessage(713u);
					string text3 = B1DataNodeHelper.GetSystemMessage(819u);
					if (!string.IsNullOrEmpty(body.Message))
					{
						// The server message and error code are appended with no separator. For
						// example, message "expired" with code 21 gives "(expired21)".
						text3 = B1StringHelper.StrBuilder.Append(text3).Append("\n(").Append(body.Message).Append(body.ErrorCode).Append(")").ToString();
					}
					string systemMessage4 = B1DataNodeHelper.GetSystemMessage(103u);
					B1LobbyManager.Instance.OpenPopupNoticeOkOnly(systemMessage3, text3, systemMessage4, null);
					B1DebugHelper.Log("RequestValidator Failed Message : " + body.Message);
                    MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("PurErr_ios_Nanoo_ReceiptValidator", body.ErrorCode.ToString());
                }
			}
			else if (response.ResultCode == B1GameResultCode.NetworkError)
			{
				// On a network error the popup's OK calls RequestValidator again, which resends
				// the same stored receipt. Other result codes show a popup with no retry.
				B1LobbyManager.Instance.OpenPopupNotice(response.ResultCode, new B1UIPopupNoticeIdentity.CallbackOk(this.RequestValidator), (B1UIPopupNoticeIdentity.CallbackCancel)null);
			}
			else
			{
				B1LobbyManager.Instance.OpenPopupNotice(response.ResultCode, (B1UIPopupNoticeIdentity.CallbackOk)null, (B1UIPopupNoticeIdentity.CallbackCancel)null);
			}
		});
	}

	/// <summary>
	/// Unsubscribes itself so each receipt request is handled once. A receipt that is present is
	/// stored and validated; a missing receipt is recorded and the flow ends with no popup.
	/// </summary>
	public void OnReceiptLoaded(ISN_LocalReceiptResult result)
	{
		B1DebugHelper.Log("OnReceiptLoaded");
		ISN_Security.OnReceiptLoaded -= new Action<ISN_LocalReceiptResult>(this.OnReceiptLoaded);
		B1LobbyManager.Instance.LoadingActive(false);
		B1LobbyManager.Instance.PopupEventBlock(false);
		if (result.Receipt != null)
		{
			this._lastReceiptData = result.Receipt;
			this._lastReceiptString = result.ReceiptString;
			this.RequestValidator();
		}
		else
		{
            MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("PurErr_ios_ReceiptLoaded_NoReceipt", "NoReceipt");
        }
	}

	/// <summary>
	/// Dialog-driven receipt refresh. OK here starts a refresh, OnReceiptRefreshComplete asks
	/// whether to check again, and OK there reads the local receipt through the same
	/// OnReceiptLoaded path that validates purchases.
	/// </summary>
	private void OnComplete(IOSDialogResult res)
	{
		if (res == IOSDialogResult.RESULT_OK)
		{
			ISN_Security.OnReceiptRefreshComplete += new Action<SA.Common.Models.Result>(this.OnReceiptRefreshComplete);
			ISN_Security.Instance.StartReceiptRefreshRequest();
		}
	}

	private void OnReceiptRefreshComplete(SA.Common.Models.Result res)
	{
		if (res.IsSucceeded)
		{
			IOSDialog iOSDialog = IOSDialog.Create("Success", "Receipt Refreshed, would you like to check it again?");
			iOSDialog.OnComplete += new Action<IOSDialogResult>(this.Dialog_RetrieveLocalReceipt);
		}
		else if (MonoSingleton<B1GameClient>.Instance.LogEnabled())
		{
			IOSNativePopUpManager.showMessage("Fail", "Receipt Refresh Failed");
		}
	}

	private void Dialog_RetrieveLocalReceipt(IOSDialogResult res)
	{
		if (res == IOSDialogResult.RESULT_OK)
		{
			ISN_Security.OnReceiptLoaded += new Action<ISN_LocalReceiptResult>(this.OnReceiptLoaded);
			ISN_Security.Instance.RetrieveLocalReceipt();
		}
	}

	/// <summary>
	/// Coroutine that posts the stored receipt, Base64-encoded under the "receipt-data" key of a
	/// JSON body, to Apple's sandbox receipt verification service and only logs the reply.
	/// _lastReceiptData must be set before it starts.
	/// </summary>
	private IEnumerator SendRequest()
	{
		string base64string = Convert.ToBase64String(this._lastReceiptData);
		Dictionary<string, object> OriginalJSON = new Dictionary<string, object>();
		OriginalJSON.Add("receipt-data", base64string);
		string data = SA.Common.Data.Json.Serialize(OriginalJSON);
		byte[] binaryData = Encoding.UTF8.GetBytes(data);
		B1DebugHelper.Log("SendRequest : " + data);
		WWW www = new WWW("https://sandbox.itunes.apple.com/verifyReceipt", binaryData);
		// Suspends the coroutine until the request finishes, so error and text are ready on the
		// next line.
		yield return www;
		B1DebugHelper.Log("SendRequest result : ");
		if (www.error == null)
		{
			B1DebugHelper.Log(www.text);
		}
		else
		{
			B1DebugHelper.Log(www.error);
		}
		yield break;
	}

	/// <summary>
	/// Clears the loading state first so the early returns leave the UI usable, then turns it on
	/// again before BuyProduct. OnTransactionComplete turns it off.
	/// </summary>
	public void StartiOSInAppPurchase()
	{
		B1DebugHelper.Log("StartiOSInAppPurchase Enter");
		B1LobbyManager.Instance.LoadingActive(false);
		B1LobbyManager.Instance.PopupEventBlock(false);
		// uint.MaxValue is treated as no item chosen.
		if (this._curShopTableID == 4294967295u)
		{
			B1DebugHelper.Log("invalid shopTableId");
			return;
		}
		B1DataNode shopNode = B1DataNodeHelper.GetShopNode(this._curShopTableID);
		string stringAttribute = B1DataNodeHelper.GetStringAttribute(shopNode, "PriceType");
		// Only rows priced in real currency are sent to StoreKit.
		if (stringAttribute != "Currency")
		{
			B1DebugHelper.Log("priceType is not Currency");
			return;
		}
		string shopProductCode = B1DataNodeHelper.GetShopProductCode(this._curShopTableID);
		// The product is looked up only for the log line.
		IOSProductTemplate productById = IOSInAppPurchaseManager.Instance.GetProductById(shopProductCode);
		B1DebugHelper.Log(string.Concat(new object[]
		{
			"!",
			shopProductCode,
			" ",
			productById.CurrencyCode,
			" ",
			productById.Price
		}));
		string shopProductCode2 = B1DataNodeHelper.GetShopProductCode(this._curShopTableID);
		B1LobbyManager.Instance.LoadingActive(true);
		B1LobbyManager.Instance.PopupEventBlock(true);
		// The outcome arrives later in OnTransactionComplete.
		IOSInAppPurchaseManager.Instance.BuyProduct(shopProductCode2);
		B1DebugHelper.Log("StartiOSInAppPurchase Leave");
	}

	/// <summary>
	/// Returns the Base64 HMAC-SHA256 of the message keyed with the secret, with both encoded as
	/// ASCII, so any non-ASCII character becomes '?'. A null secret becomes an empty key. The
	/// 32-byte hash always encodes to 44 Base64 characters.
	/// </summary>
	private string CreateToken(string message, string secret)
	{
		secret = (secret ?? string.Empty);
		ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
		byte[] bytes = aSCIIEncoding.GetBytes(secret);
		byte[] bytes2 = aSCIIEncoding.GetBytes(message);
		byte[] array;
		using (HMACSHA256 hMACSHA = new HMACSHA256(bytes))
		{
			array = hMACSHA.ComputeHash(bytes2);
		}
		return Convert.ToBase64String(array);
	}
}
