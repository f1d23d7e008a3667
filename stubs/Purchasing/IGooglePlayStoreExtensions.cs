// Stand-in for Unity IAP (UnityEngine.Purchasing.IGooglePlayStoreExtensions): the Google Play
// extension.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public interface IGooglePlayStoreExtensions
	{
		Dictionary<string, string> GetProductJSONDictionary();
	}
}
