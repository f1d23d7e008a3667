// Stand-in for Stan's Assets iOS Native (GK_FetchResult): the saved games found in iCloud.
using System.Collections.Generic;
using SA.Common.Models;

public class GK_FetchResult : Result
{
	private readonly List<GK_SavedGame> savedGames;

	internal GK_FetchResult(List<GK_SavedGame> savedGames)
	{
		this.savedGames = savedGames;
	}

	public List<GK_SavedGame> SavedGames
	{
		get { return savedGames; }
	}
}
