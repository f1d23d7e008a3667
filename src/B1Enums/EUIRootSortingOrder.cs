namespace B1Enums
{
	/// <summary>
	/// Index into B1LobbyManager._UIRootObjects.
	/// </summary>
	public enum EUIRootSortingOrder
	{
		ePopupTop = 0,
		ePopup = 1,
		eLobbyPart = 2,
	}
}
