// Stand-in for Unity IAP (UnityEngine.Purchasing.Security.IPurchaseReceipt): a validated receipt.
using System;

namespace UnityEngine.Purchasing.Security
{
	public interface IPurchaseReceipt
	{
		string productID { get; }

		DateTime purchaseDate { get; }

		string transactionID { get; }
	}
}
