// Stand-in for Unity IAP (UnityEngine.Purchasing.StandardPurchasingModule): the store module. The
// stand-in device is Android, so the store is Google Play.
namespace UnityEngine.Purchasing
{
	public class StandardPurchasingModule : IPurchasingModule
	{
		private static StandardPurchasingModule instance;

		public static StandardPurchasingModule Instance()
		{
			if (instance == null)
			{
				instance = new StandardPurchasingModule();
			}
			return instance;
		}

		public AppStore appStore
		{
			get { return AppStore.GooglePlay; }
		}

		public FakeStoreUIMode useFakeStoreUIMode { get; set; }
	}
}
