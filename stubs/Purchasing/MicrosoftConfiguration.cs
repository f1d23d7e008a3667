// Stand-in for Unity IAP: the Microsoft store configuration that ConfigurationBuilder.Configure
// hands out. The setting is kept and changes nothing here.
namespace UnityEngine.Purchasing
{
	internal class MicrosoftConfiguration : IMicrosoftConfiguration
	{
		public bool useMockBillingSystem { get; set; }
	}
}
