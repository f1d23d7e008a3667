// Stand-in for Stan's Assets iOS Native (IOSStoreKitResult): the outcome of an App Store
// transaction.
using SA.Common.Models;

public class IOSStoreKitResult : Result
{
	private readonly string productIdentifier;
	private readonly InAppPurchaseState state;

	internal IOSStoreKitResult(string productIdentifier, InAppPurchaseState state, Error error) : base(error)
	{
		this.productIdentifier = productIdentifier;
		this.state = state;
	}

	public string ProductIdentifier
	{
		get { return productIdentifier; }
	}

	public InAppPurchaseState State
	{
		get { return state; }
	}
}
