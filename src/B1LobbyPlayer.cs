using UnityEngine;

/// <summary>
/// A hero model in the lobby (the "&lt;CharacterName&gt;_Lobby" prefabs), with the character it
/// shows and that character's equipped items.
/// </summary>
public class B1LobbyPlayer : MonoBehaviour
{
	public uint TID = uint.MaxValue;
	/// <summary>
	/// The owned character, or null for a hero the player does not own yet.
	/// </summary>
	[System.NonSerialized] public B1CharacterData Info = null;
	/// <summary>
	/// When false, UpdateStatus refreshes the equipped items only and leaves the character's
	/// stats as they are.
	/// </summary>
	[System.NonSerialized] public bool UpdateOptionStatus = true;

	[System.NonSerialized] public B1ItemData WeaponObject = null;
	[System.NonSerialized] public B1ItemData ArmorObject = null;
	[System.NonSerialized] public B1ItemData AccessoryNecklaceObject = null;
	[System.NonSerialized] public B1ItemData AccessoryRingObject = null;

	private bool _needUpdateStatus = false;

	public uint ID
	{
		get { return TID; }
	}

	void Update()
	{
		if (_needUpdateStatus)
			UpdateStatus();
	}

	public void SetNeedUpdateStatus(bool needUpdate)
	{
		_needUpdateStatus = needUpdate;
	}

	/// <summary>
	/// Reads the character again and its equipped items by equip slot (0 weapon, 1 armor, 2
	/// necklace, 3 ring). force recalculates the stats even when the character has no pending
	/// change.
	/// </summary>
	public void UpdateStatus(bool force = false)
	{
		_needUpdateStatus = false;

		Info = B1LobbyHelper.GetItemCharacter(TID);
		if (Info == null)
		{
			WeaponObject = null;
			ArmorObject = null;
			AccessoryNecklaceObject = null;
			AccessoryRingObject = null;
			return;
		}

		if (UpdateOptionStatus)
		{
			if (force)
				Info.SetNeedUpdateStatus(true);
			Info.UpdateStatus();
		}

		WeaponObject = Info.GetEquippedItemBySlotIndex(0);
		ArmorObject = Info.GetEquippedItemBySlotIndex(1);
		AccessoryNecklaceObject = Info.GetEquippedItemBySlotIndex(2);
		AccessoryRingObject = Info.GetEquippedItemBySlotIndex(3);
	}
}
