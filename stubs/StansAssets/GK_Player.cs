// Stand-in for Stan's Assets iOS Native (GK_Player): the Game Center player (the one local player).
public class GK_Player
{
	internal GK_Player()
	{
	}

	public string Id
	{
		get { return "local_player"; }
	}

	public string Alias
	{
		get { return "Local Player"; }
	}
}
