// Stand-in for Unity IAP (UnityEngine.Purchasing.PayoutDefinition): a payout of a product. The
// stand-in store defines none.
namespace UnityEngine.Purchasing
{
	public class PayoutDefinition
	{
	}
}
