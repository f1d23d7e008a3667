// Stand-in for Stan's Assets Android Native: the billing client behind AndroidInAppPurchaseManager.
// Nothing can be paid here: a purchase is reported as failed with the billing error response (6).
using UnityEngine;

internal class StandInBillingClient : AN_InAppClient
{
	private const int ResponseOk = 0;
	private const int ResponseError = 6;
	private const int ResponseItemNotOwned = 8;

	private readonly AndroidInventory inventory = new AndroidInventory();
	private bool inventoryLoaded;

	public bool IsInventoryLoaded
	{
		get { return inventoryLoaded; }
	}

	public AndroidInventory Inventory
	{
		get { return inventory; }
	}

	public void Connect()
	{
		AndroidInAppPurchaseManager.ReportSetupFinished(new BillingResult(ResponseOk, "Setup successful."));
	}

	public void RetrieveProducDetails()
	{
		// Marks the inventory loaded without fetching anything, so it stays empty; the real client
		// queries Google Play for products.
		inventoryLoaded = true;
		AndroidInAppPurchaseManager.ReportRetrieveProductsFinished(new BillingResult(ResponseOk, "Inventory refresh done."));
	}

	public void Purchase(string SKU)
	{
		Purchase(SKU, string.Empty);
	}

	public void Purchase(string SKU, string DeveloperPayload)
	{
		Debug.Log("Google Play billing: purchase of " + SKU + " declined (no payment is possible here)");
		AndroidInAppPurchaseManager.ReportProductPurchased(new BillingResult(ResponseError, "Payment declined"));
	}

	public void Consume(string SKU)
	{
		GooglePurchaseTemplate purchase = inventory.GetPurchaseDetails(SKU);
		if (purchase == null)
		{
			AndroidInAppPurchaseManager.ReportProductConsumed(new BillingResult(ResponseItemNotOwned, "Item not owned: " + SKU));
			return;
		}
		inventory.Purchases.Remove(purchase);
		AndroidInAppPurchaseManager.ReportProductConsumed(new BillingResult(ResponseOk, "Consumed", purchase));
	}
}
