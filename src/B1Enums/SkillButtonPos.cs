namespace B1Enums
{
	/// <summary>
	/// B1GameController casts (right ? 1 : 0) to this type.
	/// </summary>
	public enum SkillButtonPos
	{
		SBP_Left = 0,
		SBP_Right = 1,
	}
}
