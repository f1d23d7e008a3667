using UnityEngine;

/// <summary>
/// One reward box slot of the infinity mode popup.
/// </summary>
public class B1UIPopupInfinityModeRewardBoxIdentity : MonoBehaviour
{
	public dfSprite RewardBoxIcon;
	public dfLabel StateLabel;

	private int _rewardBoxIndex = -1;

	public void UpdateUI(int rewardBoxIndex)
	{
		_rewardBoxIndex = rewardBoxIndex;

		B1InfinityModeData.RewardBox rewardBox = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetRewardBox(rewardBoxIndex);
		// An empty slot shows nothing.
		RewardBoxIcon.IsVisible = (rewardBox != null);
		StateLabel.IsVisible = (rewardBox != null);
		if (rewardBox == null)
			return;

		B1DataNode rewardBoxNode = B1DataNodeHelper.GetInfinityModeRewardBoxTableRewardBoxNode(B1DataNodeHelper.GetInfinityModeRewardBoxTable(), rewardBox.rewardBoxTableId);
		RewardBoxIcon.SpriteName = B1DataNodeHelper.GetInfinityModeRewardBoxTableIconName(rewardBoxNode);
		StateLabel.Text = rewardBox.GetState().ToString();
	}

	/// <summary>
	/// A tap on the box opens its info popup, or opens the box when it is ready.
	/// </summary>
	public void OnClickRewardBox()
	{
		if (_rewardBoxIndex < 0 || MonoSingleton<B1GameClient>.Instance.InfinityMode.GetRewardBox(_rewardBoxIndex) == null)
			return;

		B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
		popupInfinityMode.OnClickRewardBoxOpenBtn(_rewardBoxIndex);
	}
}
