namespace B1Enums
{
	/// <summary>
	/// IsTypeOf compares with ==; OTD_MASK is a bit OR-ed into the type of a reflected bullet.
	/// </summary>
	public enum ObjectTypeDef
	{
		OTD_NONE = 0,
		OTD_PLAYER,
		OTD_BULLET_PLAYER,
		OTD_NPC,
		OTD_BULLET_NPC,
		OTD_ITEM,
		OTD_OBSTACLE,
		OTD_STRUCTURE,
		OTD_EFFECT,
		OTD_MASK = 0x100,
	}
}
