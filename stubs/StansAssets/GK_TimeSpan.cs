// Stand-in for Stan's Assets iOS Native (GK_TimeSpan): the period of a leaderboard.
public enum GK_TimeSpan
{
	ALL_TIME
}
