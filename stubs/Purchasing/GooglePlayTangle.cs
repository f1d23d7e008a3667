// Stand-in for Unity IAP's generated key class (UnityEngine.Purchasing.Security.GooglePlayTangle):
// the game sets the scrambled Google Play key data; Data() hands those bytes back as set. Nothing
// here un-scrambles them (the stand-in validator refuses every receipt anyway).
namespace UnityEngine.Purchasing.Security
{
	public class GooglePlayTangle
	{
		public static byte[] data = new byte[0];
		public static int[] order = new int[0];
		public static int key;

		public static byte[] Data()
		{
			return data;
		}
	}
}
