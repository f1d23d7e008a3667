namespace B1Enums
{
	/// <summary>
	/// Difficulty index of a stage (startStageLevelDifficultyIndex).
	/// </summary>
	public enum StageLevelDifficulty
	{
		NOMAL = 0,
		HARD = 1,
		NIGHTMARE = 2,
	}
}
