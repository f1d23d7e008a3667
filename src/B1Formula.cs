/// <summary>
/// Holds the party position type; its values index the result screen's damage rows
/// (leader, secondary, third).
/// </summary>
public static class B1Formula
{
	public enum PositionType
	{
		FRONT = 0,
		CENTER = 1,
		BACK = 2,
	}
}
