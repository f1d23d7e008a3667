// What each scene holds, registered as the engine's scene files would (objects the code finds by
// name, tag and GetComponent); the tests register the same scenes through Setup.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class HostScenes
{
	/// <summary>Sets the culture, the Resources folder and the data folder, and registers the scenes.</summary>
	public static void Setup()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		if (Environment.GetEnvironmentVariable("B1_DATA") == null)
			Environment.SetEnvironmentVariable("B1_DATA", Path.GetFullPath("playerdata"));
		EngineHost.RegisterScene("LoginScene", BuildLoginScene);
	}

	static void BuildLoginScene()
	{
		new GameObject("Login", typeof(B1Login));
	}
}
