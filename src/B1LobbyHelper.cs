using System.Collections.Generic;

/// <summary>
/// Lobby shortcuts to the player's data in B1GameClient: the team slots (uint.MaxValue is an
/// empty slot), the currencies and the owned heroes (CharInven).
/// </summary>
public static class B1LobbyHelper
{
	static List<uint> _itemCharacters = new List<uint>();

	public static uint LeaderID
	{
		get { return B1GameClient.Instance.Player.GetTeamCharacterTableId(0); }
	}

	public static uint SecondaryID
	{
		get { return B1GameClient.Instance.Player.GetTeamCharacterTableId(1); }
	}

	public static uint ThirdID
	{
		get { return B1GameClient.Instance.Player.GetTeamCharacterTableId(2); }
	}

	public static int Gold
	{
		get { return B1GameClient.Instance.Player.GetGold(); }
	}

	public static int CashPoint
	{
		get { return B1GameClient.Instance.Player.GetCash(); }
	}

	/// <summary>
	/// The hearts a battle start costs are the player's shields.
	/// </summary>
	public static int Heart
	{
		get { return B1GameClient.Instance.Player.GetShield(); }
	}

	/// <summary>
	/// Table ids of every hero in CharacterTable, owned or not (the lobby keeps a model of each, and
	/// the team section shows them all); one shared list, refilled on each read.
	/// </summary>
	public static List<uint> ItemCharacters
	{
		get
		{
			_itemCharacters.Clear();
			for (uint id = 1, count = (uint)B1DataNodeHelper.GetCharacterIDCount(); id <= count; ++id)
				_itemCharacters.Add(id);
			return _itemCharacters;
		}
	}

	/// <summary>
	/// The owned hero with that table id, or null.
	/// </summary>
	public static B1CharacterData GetItemCharacter(uint tableId)
	{
		return B1GameClient.Instance.CharInven.GetCharacter(tableId);
	}

	public static bool HaveCharacter(uint tableId)
	{
		return GetItemCharacter(tableId) != null;
	}

	/// <summary>
	/// The owned hero's level, 0 when it is not owned.
	/// </summary>
	public static int ItemCharacterLevel(uint tableId)
	{
		B1CharacterData character = GetItemCharacter(tableId);
		return (character != null) ? character.GetLevel() : 0;
	}

	/// <summary>
	/// The owned hero's exp, 0 when it is not owned.
	/// </summary>
	public static int ItemCharacterExp(uint tableId)
	{
		B1CharacterData character = GetItemCharacter(tableId);
		return (character != null) ? character.GetExp() : 0;
	}

	public static int GetHaveCharacterCount()
	{
		return B1GameClient.Instance.CharInven.GetCharacterSlotCount();
	}

	/// <summary>
	/// Clears the list, then fills it with the owned heroes' table ids in inventory order.
	/// </summary>
	public static void GetHaveCharacterTableIds(List<uint> tableIds)
	{
		B1GameClient.Instance.CharInven.GetCharacterAllTableIds(tableIds);
	}
}
