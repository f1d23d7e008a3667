// Stand-in for Stan's Assets Google Play (GPPlayer): the signed-in player (the one local player).
public class GPPlayer
{
	internal GPPlayer()
	{
	}

	public string playerId
	{
		get { return "local_player"; }
	}
}
