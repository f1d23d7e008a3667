// Stand-in for Unity IAP (UnityEngine.Purchasing.Security.GooglePlayReceipt): a validated Google
// Play receipt. The stand-in validator makes none.
using System;

namespace UnityEngine.Purchasing.Security
{
	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public string productID { get; private set; }

		public DateTime purchaseDate { get; private set; }

		public string transactionID { get; private set; }

		public GooglePurchaseState purchaseState { get; private set; }

		public string purchaseToken { get; private set; }
	}
}
