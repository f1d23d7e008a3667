// Stand-in for Stan's Assets Google Play (GP_AchievementResult): the outcome of an achievement
// update.
public class GP_AchievementResult : GooglePlayResult
{
	private readonly string id;

	internal GP_AchievementResult(string achievementId) : base(GP_GamesStatusCodes.STATUS_OK, "Achievement updated")
	{
		id = achievementId;
	}

	public string achievementId
	{
		get { return id; }
	}
}
