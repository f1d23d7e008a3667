// Stand-in for Stan's Assets iOS Native (GK_LeaderboardResult): the outcome of a leaderboard
// request, with the leaderboard.
using SA.Common.Models;

public class GK_LeaderboardResult : Result
{
	private readonly GK_Leaderboard leaderboard;

	internal GK_LeaderboardResult(GK_Leaderboard leaderboard)
	{
		this.leaderboard = leaderboard;
	}

	public GK_Leaderboard Leaderboard
	{
		get { return leaderboard; }
	}
}
