/*
 * Runs a lobby popup that lists conquest-mode stages. Enter caches the popup's panel and identity,
 * hides the bottom menu and home panels after recording whether each was shown, and rebuilds the
 * list through UpdateUI. UpdateUI first lets the conquest-mode data apply a pending reset or
 * rebuild its reward drop table, saving the client when either call returns true, and then
 * re-virtualizes the stage list. Update refreshes a reset countdown about once a second.
 * Stage-slot clicks check unlock conditions before passing the index to the game-ready popup.
 * Leave restores the panels that Enter hid.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class B1PopupConquestMode : B1PopupBase
{
	public B1PopupConquestMode(string name) : base(name) { }

	public override void Enter()
	{
		// The panel and identity are looked up only on the first Enter and reused on later
		// entries.
		if (_popupPanel == null)
		{
			_popupPanel = B1LobbyManager.Instance.GetPanel(PopupName);
		}

		if (_identity == null && _popupPanel != null)
		{
			_identity = B1ObjectHelper.GetSafeComponent<B1UIPopupConquestModeIdentity>(_popupPanel);
		}

		_identity.StageScrollPanel.Reset();

		var panel = B1LobbyManager.Instance.GetPanel("Bottom_Menu");
		// Each panel's prior visibility is recorded so that Leave re-shows only the panels that
		// were visible before this popup opened.
		_LobbyHomeButtomMenuVisible = panel.IsVisible;
		panel.IsVisible = false;

		var home = B1LobbyManager.Instance.GetPanel("Home");
		_LobbyHomeVisible = home.IsVisible;
		home.IsVisible = false;

		// Resetting the accumulator means the first countdown refresh comes about one second after
		// entering.
		_timeAccumSec = 0;
		UpdateUI();

        // When returning to replay a stage, the last played stage is selected again. The flag is
        // cleared even when the stored index is negative, so the reselect is tried at most once.
        if (B1GlobalStaticValue.AdvModeReplayStage)
        {
            if (B1GlobalStaticValue.ConquestModeLastPlayStageIndex >= 0)
            {
                // The tiny WaitForSeconds delay pushes the click to a later frame, after Enter and
                // UpdateUI have finished.
                B1LobbyManager.Instance.StartCoroutine(DelayStageSlotSelect(0.0001f, B1GlobalStaticValue.ConquestModeLastPlayStageIndex));
            }

            B1GlobalStaticValue.AdvModeReplayStage = false;
        }
    }

    /// <summary>
    /// This calls the index overload of OnClickStageSlot, so a replayed stage goes through the same
    /// checks and click sound as a manual tap.
    /// </summary>
    public IEnumerator DelayStageSlotSelect(float delay, int conquestStageIndex)
    {
        yield return new WaitForSeconds(delay);
        OnClickStageSlot(conquestStageIndex);
    }
    
	public override void Leave()
	{
		if (_LobbyHomeButtomMenuVisible)
		{
			var panel = B1LobbyManager.Instance.GetPanel("Bottom_Menu");
			panel.IsVisible = true;
        }

		if (_LobbyHomeVisible)
		{
			var home = B1LobbyManager.Instance.GetPanel("Home");
			home.IsVisible = true;
		}
	}

	public override void Pause(bool invisible = false) { }

    /// <summary>
    /// A caller can set this flag so that the next Resume rebuilds the list once. Resume clears the
    /// flag before it rebuilds.
    /// </summary>
    public void SetNeedUpdateUI(bool updateUI) { _needUpdateUI = updateUI; }
    public bool GetNeedUpdateUI() { return _needUpdateUI; }

    public override void Resume()
    {
        if (GetNeedUpdateUI())
        {
            SetNeedUpdateUI(false);
            UpdateUI();
        }
    }

    public override void UpdateUI()
	{
		// The unbiased local time is converted to UTC ticks before it is passed to the reset
		// check.
		var now = UnbiasedTime.Instance.Now();

        // 정각이 지났을 때
        if (MonoSingleton<B1GameClient>.Instance.ConquestMode.UpdateResetTime(now.ToUniversalTime().Ticks))
        {
            // 서버 GameClient 데이터 Save
            MonoSingleton<B1GameClient>.Instance.Save();
        }
        else if (MonoSingleton<B1GameClient>.Instance.ConquestMode.BuildMainRewardDropTable(true))
        {
            // 서버 GameClient 데이터 Save
            MonoSingleton<B1GameClient>.Instance.Save();
        }

        RefreshStageList();
	}

	/// <summary>
	/// Frame deltas are accumulated. When the total reaches one second, it is set to zero rather
	/// than reduced by one, so the overshoot is dropped. For example, 1.03 becomes 0, not 0.03.
	/// </summary>
	public override void Update()
	{
		_timeAccumSec += Time.deltaTime;

		if (_timeAccumSec >= 1.0f)
		{
			_timeAccumSec = 0;

			var utcNowTicks = UnbiasedTime.Instance.UtcNow().Ticks;
			// Remaining seconds until the conquest-mode reset, computed from the current UTC ticks
			// and also kept in _remainTimeSec.
			_remainTimeSec = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetResetRemainTimeSec(utcNowTicks);
			string title = B1DataNodeHelper.GetSystemMessage(1231u);
			string resetStageMSgFormat = B1GlobalHelper.SecondsToTimeString(_remainTimeSec);
			_identity.ResetTimeDescLabel.Text = B1StringHelper.StrBuilder.Append(title).Append(resetStageMSgFormat).ToString();

			// Once the countdown reaches zero or below, a notice is shown and UpdateUI runs so
			// that the data reset and the list refresh are applied.
			if (_remainTimeSec <= 0L)
			{
				string menuTitle = B1DataNodeHelper.GetSystemMessage(713u);
				string menuReason = B1DataNodeHelper.GetSystemMessage(1232u);
				string btnText = B1DataNodeHelper.GetSystemMessage(103u);
				B1LobbyManager.Instance.OpenPopupNoticeOkOnly(menuTitle, menuReason, btnText);
				UpdateUI();
			}
		}
	}

	public void OnClickClose()
	{
		B1SoundManager.Instance.PlaySound("UIButton");

		B1LobbyManager.Instance.ClosePopup(PopupName);
	}

	/// <summary>
	/// Builds the indices 0 to dataStageCount-1 for stages that have data. If the table defines
	/// more stages, one extra index equal to dataStageCount is appended for the next stage. For
	/// example, with 3 data stages and 10 table stages the list is [0,1,2,3].
	/// </summary>
	private void RefreshStageList()
	{
		// 아직 identity 설정이 안 됨
		if (_identity == null)
			return;

		List<int> indexList = new List<int>();
		int dataStageCount = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageDataCount();
		for (var i = 0; i < dataStageCount; i++)
		{
			indexList.Add(i);
		}

		int conquestModeStageCount = B1DataNodeHelper.GetConquestModeTableStageCount();
		if (dataStageCount < conquestModeStageCount) //trial
			indexList.Add(indexList.Count);//시작 데이터 추가

		// The list scrolls back to the top before it is re-virtualized with the new indices.
		_identity.StageScrollPanel.ScrollToTop();
		_identity.StageScrollPanel.Virtualize(indexList);
	}

	/// <summary>
	/// Checks run in this order: the previous stage's clear count (skipped for index 0), then the
	/// stage's open condition, then GetStageClear on the previous stage. Each failed check shows a
	/// notice and returns. When cheats are enabled, every check is skipped.
	/// </summary>
	public void OnClickStageSlot(int conquestStageIndex)
	{
        B1SoundManager.Instance.PlaySound("UIButton");

        bool stageOpen = MonoSingleton<B1GameClient>.Instance.ConquestMode.IsOpenedStage(conquestStageIndex);
		bool isPreStageClear = (conquestStageIndex == 0) ||
								(MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageClearCount((conquestStageIndex - 1)) >= 1);
		
		if (!isPreStageClear && MonoSingleton<B1GameClient>.Instance.IsCheatEnabled() == false)
		{
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(
				B1DataNodeHelper.GetSystemMessage(710u),
				B1DataNodeHelper.GetSystemMessage(893u),
				B1DataNodeHelper.GetSystemMessage(103u));
			return;
		}
		
		if (MonoSingleton<B1GameClient>.Instance.IsCheatEnabled() == false)
		{
			if (!stageOpen)
			{
				var stageNode = B1DataNodeHelper.GetConquestModeTableStageNode(conquestStageIndex);
				int moveAreaIndex = B1DataNodeHelper.GetConquestModeTableOpenConditionAdvModeClearAreaIndex(stageNode);
				int moveStageIndex = B1DataNodeHelper.GetConquestModeTableOpenConditionAdvModeClearStageIndex(stageNode);
				string msgFormat = B1DataNodeHelper.GetSystemMessage(1209u);
				// The zero-based area and stage indices are shown one-based. For example, area 1
				// and stage 4 read as "2 - 5".
				string needStageDesc = B1StringHelper.StrBuilder.Append(moveAreaIndex + 1).Append(" - ").Append(moveStageIndex + 1).ToString();
				string desc = B1GlobalHelper.HandleFormat(msgFormat, needStageDesc);
				B1LobbyManager.Instance.OpenPopupNoticeOkOnly(
								B1DataNodeHelper.GetSystemMessage(812u),
								desc,
								B1DataNodeHelper.GetSystemMessage(103u));
				return;
			}

			if (conquestStageIndex >= 1)
			{
				bool preStageClear = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageClear((conquestStageIndex - 1));
				if (!preStageClear)
				{
					var message = B1DataNodeHelper.GetSystemMessage(893u);
					B1LobbyManager.Instance.OpenPopupNoticeOkOnly(
						B1DataNodeHelper.GetSystemMessage(812u),
						message,
						B1DataNodeHelper.GetSystemMessage(103u));
					return;
				}
			}
		}

        // The ready popup is fetched before it is opened, and the stage index is set only after
        // OpenPopup has run.
        B1PopupConquestModeGameReady popup = B1LobbyManager.Instance.GetPopup("Popup_ConquestModeGameReady") as B1PopupConquestModeGameReady;
        B1LobbyManager.Instance.OpenPopup("Popup_ConquestModeGameReady");
        popup.SetCurrentStage(conquestStageIndex);
    }

	/// <summary>
	/// Applies the same checks as the index overload, but reads the stage index from the clicked
	/// slot's B1UIConquestStageSlotIdentity component.
	/// </summary>
	public void OnClickStageSlot(dfControl control)
	{
		B1SoundManager.Instance.PlaySound("UIButton");

		var identity = control.GetComponent<B1UIConquestStageSlotIdentity>();
		bool stageOpen = MonoSingleton<B1GameClient>.Instance.ConquestMode.IsOpenedStage(identity.ConquestStageIndex);
		bool isPreStageClear = (identity.ConquestStageIndex == 0) ||
								(MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageClearCount((identity.ConquestStageIndex - 1)) >= 1);

		if (!isPreStageClear && MonoSingleton<B1GameClient>.Instance.IsCheatEnabled() == false)
		{
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(
				B1DataNodeHelper.GetSystemMessage(710u),
				B1DataNodeHelper.GetSystemMessage(893u),
				B1DataNodeHelper.GetSystemMessage(103u));
			return;
		}

		if (MonoSingleton<B1GameClient>.Instance.IsCheatEnabled() == false)
		{
			if (!stageOpen)
			{
				var stageNode = B1DataNodeHelper.GetConquestModeTableStageNode(identity.ConquestStageIndex);
				int moveAreaIndex = B1DataNodeHelper.GetConquestModeTableOpenConditionAdvModeClearAreaIndex(stageNode);
				int moveStageIndex = B1DataNodeHelper.GetConquestModeTableOpenConditionAdvModeClearStageIndex(stageNode);
				string msgFormat = B1DataNodeHelper.GetSystemMessage(1209u);
				string needStageDesc = B1StringHelper.StrBuilder.Append(moveAreaIndex + 1).Append(" - ").Append(moveStageIndex + 1).ToString();
				string desc = B1GlobalHelper.HandleFormat(msgFormat, needStageDesc);
				B1LobbyManager.Instance.OpenPopupNoticeOkOnly(
								B1DataNodeHelper.GetSystemMessage(812u),
								desc,
								B1DataNodeHelper.GetSystemMessage(103u));
				return;
			}

			if (identity.ConquestStageIndex >= 1)
			{
				bool preStageClear = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageClear((identity.ConquestStageIndex - 1));
				if (!preStageClear)
				{
					var message = B1DataNodeHelper.GetSystemMessage(893u);
					B1LobbyManager.Instance.OpenPopupNoticeOkOnly(
						B1DataNodeHelper.GetSystemMessage(812u),
						message,
						B1DataNodeHelper.GetSystemMessage(103u));
					return;
				}
			}
		}

		B1PopupConquestModeGameReady popup = B1LobbyManager.Instance.GetPopup("Popup_ConquestModeGameReady") as B1PopupConquestModeGameReady;
		B1LobbyManager.Instance.OpenPopup("Popup_ConquestModeGameReady");
		popup.SetCurrentStage(identity.ConquestStageIndex);
	}

	private dfPanel _popupPanel;
	private B1UIPopupConquestModeIdentity _identity;
	/// <summary>
	/// Set in Enter and read in Leave, so Leave only re-shows panels that were visible before.
	/// </summary>
	private bool _LobbyHomeButtomMenuVisible;
	private bool _LobbyHomeVisible;
	/// <summary>
	/// Last remaining-seconds value computed by Update; zero or below triggers the reset notice.
	/// </summary>
	private long _remainTimeSec = 0L;
	private float _timeAccumSec = 0;
    
    bool _needUpdateUI = false;
}
