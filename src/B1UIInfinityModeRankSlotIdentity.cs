using UnityEngine;

/// <summary>
/// The player's own row under the infinity mode rank list.
/// </summary>
public class B1UIInfinityModeRankSlotIdentity : MonoBehaviour
{
	public dfControl Panel;
	public dfLabel RankLabel;
	public dfLabel NameLabel;
	public dfLabel ScoreLabel;

	/// <summary>
	/// Shows the player's rank on a leaderboard (leaderBoardType 0 global, 1 friends) with the
	/// player's own best score. A rank below 1 means the player is not ranked yet.
	/// </summary>
	public void UpdateUI(int rank, int leaderBoardType, bool googlePlay)
	{
		UpdateUI(rank, NameLabel.Text, MonoSingleton<B1GameClient>.Instance.InfinityMode.GetBestGameScore());
	}

	public void UpdateUI(int rank, string alias, long score)
	{
		RankLabel.Text = rank >= 1 ? rank.ToString() : "-";
		NameLabel.Text = alias;
		ScoreLabel.Text = score.ToString();
	}
}
