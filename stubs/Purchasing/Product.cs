// Stand-in for Unity IAP (UnityEngine.Purchasing.Product): a configured product, its metadata,
// and the receipt of a purchase (none unless a test completes one).
namespace UnityEngine.Purchasing
{
	public class Product
	{
		private readonly ProductDefinition productDefinition;
		private readonly ProductMetadata productMetadata;

		internal Product(ProductDefinition definition)
		{
			productDefinition = definition;
			productMetadata = new ProductMetadata(definition.id);
		}

		public ProductDefinition definition
		{
			get { return productDefinition; }
		}

		public ProductMetadata metadata
		{
			get { return productMetadata; }
		}

		public bool availableToPurchase
		{
			get { return true; }
		}

		public string receipt { get; internal set; }

		public string transactionID { get; internal set; }
	}
}
