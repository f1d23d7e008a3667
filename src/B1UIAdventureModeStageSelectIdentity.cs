using UnityEngine;

public class B1UIAdventureModeStageSelectIdentity : MonoBehaviour
{
	/// <summary>
	/// The controls of one difficulty tab.
	/// </summary>
	[System.Serializable]
	public class Difficulty
	{
		public dfPanel DiffButton;
		public dfControl Focus;
		public dfControl Lock;
	}

	public dfLabel AreaNameLabel;
	// The area marker, moved onto the point of the current area.
	public dfControl PointFG;
	public dfControl[] PointBGs;

	public Difficulty[] Difficulties;
	public dfScrollPanel StageScrollPanel;

	public dfLabel TotalRankCountLabel;
	public dfLabel CurAreaRankCountLabel;

	// Rank reward boxes
	public dfLabel RankRewardDescLabel;
	public dfProgressBar RankRewardProgress;
	public dfControl[] RankRewardBGList;
	public dfLabel[] RankRewardRankCountLabelList;
	public dfControl[] RankRewardCheckList;
	public dfControl[] RankRewardNoticeList;

	/// <summary>
	/// A rank reward box: its index is its place in RankRewardBGList.
	/// </summary>
	public void OnClickRewardBox(dfControl control, dfMouseEventArgs mouseEvent)
	{
		int rewardIndex = System.Array.IndexOf(RankRewardBGList, control);
		if (rewardIndex < 0)
			return;

		B1PopupAdventureModeStageSelect popupStageSelect = B1LobbyManager.Instance.GetPopup("Popup_AdventureModeStageSelect") as B1PopupAdventureModeStageSelect;
		popupStageSelect.OnClickRewardBox(rewardIndex);
	}
}
