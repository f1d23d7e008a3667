// Stand-in for Stan's Assets Google Play (GPScore): a score on a leaderboard. The local player is
// the only player, so the best score it submitted holds rank 1.
public class GPScore
{
	private readonly int rank;
	private readonly long score;

	internal GPScore(int rank, long score)
	{
		this.rank = rank;
		this.score = score;
	}

	public int Rank
	{
		get { return rank; }
	}

	public long LongScore
	{
		get { return score; }
	}
}
