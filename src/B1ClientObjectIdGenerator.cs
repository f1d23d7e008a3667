/// <summary>
/// Hands out the game ids of the objects B1ObjectManager creates: 1, 2, 3, ... from the last
/// Reset.
/// </summary>
public static class B1ClientObjectIdGenerator
{
	static ulong _lastId;

	public static void Reset()
	{
		_lastId = 0;
	}

	public static ulong Generate()
	{
		return ++_lastId;
	}
}
