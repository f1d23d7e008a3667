namespace B1Enums
{
	/// <summary>
	/// Tutorial table id.
	/// </summary>
	public enum TutorialID
	{
		MAIN = 1,
	}
}
