// Stand-in for Unity IAP (UnityEngine.Purchasing.Security.CrossPlatformValidator): the receipt
// validator. There is no store key to check a signature against, so it refuses every receipt
// (IAPSecurityException) whatever keys it was given: no store answer, key or setting passes it.
namespace UnityEngine.Purchasing.Security
{
	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, byte[] unityChannelPublicKey, string appBundleId)
		{
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			throw new IAPSecurityException("The stand-in store cannot verify a receipt; every receipt is refused.");
		}
	}
}
