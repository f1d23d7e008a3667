// Stand-in for Unity IAP (UnityEngine.Purchasing.ProductCollection): the store's products.
namespace UnityEngine.Purchasing
{
	public class ProductCollection
	{
		private readonly Product[] products;

		internal ProductCollection(Product[] products)
		{
			this.products = products;
		}

		public Product[] all
		{
			get { return products; }
		}

		public Product WithID(string id)
		{
			for (int i = 0; i < products.Length; ++i)
			{
				if (products[i].definition.id == id)
				{
					return products[i];
				}
			}
			return null;
		}
	}
}
