// Stand-in for Unity IAP (UnityEngine.Purchasing.UnityPurchasing): initialising the store reports
// at once to the listener: OnInitialized with a store holding the builder's products, or
// OnInitializeFailed(NoProductsAvailable) when the builder has none.
namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.Products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			StandInStore store = new StandInStore(listener, builder.Products);
			listener.OnInitialized(store, store);
		}
	}
}
