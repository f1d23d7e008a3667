// Stand-in for Stan's Assets iOS Native (IOSInAppPurchaseManager): the App Store. Loading the store
// succeeds at once; a product's details are made when first asked for, with a placeholder price.
// Every purchase ends unpaid (OnTransactionComplete with state Failed).
using System;
using System.Collections.Generic;
using SA.Common.Models;
using SA.Common.Pattern;
using UnityEngine;

public class IOSInAppPurchaseManager : Singleton<IOSInAppPurchaseManager>
{
	public static event Action<Result> OnStoreKitInitComplete;
	public static event Action<IOSStoreKitResult> OnTransactionComplete;

	private readonly List<IOSProductTemplate> products = new List<IOSProductTemplate>();
	private bool storeLoaded;

	public bool IsStoreLoaded
	{
		get { return storeLoaded; }
	}

	public bool IsWaitingLoadResult
	{
		get { return false; }
	}

	public List<IOSProductTemplate> Products
	{
		get { return products; }
	}

	public void LoadStore(bool forceLoad = false)
	{
		storeLoaded = true;
		if (OnStoreKitInitComplete != null)
		{
			OnStoreKitInitComplete(new Result());
		}
	}

	public IOSProductTemplate GetProductById(string productId)
	{
		foreach (IOSProductTemplate product in products)
		{
			if (product.Id == productId)
			{
				return product;
			}
		}
		IOSProductTemplate added = new IOSProductTemplate(productId);
		products.Add(added);
		return added;
	}

	public void BuyProduct(string productId)
	{
		Debug.Log("App Store: purchase of " + productId + " declined (no payment is possible here)");
		if (OnTransactionComplete != null)
		{
			OnTransactionComplete(new IOSStoreKitResult(productId, InAppPurchaseState.Failed, new Error(2, "Payment declined")));
		}
	}
}
