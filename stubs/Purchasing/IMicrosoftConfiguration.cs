// Stand-in for Unity IAP (UnityEngine.Purchasing.IMicrosoftConfiguration): the Microsoft store
// setting the code turns off.
namespace UnityEngine.Purchasing
{
	public interface IMicrosoftConfiguration
	{
		bool useMockBillingSystem { get; set; }
	}
}
