// Stand-in for the Android native plug-in the game reaches through MonoSingleton (its internal
// storage path); the plug-in is not available, so the engine's persistent data folder is used.
using UnityEngine;

public class AndroidRedironNative : MonoSingleton<AndroidRedironNative>
{
	/// <summary>
	/// The app's internal storage folder: Application.persistentDataPath.
	/// </summary>
	public string GetInternalPath()
	{
		return Application.persistentDataPath;
	}
}
