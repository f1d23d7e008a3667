// Stand-in for Stan's Assets Google Play (GPAchievementType): the kind of an achievement.
public enum GPAchievementType
{
	TYPE_STANDARD
}
