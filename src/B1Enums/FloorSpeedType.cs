namespace B1Enums
{
	public enum FloorSpeedType
	{
		FST_NONE = 0,
		/// <summary>
		/// Implicitly numbered 1, so inserting a member above shifts its value.
		/// </summary>
		FST_FAST,
	}
}
