// Stand-in for Stan's Assets iOS Native (GK_SavesResolveResult): the saved games left after
// conflicting versions were resolved.
using System.Collections.Generic;
using SA.Common.Models;

public class GK_SavesResolveResult : Result
{
	private readonly List<GK_SavedGame> savedGames;

	internal GK_SavesResolveResult(List<GK_SavedGame> savedGames)
	{
		this.savedGames = savedGames;
	}

	public List<GK_SavedGame> SavedGames
	{
		get { return savedGames; }
	}
}
