namespace B1Enums
{
	public enum TouchType
	{
		/// <summary>
		/// Only member, and equal to the default value of the type.
		/// </summary>
		TT_Left = 0,
	}
}
