using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Attendance popup: the consecutive-login, cumulative-login, play-time and rest rewards of
/// B1AttendanceData. A claim button takes every pending reward of its kind and shows what was
/// received in the item list popup.
/// </summary>
public class B1PopupAttendance : B1PopupBase
{
	private B1UIPopupAttendanceIdentity _identity = null;

	public B1PopupAttendance(string name) : base(name)
	{
	}

	public override void Enter()
	{
		if (_identity == null)
		{
			dfPanel panel = B1LobbyManager.Instance.GetPanel(PopupName);
			_identity = B1ObjectHelper.GetSafeComponent<B1UIPopupAttendanceIdentity>(panel);
		}

		// Counts today's login before the notices are read.
		MonoSingleton<B1GameClient>.Instance.Attendance.Login();
		UpdateUI();
	}

	public override void Leave()
	{
	}

	public override void Pause(bool invisible = false)
	{
	}

	public override void Resume()
	{
		UpdateUI();
	}

	public override void UpdateUI()
	{
		if (_identity == null)
			return;

		B1AttendanceData attendance = MonoSingleton<B1GameClient>.Instance.Attendance;

		_identity.ConsecutiveLoginRewardNotice.IsVisible = attendance.HasNoticeConsecutiveLoginReward();
		_identity.AccumLoginRewardNotice.IsVisible = attendance.HasNoticeAccumLoginReward();
		_identity.PlayTimeRewardNotice.IsVisible = attendance.HasNoticePlayTimeReward();

		// Rest points, shown as "points/max".
		int restPoint = attendance.GetRestPoint();
		int restPointMax = attendance.GetRestRewardPointMax();
		_identity.RestPointLabel.Text = B1StringHelper.StrBuilder.Append(restPoint).Append("/").Append(restPointMax).ToString();
		_identity.RestPointProgress.Value = restPointMax > 0 ? Mathf.Clamp01((float)restPoint / restPointMax) : 0.0f;
		_identity.RestRewardNotice.IsVisible = attendance.HasNoticeRestRewardAcquire();

		// The home section's event notice follows what is left to claim.
		B1LobbyHome lobbyHome = B1LobbyManager.Instance.GetLobby(B1LobbyManager.LOBBY_HOME) as B1LobbyHome;
		if (lobbyHome != null)
			lobbyHome.UpdateUIEventNotice();
	}

	public override void Update()
	{
	}

	public void OnClickConsecutiveLoginReward()
	{
		MonoSingleton<B1GameClient>.Instance.TryAcquireConsecutiveLoginReward(OnAcquireReward);
	}

	public void OnClickAccumLoginReward()
	{
		MonoSingleton<B1GameClient>.Instance.TryAcquireAccumLoginReward(OnAcquireReward);
	}

	public void OnClickPlayTimeReward()
	{
		MonoSingleton<B1GameClient>.Instance.TryAcquirePlayTimeReward(OnAcquireReward);
	}

	public void OnClickRestReward()
	{
		MonoSingleton<B1GameClient>.Instance.TryAcquireRestReward(false, OnAcquireReward);
	}

	/// <summary>
	/// The rest reward doubled, after a rewarded video watched to the end.
	/// </summary>
	public void OnClickRestRewardDouble()
	{
		if (!MonoSingleton<B1GameClient>.Instance.Attendance.HasNoticeRestRewardAcquire())
		{
			B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Attendence_NotExistReward, null, null);
			return;
		}

		B1LobbyManager.Instance.LoadingActive(true);
		B1LobbyManager.Instance.PopupEventBlock(true);
		B1AdsManager.Instance.Show((showResult) =>
		{
			B1LobbyManager.Instance.LoadingActive(false);
			B1LobbyManager.Instance.PopupEventBlock(false);
			if (showResult == B1AdsManager.ShowResult.Finished)
			{
				MonoSingleton<B1GameClient>.Instance.TryAcquireRestReward(true, OnAcquireReward);
			}
		});
	}

	public void OnClickClose()
	{
		B1LobbyManager.Instance.ClosePopup(PopupName, false);
	}

	/// <summary>
	/// Shows the received items, or the notice for the result when nothing was received.
	/// </summary>
	void OnAcquireReward(B1GameResultCode resultCode, List<uint> acquiredItemTableId, List<int> acquiredItemCount)
	{
		if (resultCode != B1GameResultCode.Success)
		{
			B1LobbyManager.Instance.OpenPopupNotice(resultCode, null, null);
			UpdateUI();
			return;
		}

		B1LobbyManager.Instance.UpdateUILobby();
		UpdateUI();

		if (acquiredItemTableId == null || acquiredItemTableId.Count <= 0)
			return;

		B1LobbyManager.Instance.OpenPopup("Popup_ItemList", false);
		B1PopupItemList popupItemList = B1LobbyManager.Instance.GetPopup("Popup_ItemList") as B1PopupItemList;
		popupItemList.SetRewardViewInfo(acquiredItemTableId, acquiredItemCount);
		popupItemList.SetHeaderText(B1DataNodeHelper.GetSystemMessage(623u));
		popupItemList.SetDescText(B1DataNodeHelper.GetSystemMessage(624u));
	}
}
