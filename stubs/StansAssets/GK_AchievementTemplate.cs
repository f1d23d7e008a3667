// Stand-in for Stan's Assets iOS Native (GK_AchievementTemplate): an achievement and the local
// player's progress on it (0 to 100). No descriptions are loaded, so the title is the id.
public class GK_AchievementTemplate
{
	private readonly string id;

	internal GK_AchievementTemplate(string id, float progress)
	{
		this.id = id;
		Progress = progress;
	}

	public string Id
	{
		get { return id; }
	}

	public string Title
	{
		get { return id; }
	}

	public string Description
	{
		get { return string.Empty; }
	}

	public float Progress { get; internal set; }
}
