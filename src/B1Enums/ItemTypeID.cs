namespace B1Enums
{
	/// <summary>
	/// The item table's Type column (U16); 0 is what a missing value reads as.
	/// </summary>
	public enum ItemTypeID
	{
		Weapon = 1,
		Accessory = 2,
	}
}
