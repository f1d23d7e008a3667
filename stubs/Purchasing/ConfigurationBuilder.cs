// Stand-in for Unity IAP (UnityEngine.Purchasing.ConfigurationBuilder): collects the products the
// code adds, in order; UnityPurchasing.Initialize reports them.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();
		private readonly MicrosoftConfiguration microsoftConfiguration = new MicrosoftConfiguration();

		private ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			for (int i = 0; i < Products.Count; ++i)
			{
				if (Products[i].id == id)
				{
					return this;
				}
			}
			Products.Add(new ProductDefinition(id, type));
			return this;
		}

		public T Configure<T>()
		{
			// The Microsoft configuration is the only one the code asks for.
			return (T)(object)microsoftConfiguration;
		}
	}
}
