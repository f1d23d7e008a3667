// Stand-in for Unity IAP (UnityEngine.Purchasing.IPurchasingModule): a store module given to the
// configuration builder.
namespace UnityEngine.Purchasing
{
	public interface IPurchasingModule
	{
	}
}
