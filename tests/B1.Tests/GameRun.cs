using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// Runs the game as the host does: the host's scenes, a fresh data folder for each player, frames
/// on the engine stand-in's clock, and taps on the handlers that the controls are bound to.
/// </summary>
public static class GameRun
{
	/// <summary>Ends every object and starts LoginScene for a new player with an empty data folder.</summary>
	public static string NewPlayer()
	{
		string dir = Path.Combine(Path.GetTempPath(), "b1test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("B1_DATA", dir);
		EngineHost.ResourcesPath = Path.GetFullPath(Path.Combine(TestsFolder(), "..", "..", "src", "Resources"));
		HostScenes.Setup();
		Restart();
		return dir;
	}

	/// <summary>A new player who has played the prologue, the lobby tutorials and the stories, in the lobby.</summary>
	public static string LobbyPlayer()
	{
		string dir = NewPlayer();
		Client.Load();
		foreach (uint id in new uint[] { 1, 2, 3, 4, 5, 6, 7, 9 }) Client.TryTutorialComplete(id, result => { });
		foreach (uint id in new uint[] { 1, 2, 3 }) Client.TryStoryComplete(id, result => { });
		Restart();
		RunUntilScene("LobbyScene", 10f);
		return dir;
	}

	/// <summary>Ends every object and starts LoginScene again on the same data folder.</summary>
	public static void Restart()
	{
		EngineHost.Reset();
		EngineHost.LoadScene("LoginScene");
		Run(1f);
	}

	public static void Run(float seconds) => EngineHost.RunSeconds(seconds);

	/// <summary>Taps `Type.Method` with the given arguments, as a host input line does, then runs one second.</summary>
	public static object Tap(string handler, params string[] args)
	{
		var words = new string[args.Length + 1];
		words[0] = handler;
		args.CopyTo(words, 1);
		object result = HostInput.Tap(words);
		Run(1f);
		return result;
	}

	/// <summary>Runs frames until the scene is loaded (at most the given seconds).</summary>
	public static bool RunUntilScene(string scene, float maxSeconds)
	{
		for (float t = 0; t < maxSeconds && EngineHost.ActiveScene != scene; t += 0.5f) Run(0.5f);
		return EngineHost.ActiveScene == scene;
	}

	public static string Screen() => dfGUIDump.Render();

	static string TestsFolder([CallerFilePath] string path = "") => Path.GetDirectoryName(path);

	public static B1GameClient Client => MonoSingleton<B1GameClient>.Instance;
}
