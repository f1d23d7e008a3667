// Stand-in for Unity IAP (UnityEngine.Purchasing.IAppleExtensions): the App Store extension.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public interface IAppleExtensions
	{
		void RegisterPurchaseDeferredListener(Action<Product> callback);

		Dictionary<string, string> GetIntroductoryPriceDictionary();
	}
}
