// Stand-in for Stan's Assets iOS Native (GK_Score): a score on a Game Center leaderboard.
public class GK_Score
{
	private readonly int rank;
	private readonly long score;
	private readonly GK_Player player;
	private readonly string leaderboardId;

	internal GK_Score(int rank, long score, GK_Player player, string leaderboardId)
	{
		this.rank = rank;
		this.score = score;
		this.player = player;
		this.leaderboardId = leaderboardId;
	}

	public int Rank
	{
		get { return rank; }
	}

	public long LongScore
	{
		get { return score; }
	}

	public GK_Player Player
	{
		get { return player; }
	}

	public string LeaderboardId
	{
		get { return leaderboardId; }
	}
}
