// Stand-in for Stan's Assets Google Play (GPAchievementState): whether an achievement is unlocked.
public enum GPAchievementState
{
	STATE_UNLOCKED,
	STATE_REVEALED
}
