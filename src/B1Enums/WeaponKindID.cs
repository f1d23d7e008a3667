namespace B1Enums
{
	/// <summary>
	/// The item table's Kind column for weapons (U16); 0 is what a missing value reads as.
	/// </summary>
	public enum WeaponKindID
	{
		Bow = 1,
	}
}
