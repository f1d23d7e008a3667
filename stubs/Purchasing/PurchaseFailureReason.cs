// Stand-in for Unity IAP (UnityEngine.Purchasing.PurchaseFailureReason): why a purchase failed.
namespace UnityEngine.Purchasing
{
	public enum PurchaseFailureReason
	{
		UserCancelled,
		PaymentDeclined
	}
}
