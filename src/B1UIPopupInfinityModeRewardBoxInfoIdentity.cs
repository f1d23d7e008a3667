using UnityEngine;

/// <summary>
/// Reward box info popup. It must be named "Popup_InfinityModeRewardBoxInfo" and be of type
/// B1PopupInfinityModeRewardBoxInfo.
/// </summary>
public class B1UIPopupInfinityModeRewardBoxInfoIdentity : MonoBehaviour
{
	public dfSprite RewardBoxIcon;
	public dfLabel RewardBoxNameLabel;
	public dfLabel DescLabel;

	public dfControl RemainTimePanel;
	public dfLabel RemainTimeLabel;

	/// <summary>
	/// One button serves both to start the unlock and to open the box. Its label tells which one it
	/// does.
	/// </summary>
	public dfControl UnlockStartOrOpenBtn;
	public dfLabel UnlockStartOrOpenBtnLabel;
	public dfControl ReduceTimeBtn;
	public dfLabel ReduceTimeBtnLabel;
	public dfControl OpenNowBtn;
	public dfLabel OpenNowBtnLabel;

	/// <summary>
	/// The action is chosen by the popup. This handler only forwards the click.
	/// </summary>
	public void OnClickUnlockStartOrOpen()
	{
		B1PopupInfinityModeRewardBoxInfo popup = B1LobbyManager.Instance.GetPopup("Popup_InfinityModeRewardBoxInfo") as B1PopupInfinityModeRewardBoxInfo;
		popup.OnClickUnlockStartOrOpen();
	}

	public void OnClickReduceTime()
	{
		B1PopupInfinityModeRewardBoxInfo popup = B1LobbyManager.Instance.GetPopup("Popup_InfinityModeRewardBoxInfo") as B1PopupInfinityModeRewardBoxInfo;
		popup.OnClickReduceTime();
	}

	public void OnClickOpenNow()
	{
		B1PopupInfinityModeRewardBoxInfo popup = B1LobbyManager.Instance.GetPopup("Popup_InfinityModeRewardBoxInfo") as B1PopupInfinityModeRewardBoxInfo;
		popup.OnClickOpenNow();
	}

	public void OnClickRewardList()
	{
		B1PopupInfinityModeRewardBoxInfo popup = B1LobbyManager.Instance.GetPopup("Popup_InfinityModeRewardBoxInfo") as B1PopupInfinityModeRewardBoxInfo;
		popup.OnClickRewardList();
	}

	public void OnClickClose()
	{
		B1PopupInfinityModeRewardBoxInfo popup = B1LobbyManager.Instance.GetPopup("Popup_InfinityModeRewardBoxInfo") as B1PopupInfinityModeRewardBoxInfo;
		popup.OnClickClose();
	}
}
