// Stand-in for Unity IAP (UnityEngine.Purchasing.PurchaseEventArgs): a paid purchase.
namespace UnityEngine.Purchasing
{
	public class PurchaseEventArgs
	{
		private readonly Product product;

		internal PurchaseEventArgs(Product product)
		{
			this.product = product;
		}

		public Product purchasedProduct
		{
			get { return product; }
		}
	}
}
