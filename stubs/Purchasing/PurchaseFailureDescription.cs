// Stand-in for Unity IAP (UnityEngine.Purchasing.PurchaseFailureDescription): the store's words on
// a failed purchase.
namespace UnityEngine.Purchasing
{
	public class PurchaseFailureDescription
	{
		private readonly string text;

		internal PurchaseFailureDescription(string message)
		{
			text = message;
		}

		public string message
		{
			get { return text; }
		}
	}
}
