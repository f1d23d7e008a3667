namespace B1Enums
{
	/// <summary>
	/// Kind of resource; B1ResourceCacheManager.getPrefabPath maps each to its folder.
	/// </summary>
	public enum RESOURCEPATH
	{
		PATH_NONE = 0,
		PATH_PLAYER,
		PATH_BULLET_PLAYER,
		PATH_NPC,
		PATH_BULLET_NPC,
		PATH_ITEM,
		PATH_OBSTACLE,
		PATH_EFFECT,
		PATH_SKILL,
		PATH_LEVEL,
		PATH_NPC_MOVE,
		PATH_WEAPON,
		PATH_MAP,
		PATH_SOUND,
		PATH_UI,
		PATH_DATACONTAINER,
		PATH_VERSION,
	}
}
