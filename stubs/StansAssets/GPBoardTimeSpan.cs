// Stand-in for Stan's Assets Google Play (GPBoardTimeSpan): the period of a leaderboard.
public enum GPBoardTimeSpan
{
	ALL_TIME
}
