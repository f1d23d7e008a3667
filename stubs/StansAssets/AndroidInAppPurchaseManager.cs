// Stand-in for Stan's Assets Android Native (AndroidInAppPurchaseManager): the Google Play billing
// client and its events. Results are reported at once: connecting and loading products succeed;
// every purchase ends unpaid (ActionProductPurchased with a failed BillingResult); consuming a
// product that was never bought fails.
using System;

public static class AndroidInAppPurchaseManager
{
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	private static StandInBillingClient client;

	public static AN_InAppClient Client
	{
		get
		{
			if (client == null)
			{
				client = new StandInBillingClient();
			}
			return client;
		}
	}

	internal static void Report(Action<BillingResult> action, BillingResult result)
	{
		if (action != null)
		{
			action(result);
		}
	}

	internal static void ReportSetupFinished(BillingResult result)
	{
		Report(ActionBillingSetupFinished, result);
	}

	internal static void ReportRetrieveProductsFinished(BillingResult result)
	{
		Report(ActionRetrieveProducsFinished, result);
	}

	internal static void ReportProductPurchased(BillingResult result)
	{
		Report(ActionProductPurchased, result);
	}

	internal static void ReportProductConsumed(BillingResult result)
	{
		Report(ActionProductConsumed, result);
	}
}
