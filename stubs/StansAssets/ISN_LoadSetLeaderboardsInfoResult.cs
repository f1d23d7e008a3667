// Stand-in for Stan's Assets iOS Native (ISN_LoadSetLeaderboardsInfoResult): the outcome of loading
// a leaderboard set's board list.
using SA.Common.Models;

public class ISN_LoadSetLeaderboardsInfoResult : Result
{
	private readonly GK_LeaderboardSet set;

	internal ISN_LoadSetLeaderboardsInfoResult(GK_LeaderboardSet set)
	{
		this.set = set;
	}

	public GK_LeaderboardSet LeaderBoardsSet
	{
		get { return set; }
	}
}
