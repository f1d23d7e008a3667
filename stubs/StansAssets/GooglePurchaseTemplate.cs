// Stand-in for Stan's Assets Android Native (GooglePurchaseTemplate): a Google Play purchase. The
// stand-in billing client makes none (nothing can be paid here).
public class GooglePurchaseTemplate
{
	public string SKU { get; private set; }

	public string OrderId { get; private set; }

	public string PackageName { get; private set; }

	public string DeveloperPayload { get; private set; }

	public string Signature { get; private set; }

	public string Token { get; private set; }

	public string OriginalJson { get; private set; }

	public long Time { get; private set; }

	public GooglePurchaseState State { get; private set; }
}
