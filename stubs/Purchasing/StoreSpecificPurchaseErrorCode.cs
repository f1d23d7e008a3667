// Stand-in for Unity IAP (UnityEngine.Purchasing.StoreSpecificPurchaseErrorCode): the store's own
// error code of the last failed purchase.
namespace UnityEngine.Purchasing
{
	public enum StoreSpecificPurchaseErrorCode
	{
		Unknown
	}
}
