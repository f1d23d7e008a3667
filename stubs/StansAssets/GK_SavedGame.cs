// Stand-in for Stan's Assets iOS Native (GK_SavedGame): a saved game in iCloud (kept by
// ISN_GameSaves in a file). LoadData reads its bytes back at once and reports them
// (ActionDataLoaded); Data holds them afterwards.
using System;
using SA.Common.Models;

public class GK_SavedGame
{
	public event Action<GK_SaveDataLoaded> ActionDataLoaded;

	private readonly string name;
	private readonly DateTime modificationDate;

	internal GK_SavedGame(string name, DateTime modificationDate)
	{
		this.name = name;
		this.modificationDate = modificationDate;
	}

	public string Name
	{
		get { return name; }
	}

	public DateTime ModificationDate
	{
		get { return modificationDate; }
	}

	public byte[] Data { get; private set; }

	public void LoadData()
	{
		byte[] bytes = ISN_GameSaves.ReadData(name);
		GK_SaveDataLoaded result;
		if (bytes == null)
		{
			result = new GK_SaveDataLoaded(new Error(1, "The saved game " + name + " no longer exists."));
		}
		else
		{
			Data = bytes;
			result = new GK_SaveDataLoaded(this);
		}
		if (ActionDataLoaded != null)
		{
			ActionDataLoaded(result);
		}
	}
}
