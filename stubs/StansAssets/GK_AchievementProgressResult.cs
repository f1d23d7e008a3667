// Stand-in for Stan's Assets iOS Native (GK_AchievementProgressResult): the outcome of an
// achievement progress report.
using SA.Common.Models;

public class GK_AchievementProgressResult : Result
{
	private readonly GK_AchievementTemplate achievement;

	internal GK_AchievementProgressResult(GK_AchievementTemplate achievement)
	{
		this.achievement = achievement;
	}

	public GK_AchievementTemplate Achievement
	{
		get { return achievement; }
	}
}
