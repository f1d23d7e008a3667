/*
 * Holds a character record for a scene with its ID, starting level and experience, damage taken
 * and damage totals; SetData fills the first four from a record.
 */
using UnityEngine;
using System.Net.Sockets;

using System.Security.Cryptography;



public class B1SceneDataCharacter
{
	public B1CharacterData charData;
	public uint	ID;
	public int startLevel = 1;
	public int startExp;
	public int damagedHP;
	public int monsterDamageTotal;
	public int bossDamageTotal;

	/// <summary>
	/// A null record leaves ID as uint.MaxValue and keeps the previous start level and experience.
	/// </summary>
	public void SetData(B1CharacterData charData, int damagedHP = 0)
	{
		this.charData = charData;

		ID = uint.MaxValue;
		if (charData != null)
		{
			ID = charData.GetTableId();
			startLevel = charData.GetLevel();
			startExp = charData.GetExp();
		}

		this.damagedHP = damagedHP;
	}

	public void SetDataForTutorial(uint _ID)
	{

	}
}
