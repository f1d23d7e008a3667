namespace B1Enums
{
	/// <summary>
	/// Positions in the character table's SkillID list, passed uncast to
	/// B1CharacterData.GetSkillTableID(int). They match CHARACTER_TABLE_SKILL_ID_ACTIVE (0) and
	/// CHARACTER_TABLE_SKILL_ID_AUTO (4) in B1DataNodeHelper.CharacterSkill.cs.
	/// </summary>
	public static class ActiveSkillSlot
	{
		public const int Active1 = 0;
		public const int Auto = 4;
	}
}
