// Stand-in for Stan's Assets iOS Native (GK_Leaderboard): a leaderboard as loaded from the kept
// scores. The local player is the only player: its best submitted score holds rank 1; without a
// score its entry has rank 0 and score 0.
public class GK_Leaderboard
{
	private readonly string id;
	private readonly long? bestScore;
	private readonly GK_Player player;

	internal GK_Leaderboard(string id, long? bestScore, GK_Player player)
	{
		this.id = id;
		this.bestScore = bestScore;
		this.player = player;
	}

	public GK_Score GetCurrentPlayerScore(GK_TimeSpan timeSpan, GK_CollectionType collection)
	{
		return bestScore.HasValue ? new GK_Score(1, bestScore.Value, player, id) : new GK_Score(0, 0, player, id);
	}

	public GK_Score GetScore(int rank, GK_TimeSpan timeSpan, GK_CollectionType collection)
	{
		return (rank == 1 && bestScore.HasValue) ? new GK_Score(1, bestScore.Value, player, id) : null;
	}
}
