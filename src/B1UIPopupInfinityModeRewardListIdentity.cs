using UnityEngine;

public class B1UIPopupInfinityModeRewardListIdentity : MonoBehaviour
{
	// Box icon i stands for reward box table id i + 1.
	public dfControl[] RewardBoxIconList;
	public dfControl[] RewardBoxFocusList;
	public dfScrollPanel rewardListScroll;

	public void OnClickInfinityModeRewardBox(dfControl control, dfMouseEventArgs mouseEvent)
	{
		// Gives -1 for a control that is not in RewardBoxIconList, and such clicks are ignored.
		int index = System.Array.IndexOf(RewardBoxIconList, control);
		if (index < 0)
			return;

		B1PopupInfinityModeRewardList popup = B1LobbyManager.Instance.GetPopup("Popup_InfinityModeRewardList") as B1PopupInfinityModeRewardList;
		// Icon index 0 becomes reward box id 1, and index 2 becomes id 3.
		popup.OnClickInfinityModeRewardBox((uint)(index + 1));
	}

	public void OnClickClose()
	{
		B1PopupInfinityModeRewardList popup = B1LobbyManager.Instance.GetPopup("Popup_InfinityModeRewardList") as B1PopupInfinityModeRewardList;
		popup.OnClickClose();
	}
}
