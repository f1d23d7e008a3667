// Stand-in for Stan's Assets Google Play (GooglePlaySavedGamesManager): saved games (snapshots) of
// the local player, kept in files under persistentDataPath
// (StansAssets/GooglePlay_Snapshot_<name>.json: title, description, save time, played time and the
// data in Base64) and read back from there. Results are reported at once. Loading a name that was
// never saved gives an empty snapshot (no title, no data), as opening a new snapshot would.
using System;
using System.Text.Json.Nodes;
using SA.Common.Data;
using SA.Common.Pattern;
using UnityEngine;

public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager>
{
	private const string FilePrefix = "GooglePlay_Snapshot_";

	public static event Action<GP_SnapshotConflict> ActionConflict;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
	public static event Action ActionNewGameSaveRequest;

	public void CreateNewSnapshot(string name, string description, Texture2D coverImage, byte[] data, long playedTime)
	{
		Write(name, description, data, playedTime);
		if (ActionGameSaveResult != null)
		{
			ActionGameSaveResult(new GP_SpanshotLoadResult(Read(name), "Snapshot saved"));
		}
	}

	public void LoadSpanshotByName(string name)
	{
		GP_Snapshot snapshot = Read(name);
		Debug.Log("Google Play Games: saved game \"" + name + "\" loaded, " + snapshot.bytes.Length + " bytes");
		if (ActionGameSaveLoaded != null)
		{
			ActionGameSaveLoaded(new GP_SpanshotLoadResult(snapshot, "Snapshot loaded"));
		}
	}

	// The version a conflict resolution chose replaces the kept one and is reported as loaded.
	internal void Keep(GP_Snapshot chosen)
	{
		Write(chosen.meta.Title, string.Empty, chosen.bytes, 0);
		LoadSpanshotByName(chosen.meta.Title);
	}

	private static void Write(string name, string description, byte[] data, long playedTime)
	{
		JsonObject file = new JsonObject();
		file["title"] = name;
		file["description"] = description;
		file["lastModified"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		file["playedTime"] = playedTime;
		file["data"] = Convert.ToBase64String(data ?? new byte[0]);
		StandInFiles.Write(FilePrefix + name, file);
		Debug.Log("Google Play Games: saved game \"" + name + "\" stored, " + (data == null ? 0 : data.Length) + " bytes");
	}

	private static GP_Snapshot Read(string name)
	{
		if (!StandInFiles.Exists(FilePrefix + name))
		{
			return new GP_Snapshot(new GP_SnapshotMeta(string.Empty, 0), new byte[0]);
		}
		JsonObject file = StandInFiles.Read(FilePrefix + name);
		GP_SnapshotMeta meta = new GP_SnapshotMeta((string)file["title"], (long)file["lastModified"]);
		return new GP_Snapshot(meta, Convert.FromBase64String((string)file["data"]));
	}
}
