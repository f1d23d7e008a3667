// Stand-in for Stan's Assets Android Native (AndroidNativeSettings): the plug-in's settings. The
// licence key the code sets is kept; no in-app products are configured in the settings.
using System.Collections.Generic;

public class AndroidNativeSettings
{
	private static AndroidNativeSettings instance;

	public string base64EncodedPublicKey = string.Empty;

	public List<GoogleProductTemplate> InAppProducts = new List<GoogleProductTemplate>();

	public static AndroidNativeSettings Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AndroidNativeSettings();
			}
			return instance;
		}
	}
}
