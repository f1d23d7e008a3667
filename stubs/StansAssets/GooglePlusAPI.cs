// Stand-in for Stan's Assets Google Play (GooglePlusAPI): clearing the default account signs the
// player out of Google Play Games.
using SA.Common.Pattern;

public class GooglePlusAPI : Singleton<GooglePlusAPI>
{
	public void ClearDefaultAccount()
	{
		GooglePlayConnection.Instance.Disconnect();
	}
}
