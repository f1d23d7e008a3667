/*
 * Builds and sends purchase, receipt-validation and coupon requests to a game API server, using
 * the development host when UseDevHost is set and the production host otherwise. Each request
 * method turns a relative path constant into a full URL through ComposeURL, packs its fields into
 * an anonymous object and passes it to B1BestHTTPManager.PostHttpAsync. The call also carries the
 * response-body loader that matches the endpoint and the caller's callback. The byte-array iOS
 * overload works differently: it is a coroutine that Base64-encodes the receipt, wraps it in JSON
 * and posts it with WWW to Apple's verifyReceipt endpoint. It then builds the B1Response itself
 * and invokes the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using UnityEngine.Purchasing;

public class B1NanooManager : MonoSingleton<B1NanooManager>
{
	private bool _initialized = false;
	/// <summary>
	/// Read on every ComposeURL call, so changing it affects only requests composed afterwards.
	/// </summary>
	public bool UseDevHost = false;

	void Awake()
	{
	}

	#region ServerInfo
	public const string ServerHost_Development = "https://dev-game-api.nanoo.so";
	public const string ServerHost_Product = "https://game-api.nanoo.so";

	
	public const string ClientId = "YOUR_CLIENT_ID";


	
	/// <summary>
	/// Relative paths combined with the chosen host by ComposeURL; each endpoint carries its own
	/// version prefix.
	/// </summary>
	public const string PurchaseRequest = @"v4/purchase/request";
	public const string PurchaseAndroidReceiptValidator = @"v4/purchase/androidReceiptValidator";

	public const string PurchaseItunesReceiptValidator = @"v20160401/purchase/receipt_validator_ios";
	
	public const string CouponCheck = @"v3/coupon/check";

	public const string Key = "YOUR_SECRET_KEY";
	#endregion

	/// <summary>
	/// Returns the development-host URL when UseDevHost is true, otherwise the production-host URL,
	/// for the given relative path.
	/// </summary>
	public string ComposeURL(string param)
	{
		if (UseDevHost) {
			return B1BestHTTPManager.ComposeRequestUrl(ServerHost_Development, param);
		}
		return B1BestHTTPManager.ComposeRequestUrl(ServerHost_Product, param);
	}

	/// <summary>
	/// The user UUID is read from the B1GameClient singleton at call time and sent under both the
	/// uniqueId and unique_id keys; the reply is parsed by B1NanooPurchaseResponseBody.Load before
	/// the callback receives it.
	/// </summary>
	public void RequsetPurchase(string itemName, string itemPrice, string itemCurrency, string platform, B1BestHTTPManager.Callback callback)
	{
		string url = ComposeURL(PurchaseRequest);
		
		var purchaseRequest =
			new { 
			client_id = ClientId, 
			uniqueId = MonoSingleton<B1GameClient>.Instance.User.GetUUID(),
			unique_id = MonoSingleton<B1GameClient>.Instance.User.GetUUID(),
			itemName = itemName,
			itemPrice = itemPrice,
			itemCurrency = itemCurrency,
			platform = platform
		};

		// Logging of this body is guarded by the debug flag here, while the validator methods
		// below call B1DebugHelper.Log directly.
		if (B1DebugHelper.DebugLogEnabled) {
			B1DebugHelper.Log(purchaseRequest.ToString());
		}

		MonoSingleton<B1BestHTTPManager>.Instance.PostHttpAsync(url, null, purchaseRequest , B1NanooPurchaseResponseBody.Load, callback);
	}
	
	/// <summary>
	/// Unlike the purchase request, the client id and unique id come from the caller rather than
	/// from the ClientId constant and the singleton user.
	/// </summary>
	public void RequestAndroidReceiptValidator(string clientId, string uniqueId, string purchaseToken, string packageName, string productId,
	                                                  B1BestHTTPManager.Callback callback)
	{
		B1DebugHelper.Log("RequestAndroidReceiptValidator Enter");

		string url = ComposeURL(PurchaseAndroidReceiptValidator);

		var purchaseRequest = new {
			clientId = clientId,
			unique_id = uniqueId,
			purchaseToken = purchaseToken,
			packageName = packageName,
			productId = productId
		};

		// Concatenating the anonymous object calls its ToString, which lists each property name
		// with its value.
		B1DebugHelper.Log("RequestAndroidReceiptValidator body: " + purchaseRequest);

		MonoSingleton<B1BestHTTPManager>.Instance.PostHttpAsync(url, null, purchaseRequest, B1NanooAndroidReceiptValidatorResponseBody.Load, callback);
	}

	public void RequestIOSReceiptValidator(string clientId, string uniqueId, string receiptData, bool sandbox,
	                                                  B1BestHTTPManager.Callback callback)
	{
		B1DebugHelper.Log("RequestIOSReceiptValidator Enter");
		
		string url = ComposeURL(PurchaseItunesReceiptValidator);

		B1DebugHelper.Log("receiptData : " + receiptData);

		var purchaseRequest = new { client_id = clientId, receipt_data = receiptData };

		MonoSingleton<B1BestHTTPManager>.Instance.PostHttpAsync(url, null, purchaseRequest , B1NanooIOSReceiptValidatorResponseBody.Load, callback);
	}


	//for Native
	public IEnumerator RequestIOSReceiptValidator(string clientId, string uniqueId, byte[] receiptData, bool sandbox,
	                                                    B1BestHTTPManager.Callback callback)
	{
		// As a coroutine this does nothing until run with StartCoroutine, and the callback fires
		// only after the WWW request completes.
		B1DebugHelper.Log("RequestIOSReceiptValidator Enter");

		// Convert Base64 String
		string base64string = System.Convert.ToBase64String(receiptData);

		// Apple's verifyReceipt expects a JSON object whose "receipt-data" field holds the Base64
		// receipt.
		Dictionary<string, object> OriginalJSON = new Dictionary<string, object>();
		OriginalJSON.Add("receipt-data", base64string);

		//Convert Json
		string data = SA.Common.Data.Json.Serialize(OriginalJSON);
		// Giving WWW a byte body makes it send a POST with these UTF-8 JSON bytes.
		byte[] binaryData = System.Text.Encoding.UTF8.GetBytes(data);

		B1DebugHelper.Log("RequestIOSReceiptValidator : " + data);

		string verify = string.Empty;
		// sandbox selects Apple's sandbox verification endpoint; false selects the production one.
		if (sandbox) {
			verify = "https://sandbox.itunes.apple.com/verifyReceipt";
		} else {
			verify = "https://itunes.apple.com/verifyReceipt";
		}
		WWW www = new WWW(verify, binaryData);

		yield return www;

		B1DebugHelper.Log("RequestIOSReceiptValidator result");
		if(www.error == null)
		{
			//Success
			B1DebugHelper.Log(www.text);
			B1Response loadedResponse = B1Response.Load(B1NanooIOSReceiptValidatorResponseBody.Load, B1GameResultCode.Success, string.Empty, www.text);
			callback(loadedResponse);
		}
		else {
			//Fail
			B1DebugHelper.Log(www.error);

			B1Response loadedResponse = B1Response.Load(B1NanooIOSReceiptValidatorResponseBody.Load, B1GameResultCode.NetworkError, string.Empty, www.text);
			callback(loadedResponse);
		}
	}

	/// <summary>
	/// The client id comes from the caller, the platform is sent as "ANDROID", and the user UUID
	/// goes under both unique_id and uniqueId.
	/// </summary>
	public void RequsetCouponCheck(string clientId, string couponNumber, B1BestHTTPManager.Callback callback)
	{
		string url = ComposeURL(CouponCheck);
		
		var bodyObj =
			new { 
			client_id = clientId, 
			toCoupon = couponNumber,
			unique_id = MonoSingleton<B1GameClient>.Instance.User.GetUUID(),
			uniqueId = MonoSingleton<B1GameClient>.Instance.User.GetUUID(),
			platform = "ANDROID"
		};
		
		MonoSingleton<B1BestHTTPManager>.Instance.PostHttpAsync(url, null, bodyObj , B1NanooCouponCheckResponseBody.Load, callback);
	}
}
