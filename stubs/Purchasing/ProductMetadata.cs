// Stand-in for Unity IAP (UnityEngine.Purchasing.ProductMetadata): what the store tells about a
// product. There is no store to ask, so the title is the product id and the price is a plain
// placeholder.
namespace UnityEngine.Purchasing
{
	public class ProductMetadata
	{
		private readonly string title;

		internal ProductMetadata(string productId)
		{
			title = productId;
		}

		public string localizedPriceString
		{
			get { return "(store price)"; }
		}

		public string localizedTitle
		{
			get { return title; }
		}

		public string localizedDescription
		{
			get { return string.Empty; }
		}

		public string isoCurrencyCode
		{
			get { return string.Empty; }
		}

		public decimal localizedPrice
		{
			get { return 0m; }
		}
	}
}
