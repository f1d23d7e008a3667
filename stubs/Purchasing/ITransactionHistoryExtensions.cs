// Stand-in for Unity IAP (UnityEngine.Purchasing.ITransactionHistoryExtensions): why the last
// purchase failed.
namespace UnityEngine.Purchasing
{
	public interface ITransactionHistoryExtensions
	{
		PurchaseFailureDescription GetLastPurchaseFailureDescription();

		StoreSpecificPurchaseErrorCode GetLastStoreSpecificPurchaseErrorCode();
	}
}
