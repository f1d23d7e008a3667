namespace B1Enums
{
	/// <summary>
	/// Has no members, so only the default value 0 exists for this type.
	/// </summary>
	public enum AIACTIVECONDITION
	{
	}
}
