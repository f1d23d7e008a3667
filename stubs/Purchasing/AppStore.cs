// Stand-in for Unity IAP (UnityEngine.Purchasing.AppStore): the store of the device.
namespace UnityEngine.Purchasing
{
	public enum AppStore
	{
		GooglePlay
	}
}
