/*
 * Runs Google Play in-app purchases for shop items in stages: connect billing, load product
 * details, start the purchase, then consume it and grant the goods. StartInAppPurchase is the
 * entry point, and each asynchronous step calls back into it with the same shop table ID until
 * StartGoogleInAppPurchase can issue the purchase. Results arrive through static events of
 * AndroidInAppPurchaseManager. OnGoogleProductPurchased consumes the bought SKU through
 * CheckGooglePurchasePayload, and OnGoogleProductConsumed maps that SKU back to a shop row, grants
 * it and records the transaction. The lobby loading indicator and popup block are turned on before
 * each wait and turned off in the handler that ends it.
 */
using System;
using UnityEngine;

public class B1PurchaseGoogleNoVerify : MonoSingleton<B1PurchaseGoogleNoVerify>
{
	public delegate void CallbackBillingResult(BillingResult result);

	public delegate void CallbackPurchaseResultGoogle(bool success);

	public delegate void TakeGoodsCallback(bool success);

	/// <summary>
	/// uint.MaxValue (4294967295) means no shop item is chosen, and StartGoogleInAppPurchase
	/// returns without buying while the field holds it.
	/// </summary>
	private uint _curShopTableID = 4294967295u;

	private B1PurchaseGoogleNoVerify.TakeGoodsCallback _takeGoodsCallback;

	public string buyID;

	private B1PurchaseGoogleNoVerify.CallbackBillingResult _callbackPuchaseResultgoogle;

	/// <summary>
	/// Set when a purchase result arrives and cleared by either consume handler, whether the
	/// consume succeeded or failed.
	/// </summary>
	private BillingResult _lastResult;

	private string _lastProductCode;

	/// <summary>
	/// Becomes true only on a successful billing setup, and InitGooglePurchase skips Connect once
	/// it is true.
	/// </summary>
	private bool _purchaseGoogleInited;

	/// <summary>
	/// Set only by a successful product-details fetch; while false, StartInAppPurchase fetches
	/// again before buying.
	/// </summary>
	private bool _retrieveProductDtailsSuccess;

	private B1PurchaseGoogleNoVerify.CallbackBillingResult _callbackRetrieveProductDtails;

	/// <summary>
	/// Set only by RequestCompletePurchase(purchase) and cleared by either consume handler.
	/// </summary>
	private GooglePurchaseTemplate _lastPurchase;

	public bool IsInitialized()
	{
		return this._purchaseGoogleInited;
	}

	public bool IsRetrieveProductDtailsSuccess()
	{
		return this._retrieveProductDtailsSuccess;
	}

	/// <summary>
	/// Purchase and consume results come only through these static events, so they must be hooked
	/// before any Purchase or Consume call. The setup result feeds the callback stored by
	/// InitGooglePurchase.
	/// </summary>
	public void Awake()
	{
		AndroidInAppPurchaseManager.ActionProductPurchased += new Action<BillingResult>(this.OnGoogleProductPurchased);
		AndroidInAppPurchaseManager.ActionProductConsumed += new Action<BillingResult>(this.OnGoogleProductConsumed);
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += new Action<BillingResult>(this.OnGoogleBillingSetupFinished);
	}

	public void InitGooglePurchase(B1PurchaseGoogleNoVerify.CallbackBillingResult callback)
	{
		// Stored before the check so OnGoogleBillingSetupFinished has a callback to call on a real
		// connect.
		this._callbackPuchaseResultgoogle = callback;
		if (this._purchaseGoogleInited)
		{
			// When billing is already connected, a success result is built locally and passed to
			// the callback synchronously, so the caller handles both paths the same way.
			BillingResult result = new BillingResult(0, "SUCCESS");
			this._callbackPuchaseResultgoogle(result);
			B1DebugHelper.Log("google purchase already initialized");
		}
		else
		{
			AndroidInAppPurchaseManager.Client.Connect();
		}
	}

	/// <summary>
	/// Handles both outcomes. Success marks billing as initialized, failure is recorded as a
	/// purchase error, and the stored init callback runs in either case so the caller can hide its
	/// loading state.
	/// </summary>
	public void OnGoogleBillingSetupFinished(BillingResult result)
	{
		B1DebugHelper.Log("Enter OnGoogleBillingSetupFinished");
		if (result.IsSuccess)
		{
			this._purchaseGoogleInited = true;
		}
		else
		{
			MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_BillingSetupFinished", result.Response.ToString());
		}
		this._callbackPuchaseResultgoogle(result);
	}

	public void RetrieveProductDetails(B1PurchaseGoogleNoVerify.CallbackBillingResult callback)
	{
		this._callbackRetrieveProductDtails = callback;
		// Subscribed on each request and removed again in OnRetriveProductsFinised, so each
		// subscription serves exactly one result.
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += new Action<BillingResult>(this.OnRetriveProductsFinised);
		AndroidInAppPurchaseManager.Client.RetrieveProducDetails();
	}

