// Stand-in for Stan's Assets: where the stand-in plug-ins keep what a real service would keep
// (achievements, leaderboard scores, saved games): JSON files in the folder "StansAssets" under
// Application.persistentDataPath, read back from there.
using System.IO;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;

namespace SA.Common.Data
{
	internal static class StandInFiles
	{
		private static string PathOf(string name)
		{
			StringBuilder safe = new StringBuilder(name.Length);
			char[] invalid = Path.GetInvalidFileNameChars();
			foreach (char c in name)
			{
				safe.Append(System.Array.IndexOf(invalid, c) >= 0 ? '_' : c);
			}
			return Path.Combine(Application.persistentDataPath, "StansAssets", safe.ToString() + ".json");
		}

		// The object kept under the name, or an empty object.
		internal static JsonObject Read(string name)
		{
			string path = PathOf(name);
			if (!File.Exists(path))
			{
				return new JsonObject();
			}
			JsonObject read = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
			return read ?? new JsonObject();
		}

		internal static bool Exists(string name)
		{
			return File.Exists(PathOf(name));
		}

		internal static void Write(string name, JsonObject value)
		{
			string path = PathOf(name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, value.ToJsonString());
		}

		// The names (without ".json") of the files whose names start with the prefix.
		internal static string[] Names(string prefix)
		{
			string folder = Path.Combine(Application.persistentDataPath, "StansAssets");
			if (!Directory.Exists(folder))
			{
				return new string[0];
			}
			string[] files = Directory.GetFiles(folder, prefix + "*.json");
			System.Array.Sort(files, System.StringComparer.Ordinal);
			for (int i = 0; i < files.Length; ++i)
			{
				files[i] = Path.GetFileNameWithoutExtension(files[i]);
			}
			return files;
		}
	}
}
