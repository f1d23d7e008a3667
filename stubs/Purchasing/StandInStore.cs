// Stand-in for Unity IAP: the store behind IStoreController and its extensions. Every purchase the
// game starts ends unpaid (OnPurchaseFailed with PaymentDeclined, at once). Only a test may make the
// store answer paid, through CompletePurchaseForTest, which nothing in the game or the host calls;
// the receipt it passes still goes through the game's own check (CrossPlatformValidator refuses
// every receipt).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions, ITransactionHistoryExtensions, IGooglePlayStoreExtensions
	{
		private static StandInStore current;
		private static int testTransactionCount;

		private readonly IStoreListener listener;
		private readonly ProductCollection productCollection;
		private PurchaseFailureDescription lastFailure;

		internal StandInStore(IStoreListener listener, List<ProductDefinition> definitions)
		{
			this.listener = listener;
			Product[] all = new Product[definitions.Count];
			for (int i = 0; i < all.Length; ++i)
			{
				all[i] = new Product(definitions[i]);
			}
			productCollection = new ProductCollection(all);
			current = this;
		}

		// For tests only: the store of the last initialisation reports a paid purchase of the
		// product with the given receipt to its listener (ProcessPurchase) and returns its answer.
		public static PurchaseProcessingResult CompletePurchaseForTest(string productId, string receipt)
		{
			if (current == null)
			{
				throw new InvalidOperationException("The store has not been initialised.");
			}
			Product product = current.productCollection.WithID(productId);
			if (product == null)
			{
				throw new ArgumentException("No product " + productId + " was configured.", "productId");
			}
			++testTransactionCount;
			product.receipt = receipt;
			product.transactionID = "test-transaction-" + testTransactionCount;
			return current.listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public ProductCollection products
		{
			get { return productCollection; }
		}

		public void InitiatePurchase(string productId)
		{
			Product product = productCollection.WithID(productId);
			if (product == null)
			{
				product = new Product(new ProductDefinition(productId, ProductType.Consumable));
			}
			Debug.Log("Store: purchase of " + productId + " declined (no payment is possible here)");
			lastFailure = new PurchaseFailureDescription("Payment declined");
			listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}

		public void ConfirmPendingPurchase(Product product)
		{
		}

		public T GetExtension<T>()
		{
			object self = this;
			return self is T ? (T)self : default(T);
		}

		public void RegisterPurchaseDeferredListener(Action<Product> callback)
		{
			// No purchase is ever deferred here.
		}

		public Dictionary<string, string> GetIntroductoryPriceDictionary()
		{
			return new Dictionary<string, string>();
		}

		public Dictionary<string, string> GetProductJSONDictionary()
		{
			return new Dictionary<string, string>();
		}

		public PurchaseFailureDescription GetLastPurchaseFailureDescription()
		{
			return lastFailure;
		}

		public StoreSpecificPurchaseErrorCode GetLastStoreSpecificPurchaseErrorCode()
		{
			return StoreSpecificPurchaseErrorCode.Unknown;
		}
	}
}
