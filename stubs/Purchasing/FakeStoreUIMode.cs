// Stand-in for Unity IAP (UnityEngine.Purchasing.FakeStoreUIMode): the editor test store's dialog
// mode (kept, unused here).
namespace UnityEngine.Purchasing
{
	public enum FakeStoreUIMode
	{
		StandardUser
	}
}
