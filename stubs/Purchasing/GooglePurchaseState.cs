// Stand-in for Unity IAP (UnityEngine.Purchasing.Security.GooglePurchaseState): the state in a
// Google Play receipt.
namespace UnityEngine.Purchasing.Security
{
	public enum GooglePurchaseState
	{
		Purchased
	}
}
