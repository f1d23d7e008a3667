// Stand-in for Unity IAP (UnityEngine.Purchasing.Security.AppleInAppPurchaseReceipt): a validated
// App Store receipt. The stand-in validator makes none.
using System;

namespace UnityEngine.Purchasing.Security
{
	public class AppleInAppPurchaseReceipt : IPurchaseReceipt
	{
		public string productID { get; private set; }

		public DateTime purchaseDate { get; private set; }

		public string transactionID { get; private set; }

		public string originalTransactionIdentifier { get; private set; }

		public DateTime subscriptionExpirationDate { get; private set; }

		public DateTime cancellationDate { get; private set; }

		public int quantity { get; private set; }
	}
}
