namespace B1Enums
{
	public enum TutorialStepGroupIndex
	{
		/// <summary>
		/// Only member, and equal to the default value of the type.
		/// </summary>
		INGAME = 0,
	}
}