	public void OnRetriveProductsFinised(BillingResult result)
	{
		B1DebugHelper.Log("Enter OnRetriveProductsFinised");
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= new Action<BillingResult>(this.OnRetriveProductsFinised);
		if (result.IsSuccess)
		{
			// Recorded here so later StartInAppPurchase calls go straight to the purchase instead
			// of fetching again.
			this._retrieveProductDtailsSuccess = true;
			if (MonoSingleton<B1GameClient>.Instance.LogEnabled())
			{
				AndroidMessage.Create("OnRetriveProductsFinised Success", "Billing init complete inventory contains: " + AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count + " products");
			}
		}
		else
		{
			if (MonoSingleton<B1GameClient>.Instance.LogEnabled())
			{
				AndroidMessage.Create("OnRetriveProductsFinised failed", result.Response.ToString() + " " + result.Message);
			}
			MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_ProductsFinished", result.Response.ToString());
		}
		B1DebugHelper.Log("Leave OnRetriveProductsFinised");
		// The stored callback runs on success and on failure. StartInAppPurchase relies on this to
		// clear its loading state.
		this._callbackRetrieveProductDtails(result);
	}

	/// <summary>
	/// Walks the inventory's purchases and consumes the first SKU that is still marked purchased.
	/// The loop breaks there, so at most one leftover purchase is handled per call, and its goods
	/// are granted when the consume result reaches OnGoogleProductConsumed.
	/// </summary>
	public void CheckGoogleReaminPurchase()
	{
		B1DebugHelper.Log("Enter CheckReaminPurchaseGoogle");
		for (int i = 0; i < AndroidInAppPurchaseManager.Client.Inventory.Purchases.Count; i++)
		{
			GooglePurchaseTemplate googlePurchaseTemplate = AndroidInAppPurchaseManager.Client.Inventory.Purchases[i];
			B1DebugHelper.Log("CheckReaminPurchaseGoogle : " + googlePurchaseTemplate.ToString());
			if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(googlePurchaseTemplate.SKU))
			{
				this.CheckGooglePurchasePayload(googlePurchaseTemplate.SKU);
				B1DebugHelper.Log("Leave CheckReaminPurchaseGoogle");
				break;
			}
		}
		B1DebugHelper.Log("Leave CheckReaminPurchaseGoogle");
	}

	public void OnGoogleProductConsumed(BillingResult result)
	{
		B1DebugHelper.Log("Enter OnGoogleProductConsumed");
		B1LobbyManager.Instance.PopupEventBlock(false);
		B1LobbyManager.Instance.LoadingActive(false);
		if (result.IsSuccess)
		{
			B1DebugHelper.Log("OnGoogleProductConsumed result " + result);
			// The consumed SKU is the only link back to the item, so it is mapped to a shop table
			// row before the goods are granted.
			uint shopTableIdByProductCode = B1DataNodeHelper.GetShopTableIdByProductCode(result.Purchase.SKU);
			MonoSingleton<B1Purchase>.Instance.TakeShopGoods(shopTableIdByProductCode);
			GoogleProductTemplate productDetails = AndroidInAppPurchaseManager.Client.Inventory.GetProductDetails(result.Purchase.SKU);
			long priceAmountMicros = productDetails.PriceAmountMicros;
			long num = 1000000L;
			// Integer division of micros by one million gives whole currency units. For example,
			// 5,000,000 micros gives 5, and 5,990,000 micros also gives 5 because the fraction is
			// dropped before the conversion to decimal.
			long num2 = priceAmountMicros / num;
			decimal d = new decimal(num2);
			B1DebugHelper.Log("priceAmountDecimal : " + d.ToString());
			// The purchase's original JSON and signature are passed to analytics along with the
			// price and currency code.
			MonoSingleton<B1AnalyticsManager>.Instance.RecordTransaction(result.Purchase.SKU, d, productDetails.PriceCurrencyCode, result.Purchase.OriginalJson, result.Purchase.Signature);
		}
		else
		{
			B1DebugHelper.Log("OnGoogleProductConsumed failed");
			// Failure popup: a message-table title, then a body made of a message-table text
			// followed by the billing response code in parentheses, and an OK label.
			string systemMessage = B1DataNodeHelper.GetSystemMessage(812u);
			string systemMessage2 = B1DataNodeHelper.GetSystemMessage(1180u);
			string arg = B1StringHelper.StrBuilder.Append(systemMessage2).Append("\n\n(ErrorCode : ").Append(result.Response).Append(")").ToString();
			string systemMessage3 = B1DataNodeHelper.GetSystemMessage(103u);
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(systemMessage, arg, systemMessage3, null);
            MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_ProductConsumed", result.Response.ToString());
        }
		// Cleared on both outcomes so a finished purchase leaves no stored state behind.
		this._lastPurchase = null;
		this._lastResult = null;
		B1DebugHelper.Log("Leave OnGoogleProductConsumed");
	}

	/// <summary>
	/// Alternative consume handler that grants nothing. It clears the loading state and swaps
	/// itself out for OnGoogleProductConsumed, so later consumes grant goods again. It also drops
	/// the stored purchase and result and records the outcome under its own error key. It only runs
	/// if something has subscribed it to ActionProductConsumed.
	/// </summary>
	public void OnGoogleProductConsumedPass(BillingResult result)
	{
		B1DebugHelper.Log("Enter OnGoogleProductConsumedPass");
		B1LobbyManager.Instance.PopupEventBlock(false);
		B1LobbyManager.Instance.LoadingActive(false);
		AndroidInAppPurchaseManager.ActionProductConsumed -= new Action<BillingResult>(this.OnGoogleProductConsumedPass);
		AndroidInAppPurchaseManager.ActionProductConsumed += new Action<BillingResult>(this.OnGoogleProductConsumed);
		this._lastPurchase = null;
		this._lastResult = null;
		B1DebugHelper.Log("Leave OnGoogleProductConsumedPass");
		if (MonoSingleton<B1GameClient>.Instance.LogEnabled())
		{
			AndroidMessage.Create("OnGoogleProductConsumedPass", result.Response.ToString() + " " + result.Message);
		}
        MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_ProductConsumedPass", result.Response.ToString());
    }

	/// <summary>
	/// Stores the given purchase in _lastPurchase before delegating to the parameterless overload.
	/// </summary>
	public void RequestCompletePurchase(GooglePurchaseTemplate purchase)
	{
		this._lastPurchase = purchase;
		this.RequestCompletePurchase();
	}

	public void RequestCompletePurchase()
	{
	}

	/// <summary>
	/// Entry point for buying a shop row. Each async stage re-enters this method with the same ID
	/// on success, so a cold start runs connect, then fetch details, then purchase. Any failure
	/// shows a popup with the response code and stops the chain.
	/// </summary>
	public void StartInAppPurchase(uint shopTableID)
	{
		// Stored before any async step so StartGoogleInAppPurchase reads the right item once the
		// chain reaches it.
		this._curShopTableID = shopTableID;
		if (!this._purchaseGoogleInited)
		{
			B1DebugHelper.Log("! _purchaseGoogleInited start");
			B1LobbyManager.Instance.LoadingActive(true);
			B1LobbyManager.Instance.PopupEventBlock(true);
			this.InitGooglePurchase(delegate(BillingResult result)
			{
				B1LobbyManager.Instance.LoadingActive(false);
				B1LobbyManager.Instance.PopupEventBlock(false);
				if (result.IsSuccess)
				{
					// Re-entering here moves on to the next check, which is the inventory and
					// product-details stage.
					this.StartInAppPurchase(shopTableID);
				}
				else
				{
					string systemMessage = B1DataNodeHelper.GetSystemMessage(713u);
					string systemMessage2 = B1DataNodeHelper.GetSystemMessage(103u);
					string systemMessage3 = B1DataNodeHelper.GetSystemMessage(1181u);
					string arg = B1StringHelper.StrBuilder.Append(systemMessage3).Append("\n\n(ErrorCode : ").Append(result.Response).Append(")").ToString();
					B1LobbyManager.Instance.OpenPopupNoticeOkOnly(systemMessage, arg, systemMessage2, null);
				}
			});
		}
		else if (!AndroidInAppPurchaseManager.Client.IsInventoryLoaded || !this._retrieveProductDtailsSuccess)
		{
			// Runs when the inventory is not loaded or no fetch has succeeded yet.
			// StartGoogleInAppPurchase needs the product details to look up the SKU.
			B1DebugHelper.Log("! AndroidInAppPurchaseManager.Client.IsInventoryLoaded start");
			B1LobbyManager.Instance.LoadingActive(true);
			B1LobbyManager.Instance.PopupEventBlock(true);
			this.RetrieveProductDetails(delegate(BillingResult result)
			{
				B1LobbyManager.Instance.LoadingActive(false);
				B1LobbyManager.Instance.PopupEventBlock(false);
				if (result.IsSuccess)
				{
					this.StartInAppPurchase(shopTableID);
				}
				else
				{
					string systemMessage = B1DataNodeHelper.GetSystemMessage(713u);
					string systemMessage2 = B1DataNodeHelper.GetSystemMessage(103u);
					string systemMessage3 = B1DataNodeHelper.GetSystemMessage(1182u);
					string arg = B1StringHelper.StrBuilder.Append(systemMessage3).Append("\n\n(ErrorCode : ").Append(result.Response).Append(")").ToString();
					B1LobbyManager.Instance.OpenPopupNoticeOkOnly(systemMessage, arg, systemMessage2, null);
				}
			});
		}
		else
		{
			// Billing is connected and details are loaded, so the purchase can be issued.
			this.StartGoogleInAppPurchase();
		}
	}

	/// <summary>
	/// Clears the loading state first so the early returns below leave the UI usable, then turns it
	/// on again just before Purchase. OnGoogleProductPurchased turns it off.
	/// </summary>
	protected void StartGoogleInAppPurchase()
	{
		B1LobbyManager.Instance.LoadingActive(false);
		B1LobbyManager.Instance.PopupEventBlock(false);
		if (this._curShopTableID == 4294967295u)
		{
			B1DebugHelper.Log("invalid shopTableId");
			return;
		}
		B1DataNode shopNode = B1DataNodeHelper.GetShopNode(this._curShopTableID);
		string stringAttribute = B1DataNodeHelper.GetStringAttribute(shopNode, "PriceType");
		// Only shop rows whose PriceType is "Currency" go to the store; any other price type
		// returns silently.
		if (stringAttribute != "Currency")
		{
			B1DebugHelper.Log("priceType is not Currency");
			return;
		}
		string shopProductCode = B1DataNodeHelper.GetShopProductCode(this._curShopTableID);
		B1LobbyManager.Instance.LoadingActive(true);
		B1LobbyManager.Instance.PopupEventBlock(true);
		// The details are used here only for the log line with price and currency.
		GoogleProductTemplate productDetails = AndroidInAppPurchaseManager.Client.Inventory.GetProductDetails(shopProductCode);
		B1DebugHelper.Log(string.Concat(new object[]
		{
			"!",
			shopProductCode,
			" ",
			productDetails.Price,
			" ",
			productDetails.PriceCurrencyCode
		}));
        // The purchase attempt is logged through the purchase-error recorder under its own key
        // before the request is made.
        MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_Nanoo_ReqPurchase_Try", "purchaseStart");
        AndroidInAppPurchaseManager.Client.Purchase(shopProductCode);
	}

	/// <summary>
	/// Keeps the result, hides the loading state, and on success adds the purchase to the local
	/// inventory so CheckGooglePurchasePayload can find it by SKU.
	/// </summary>
	public void OnGoogleProductPurchased(BillingResult result)
	{
		B1DebugHelper.Log("Enter OnGoogleProductPurchased");
		this._lastResult = result;
		B1LobbyManager.Instance.LoadingActive(false);
		B1LobbyManager.Instance.PopupEventBlock(false);
		if (result.IsSuccess)
		{
			AndroidInAppPurchaseManager.Client.Inventory.addPurchase(result.Purchase);
			this.CheckGooglePurchasePayload(result.Purchase.SKU);
		}
		else if (result.Response != 1 && result.Response != -1005)
		{
			// Responses 1 and -1005 skip this branch, so they get no popup and no analytics
			// record. Any other failure shows its code to the player.
			string systemMessage = B1DataNodeHelper.GetSystemMessage(713u);
			string systemMessage2 = B1DataNodeHelper.GetSystemMessage(103u);
			string systemMessage3 = B1DataNodeHelper.GetSystemMessage(819u);
			string arg = B1StringHelper.StrBuilder.Append(systemMessage3).Append("\n\n(ErrorCode : ").Append(result.Response).Append(")").ToString();
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(systemMessage, arg, systemMessage2, null);
            MonoSingleton<B1AnalyticsManager>.Instance.RecordPurchaseError("Ggl_ProductPurchased", result.Response.ToString());
        }
		B1DebugHelper.Log("Leave OnGoogleProductPurchased");
	}

	/// <summary>
	/// Looks up the inventory's purchase record for the SKU and asks the store to consume it. The
	/// loading state and popup block stay on until a consume handler clears them, and the consumed
	/// SKU is what OnGoogleProductConsumed maps back to a shop row.
	/// </summary>
	public void CheckGooglePurchasePayload(string productCode)
	{
		B1DebugHelper.Log("Enter CheckPurchasePayload");
		B1LobbyManager.Instance.LoadingActive(true);
		B1LobbyManager.Instance.PopupEventBlock(true);
		GooglePurchaseTemplate purchaseDetails = AndroidInAppPurchaseManager.Client.Inventory.GetPurchaseDetails(productCode);
		B1LobbyManager.Instance.LoadingActive(true);
		B1LobbyManager.Instance.PopupEventBlock(true);
		this._lastProductCode = purchaseDetails.SKU;
		B1DebugHelper.Log("Consume Try: ");
		AndroidInAppPurchaseManager.Client.Consume(this._lastProductCode);
	}
}
