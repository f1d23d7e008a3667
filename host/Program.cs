// The start: plays the engine player's part. It sets the folders, registers what each scene holds,
// loads LoginScene and runs frames; each line of standard input is one input (see README).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		HostScenes.Setup();
		EngineHost.LoadScene("LoginScene");
		EngineHost.RunSeconds(1f);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (line == "quit") break;
			if (!HostInput.Run(line)) continue;
			EngineHost.RunSeconds(1f);
			if (EngineHost.QuitRequested) break;
		}
		return 0;
	}
}
