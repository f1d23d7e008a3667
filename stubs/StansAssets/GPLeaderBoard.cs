// Stand-in for Stan's Assets Google Play (GPLeaderBoard): a leaderboard as loaded from the kept
// scores: the local player's best submitted score at rank 1, or no score.
public class GPLeaderBoard
{
	private readonly GPScore playerScore;

	internal GPLeaderBoard(long? bestScore)
	{
		playerScore = bestScore.HasValue ? new GPScore(1) : null;
	}

	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		return playerScore;
	}

	public GPScore GetScore(int rank, GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		return rank == 1 ? playerScore : null;
	}
}
