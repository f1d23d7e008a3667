using System.IO;
using UnityEngine;

/// <summary>
/// Where downloaded asset bundles are kept on the device: a folder under the persistent data
/// path, one file per bundle name.
/// </summary>
public class AssetBundleURL
{
	const string BundleFolderName = "AssetBundles";
	const string VersionBundleName = "version";

	static AssetBundleURL _instance;

	public static AssetBundleURL Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AssetBundleURL();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The local file of the version bundle (the one holding "versionInfo").
	/// </summary>
	public string VersionLocalPath
	{
		get { return GetLocalPath(VersionBundleName); }
	}

	public string GetLocalPath(string bundleName)
	{
		return Path.Combine(Application.persistentDataPath, BundleFolderName, bundleName);
	}
}
