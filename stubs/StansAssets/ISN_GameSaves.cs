// Stand-in for Stan's Assets iOS Native (ISN_GameSaves): iCloud saved games of the local player,
// kept in files under persistentDataPath (StansAssets/iCloud_Save_<name>.json: name, save time and
// the data in Base64), one version a name, and read back from there. Requests report at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;
using SA.Common.Data;
using SA.Common.Pattern;
using UnityEngine;

public class ISN_GameSaves : Singleton<ISN_GameSaves>
{
	private const string FilePrefix = "iCloud_Save_";

	public static event Action<GK_SaveResult> ActionGameSaved;
	public static event Action<GK_FetchResult> ActionSavesFetched;
	public static event Action<GK_SavesResolveResult> ActionSavesResolved;

	public void SaveGame(byte[] data, string name)
	{
		Write(name, data);
		if (ActionGameSaved != null)
		{
			ActionGameSaved(new GK_SaveResult());
		}
	}

	public void FetchSavedGames()
	{
		List<GK_SavedGame> saves = new List<GK_SavedGame>();
		foreach (string file in StandInFiles.Names(FilePrefix))
		{
			saves.Add(Entry(StandInFiles.Read(file)));
		}
		if (ActionSavesFetched != null)
		{
			ActionSavesFetched(new GK_FetchResult(saves));
		}
	}

	public void ResolveConflictingSavedGames(List<GK_SavedGame> conflicts, byte[] data)
	{
		List<GK_SavedGame> resolved = new List<GK_SavedGame>();
		List<string> names = new List<string>();
		foreach (GK_SavedGame save in conflicts)
		{
			if (!names.Contains(save.Name))
			{
				names.Add(save.Name);
				Write(save.Name, data);
				resolved.Add(Entry(StandInFiles.Read(FilePrefix + save.Name)));
			}
		}
		if (ActionSavesResolved != null)
		{
			ActionSavesResolved(new GK_SavesResolveResult(resolved));
		}
	}

	// The kept bytes of a saved game, or null when there is none of that name.
	internal static byte[] ReadData(string name)
	{
		if (!StandInFiles.Exists(FilePrefix + name))
		{
			return null;
		}
		return Convert.FromBase64String((string)StandInFiles.Read(FilePrefix + name)["data"]);
	}

	private static void Write(string name, byte[] data)
	{
		JsonObject file = new JsonObject();
		file["name"] = name;
		file["modified"] = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
		file["data"] = Convert.ToBase64String(data ?? new byte[0]);
		StandInFiles.Write(FilePrefix + name, file);
		Debug.Log("iCloud: saved game \"" + name + "\" stored, " + (data == null ? 0 : data.Length) + " bytes");
	}

	private static GK_SavedGame Entry(JsonObject file)
	{
		DateTime modified = DateTime.Parse((string)file["modified"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		return new GK_SavedGame((string)file["name"], modified);
	}
}
