// Stand-in for Stan's Assets iOS Native (GK_SaveDataLoaded): the outcome of loading a saved game's
// data, with the saved game.
using SA.Common.Models;

public class GK_SaveDataLoaded : Result
{
	private readonly GK_SavedGame savedGame;

	public GK_SaveDataLoaded(Error error) : base(error)
	{
	}

	internal GK_SaveDataLoaded(GK_SavedGame savedGame)
	{
		this.savedGame = savedGame;
	}

	public GK_SavedGame SavedGame
	{
		get { return savedGame; }
	}
}
