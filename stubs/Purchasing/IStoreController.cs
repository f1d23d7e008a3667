// Stand-in for Unity IAP (UnityEngine.Purchasing.IStoreController): the products and the purchase
// requests of an initialised store.
namespace UnityEngine.Purchasing
{
	public interface IStoreController
	{
		ProductCollection products { get; }

		void InitiatePurchase(string productId);

		void ConfirmPendingPurchase(Product product);
	}
}
