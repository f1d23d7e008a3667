// Stand-in for Stan's Assets iOS Native (GK_LeaderBoardInfo): the description of a leaderboard in
// a leaderboard set.
public class GK_LeaderBoardInfo
{
	private readonly string identifier;

	internal GK_LeaderBoardInfo(string identifier)
	{
		this.identifier = identifier;
	}

	public string Identifier
	{
		get { return identifier; }
	}

	public string Title
	{
		get { return identifier; }
	}

	public string Description
	{
		get { return string.Empty; }
	}
}
