// Stand-in for Unity IAP (UnityEngine.Purchasing.ProductDefinition): a product as the code
// configured it (the store id is the id; no payouts are defined).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		private readonly string productId;
		private readonly ProductType productType;
		private readonly List<PayoutDefinition> payoutList = new List<PayoutDefinition>();

		internal ProductDefinition(string id, ProductType type)
		{
			productId = id;
			productType = type;
		}

		public string id
		{
			get { return productId; }
		}

		public string storeSpecificId
		{
			get { return productId; }
		}

		public ProductType type
		{
			get { return productType; }
		}

		public bool enabled
		{
			get { return true; }
		}

		public IEnumerable<PayoutDefinition> payouts
		{
			get { return payoutList; }
		}
	}
}
