// Stand-in for Stan's Assets Google Play (GPCollectionType): whose scores a leaderboard shows.
public enum GPCollectionType
{
	GLOBAL
}
