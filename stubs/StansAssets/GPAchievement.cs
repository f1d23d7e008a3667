// Stand-in for Stan's Assets Google Play (GPAchievement): an achievement of the local player.
public class GPAchievement
{
	private readonly GPAchievementState state;

	internal GPAchievement(GPAchievementState state)
	{
		this.state = state;
	}

	public GPAchievementState State
	{
		get { return state; }
	}

	public GPAchievementType Type
	{
		get { return GPAchievementType.TYPE_STANDARD; }
	}
}
