/// <summary>
/// Start-up steps that follow the version bundle: the resource version and the resources loaded
/// ahead. While B1AssetBundleManager.LoadResourcesFromLocal is on, every asset comes from the
/// local Resources folder when it is asked for, so there is no bundle to check or fetch.
/// </summary>
public static class B1AssetBundleHelper
{
	public static void LoadResourceVersion()
	{
		if (B1AssetBundleManager.LoadResourcesFromLocal == false)
		{
			B1DebugHelper.LogWarning("LoadResourceVersion : no resource bundle server is configured");
		}
	}

	/// <summary>
	/// Answers Success once the resources of the given step are ready: at once, since local
	/// resources load on demand; AssetBundleError when bundles are required.
	/// </summary>
	public static void PrevLoadResource(int step, B1GameClient.CallbackGameResultCode callback)
	{
		B1GameResultCode result = B1AssetBundleManager.LoadResourcesFromLocal ? B1GameResultCode.Success : B1GameResultCode.AssetBundleError;
		if (callback != null)
		{
			callback(result);
		}
	}
}
