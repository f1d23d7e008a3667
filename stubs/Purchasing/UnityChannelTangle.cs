// Stand-in for Unity IAP's generated key class (UnityEngine.Purchasing.Security.UnityChannelTangle):
// the Unity Channel key data, which this project does not hold: Data() hands back no bytes.
namespace UnityEngine.Purchasing.Security
{
	public class UnityChannelTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}
}
