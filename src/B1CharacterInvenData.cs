/*
 * Holds a list of B1CharacterData entries in a fixed order, read from and written to a binary
 * stream, with lookups by table id or list position. The loading constructor picks the count
 * format from B1GameData.CurrentGameDataVersion, but SaveData always writes the newer one-char
 * count, so data read in the old layout is saved in the new one. Adding a character flags every
 * character's upgrade, skill, evolve and enchant notices for refresh, and the HasAny queries then
 * scan each character. GetCharacterLevelTop3Sum averages the three highest-level characters using
 * three-slot parallel lists borrowed from shared scratch lists.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class B1CharacterInvenData
{
    /// <summary>
    /// List order is the index used by GetCharacterByInvenIndex and RemoveCharacter(int), and the
    /// order in which SaveData writes entries.
    /// </summary>
    private List<B1CharacterData> _characters;

    public B1CharacterInvenData()
    {
        _characters = new List<B1CharacterData>();
    }

    /// <summary>
    /// Reads a count, then that many characters, each read by B1CharacterData's own reader
    /// constructor. The stream must be positioned at this block, and the version global must be set
    /// before construction.
    /// </summary>
    public B1CharacterInvenData(BinaryReader reader)
    {
        // Versions 3 and below stored the count as a four-byte Int32. Later versions store it as
        // one char in the reader's encoding, which matches what SaveData writes.
        if (B1GameData.CurrentGameDataVersion <= 3)
        {
            int countCharacters = reader.ReadInt32();
            _characters = new List<B1CharacterData>();
            for (int i = 0; i < countCharacters; ++i)
            {
                var character = new B1CharacterData(reader);
                _characters.Add(character);
            }
        }
        else
        {
            int countCharacters = reader.ReadChar();
            _characters = new List<B1CharacterData>();
            for (int i = 0; i < countCharacters; ++i)
            {
                var character = new B1CharacterData(reader);
                _characters.Add(character);
            }
        }
    }

    /// <summary>
    /// Writes the count as a char, then each character in list order. The char cast keeps only the
    /// low 16 bits, so the count must stay below 65536 to read back. Reading this layout needs a
    /// version above 3.
    /// </summary>
    public void SaveData(BinaryWriter writer)
    {
        writer.Write((char)_characters.Count);
        for (int i = 0; i < _characters.Count; ++i)
        {
            var character = _characters[i];
            character.SaveData(writer);
        }
    }

    /// <summary>
    /// Returns the internal list itself, not a copy, so edits by the caller change this inventory
    /// directly.
    /// </summary>
    public List<B1CharacterData> GetCharacters()
    {
        return _characters;
    }

    /// <summary>
    /// Linear scan that returns the first character whose table id matches, or null if none does.
    /// </summary>
    public B1CharacterData GetCharacter(uint tableId)
    {
        for (int i = 0; i < _characters.Count; ++i)
        {
            if (_characters[i].GetTableId() == tableId)
                return _characters[i];
        }

        return null;
    }

    /// <summary>
    /// Clears the caller's list first, then adds one id per character in inventory order.
    /// </summary>
    public void GetCharacterAllTableIds(List<uint> characterTableIds)
    {
        characterTableIds.Clear();
        for (int i = 0; i < _characters.Count; ++i)
        {
            characterTableIds.Add(_characters[i].GetTableId());
        }
    }

    /// <summary>
    /// Relies on the list's own range check: an index outside 0..Count-1 throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public B1CharacterData GetCharacterByInvenIndex(int invenIndex)
    {
        if (invenIndex < _characters.Count)
        {
            return _characters[invenIndex];
        }

        return _characters[invenIndex];
    }

    public int GetCharacterSlotCount()
    {
        return _characters.Count;
    }

    /// <summary>
    /// Keeps up to three slots in parallel lists. top3List holds levels, levelList holds grade plus
    /// 0.2 per enchant level, and levelCharEquipmentLevelList holds an equipment score. For levels
    /// 5, 3, 7, 4, the first three fill the slots. Then 4 beats the smallest (3) and replaces slot
    /// 1, giving 5, 4, 7 and a level average of about 5.33. With no characters, numChar is 0 and
    /// every output is 0/0, which is NaN.
    /// </summary>
    public void GetCharacterLevelTop3Sum(out float top3LevelAvg, out float top3LevelCharGradeAvg, out float top3LevelCharEquipmentLevelAvg)
    {
        // These lists come from B1GlobalStaticValue and are cleared here, so anything another
        // caller left in them is lost.
        List<float> levelList = B1GlobalStaticValue.TempFloatList;
        List<uint> charTableIdList = B1GlobalStaticValue.TempUIntList;
        List<int> top3List = B1GlobalStaticValue.TempIntList;
        List<float> levelCharEquipmentLevelList = B1GlobalStaticValue.TempFloatList2;
        charTableIdList.Clear();
        levelList.Clear();
        top3List.Clear();
        levelCharEquipmentLevelList.Clear();

        for (int i = 0; i < _characters.Count; i++)
        {
            // Reads heroes from this instance, bounded by this instance's count.
            B1CharacterData data = GetCharacterByInvenIndex(i);
            if (top3List.Count >= 3)
            {
                int smallestCharLevelSlotIndex = 0;
                int smallestCharLevelInTop3 = top3List[0];
                // Finds the lowest level among the slots. On ties the earliest slot wins, because
                // the comparison is strict.
                for (int j = 1; j < top3List.Count; j++)
                {
                    if (top3List[j] < smallestCharLevelInTop3)
                    {
                        smallestCharLevelInTop3 = top3List[j];
                        smallestCharLevelSlotIndex = j;
                    }
                }

                // Only a strictly higher level replaces a slot, so a character with an equal level
                // does not displace the one seen first.
                if (data.GetLevel() > top3List[smallestCharLevelSlotIndex])
                {
                    top3List[smallestCharLevelSlotIndex] = data.GetLevel();

                    float grade = data.GetGrade();
                    grade += data.GetEnchantLevel() * 0.2f;
                    levelList[smallestCharLevelSlotIndex] = grade;

                    float levelEquipmentLevelSum = 0.0f;
                    // The divisor stays 4 whatever the equipped count. For example, two items each
                    // at level 10 with enchant 2 score (12 * 0.5) * 2 = 12, and 12 / 4 = 3.
                    int numEquipped = 4;
                    for (int j = 0; j < data.GetEquippedItemCount(); j++)
                    {
                        B1ItemData _item = data.GetEquippedItem(j);
                        levelEquipmentLevelSum += (_item.GetLevel() + _item.GetEnchantLevel()) * 0.5f;
                    }
                    levelCharEquipmentLevelList[smallestCharLevelSlotIndex] = levelEquipmentLevelSum / numEquipped;
                }
            }
            else
            {
                top3List.Add(data.GetLevel());

                float grade = data.GetGrade();
                grade += data.GetEnchantLevel() * 0.2f;
                levelList.Add(grade);

                float levelEquipmentLevelSum = 0.0f;
                int numEquipped = 4;
                for (int j = 0; j < data.GetEquippedItemCount(); j++)
                {
                    B1ItemData _item = data.GetEquippedItem(j);
                    levelEquipmentLevelSum += (_item.GetLevel() + _item.GetEnchantLevel()) * 0.5f;
                }
                levelCharEquipmentLevelList.Add(levelEquipmentLevelSum / numEquipped);
            }
        }

        top3LevelAvg = 0.0f;
        top3LevelCharGradeAvg = 0.0f;
        top3LevelCharEquipmentLevelAvg = 0.0f;
        // Divides by the number of filled slots, so with one or two characters the averages are
        // over one or two.
        int numChar = top3List.Count;
        for (int i = 0; i < numChar; i++)
        {
            top3LevelAvg += top3List[i];
            top3LevelCharGradeAvg += levelList[i];
            top3LevelCharEquipmentLevelAvg += levelCharEquipmentLevelList[i];
        }

        top3LevelAvg /= numChar;
        top3LevelCharGradeAvg /= numChar;
        top3LevelCharEquipmentLevelAvg /= numChar;
    }

    public bool HasCharacter(uint tableId)
    {
        for (int i = 0; i < _characters.Count; ++i)
        {
            if (_characters[i].GetTableId() == tableId)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Adds a character at the end of the list
    /// </summary>
    public void AddCharacter(B1CharacterData character)
    {
        // A character already present (compared with ==) is skipped, so it is not added twice and
        // no refresh happens.
        for (int i = 0; i < _characters.Count; ++i)
        {
            if (_characters[i] == character)
                return;
        }

        _characters.Add(character);

        // Flags every character, not only the new one, for both skill and item notice refresh.
        NeedRefreshUpgradeNotice(true, true);
    }

    /// <summary>
    /// Removes a character from the list
    /// </summary>
    public void RemoveCharacter(int invenIndex)
    {
        // An index at or past Count is ignored, but a negative index still reaches RemoveAt and
        // throws.
        if (invenIndex < _characters.Count)
        {
            _characters.RemoveAt(invenIndex);
        }
    }

    /// <summary>
    /// Unlike AddCharacter, neither removal overload flags notices for refresh.
    /// </summary>
    public void RemoveCharacter(B1CharacterData character)
    {
        _characters.Remove(character);
    }

    public void RemoveCharacterAll()
    {
        _characters.Clear();
    }

    /// <summary>
    /// Returns true at the first character reporting a skill level-up notice, and false for an
    /// empty list.
    /// </summary>
    public bool HasAnyCharSkillLevelUpNotice()
    {
        for (int i = 0; i < _characters.Count; ++i)
        {
            if (_characters[i].HasSkillLevelUpNotice())
                return true;
        }
        return false;
    }

    public bool HasAnyUpgradeNotice()
    {
        for (int i = 0; i < _characters.Count; ++i)
        {
            if (_characters[i].HasAnyUpgradeNotice())
                return true;
        }
        return false;
    }

    /// <summary>
    /// The item flag drives three updates per character (item upgrade refresh, evolve flag and
    /// enchant flag); the skill flag drives one. With both false, the loop changes nothing.
    /// </summary>
    public void NeedRefreshUpgradeNotice(bool skill, bool item)
    {
        for (int i = 0; i < _characters.Count; ++i)
        {
            var character = _characters[i];

            if (item) // Evolve works with item
                character.NeedRefreshItemUpgradeNotice();
            if (skill)
                character.SetNeedUpdateSkillLevelUpNotice(true);
            if (item)
                character.SetNeedUpdateEvolveNotice(true);
            if (item)
                character.SetNeedUpdateEnchantNotice(true);
        }
    }
}
