namespace B1Enums
{
	/// <summary>
	/// The item table's Kind column for accessories (U16).
	/// </summary>
	public enum AccessoryKindID
	{
	}
}
