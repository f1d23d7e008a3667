// Stand-in for Stan's Assets Android Native (AndroidInventory): the products and owned purchases
// of the billing client. No store lists the products here, so a product's details are made when
// first asked for, with a plain placeholder price.
using System.Collections.Generic;

public class AndroidInventory
{
	private readonly List<GooglePurchaseTemplate> purchases = new List<GooglePurchaseTemplate>();
	private readonly Dictionary<string, GoogleProductTemplate> products = new Dictionary<string, GoogleProductTemplate>();

	public List<GooglePurchaseTemplate> Purchases
	{
		get { return purchases; }
	}

	public void addPurchase(GooglePurchaseTemplate purchase)
	{
		if (purchase != null && GetPurchaseDetails(purchase.SKU) == null)
		{
			purchases.Add(purchase);
		}
	}

	public bool IsProductPurchased(string SKU)
	{
		return GetPurchaseDetails(SKU) != null;
	}

	public GooglePurchaseTemplate GetPurchaseDetails(string SKU)
	{
		for (int i = 0; i < purchases.Count; ++i)
		{
			if (purchases[i].SKU == SKU)
			{
				return purchases[i];
			}
		}
		return null;
	}

	public GoogleProductTemplate GetProductDetails(string SKU)
	{
		GoogleProductTemplate product;
		if (!products.TryGetValue(SKU, out product))
		{
			product = new GoogleProductTemplate();
			products.Add(SKU, product);
		}
		return product;
	}
}
