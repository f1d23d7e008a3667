namespace B1Enums
{
	public enum SLOTCLASSTYPE
	{
		/// <summary>
		/// Only member, and equal to the default value of the type.
		/// </summary>
		SCT_NONE = 0,
	}
}
