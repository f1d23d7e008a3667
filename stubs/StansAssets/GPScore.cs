// Stand-in for Stan's Assets Google Play (GPScore): a score on a leaderboard. The local player is
// the only player, so the best score it submitted holds rank 1.
public class GPScore
{
	private readonly int rank;

	internal GPScore(int rank)
	{
		this.rank = rank;
	}

	public int Rank
	{
		get { return rank; }
	}
}
