// Stand-in for Stan's Assets iOS Native (GK_CollectionType): whose scores a leaderboard shows.
public enum GK_CollectionType
{
	GLOBAL,
	FRIENDS
}
