/*
 * Drives the popup that details one infinity mode reward box, chosen by slot index through
 * SetInfinityModeRewardBoxIndex. UpdateUI reads the box state and the box's reward box table row,
 * then sets which buttons, labels and prices are visible. A locked box offers to start unlocking
 * unless another box is already unlocking, an unlocking box shows a countdown with ad and crystal
 * options, and any other state offers opening. While a box is unlocking, Update refreshes the
 * countdown once a second and calls UpdateUI again when time runs out. Button handlers send
 * requests to the game client, the ads manager or the Popup_InfinityMode popup, and refresh the UI
 * on success.
 */
using System.Collections;
using UnityEngine;

public class B1PopupInfinityModeRewardBoxInfo : B1PopupBase
{
    private B1UIPopupInfinityModeRewardBoxInfoIdentity _identity;
    /// <summary>
    /// Seconds of frame time added up since the last countdown tick in Update. It is reset on
    /// Enter, in UpdateUI and on each tick.
    /// </summary>
    private float _curRemainTimeAccum;

    /// <summary>
    /// Unlock duration from the current box's table row. UpdateUI reads it, and it is passed to
    /// GetRemainTimeSec both there and in Update.
    /// </summary>
    private int _curRewardBoxUnlockTimeSec;

    /// <summary>
    /// Slot index of the shown box. The value -1 means none, which makes UpdateUI return early.
    /// Leave sets it back to -1, so it has to be set again each time the popup is shown.
    /// </summary>
    private int _curInfinityModeRewardBoxIndex = -1;

    /// <summary>
    /// Open-now button text and seconds-per-crystal rate, cached by UpdateUI so Update can rebuild
    /// the crystal price without reading the table row again.
    /// </summary>
    private string _openNowString = string.Empty;
    private int _openNowSecPerCash;

    public B1PopupInfinityModeRewardBoxInfo(string name) : base(name)
    {
    }

    public override void Enter()
    {
        if (_identity == null)
        {
            dfPanel panel = B1LobbyManager.Instance.GetPanel(PopupName);
            _identity = B1ObjectHelper.GetSafeComponent<B1UIPopupInfinityModeRewardBoxInfoIdentity>(panel);
        }

        // Reset here as well, because UpdateUI returns before its own reset when no box index is
        // set.
        _curRemainTimeAccum = 0.0f;

        UpdateUI();
    }

    public override void Leave()
    {
        _curInfinityModeRewardBoxIndex = -1;
    }

    public override void Pause(bool invisible = false)
    {
    }

    public override void Resume()
    {
    }

    public override void UpdateUI()
    {
        // Both guards let Enter and SetInfinityModeRewardBoxIndex run in either order: whichever
        // runs second finds both the identity and the index in place and renders.
        if (_identity == null)
        {
            return;
        }

        if (_curInfinityModeRewardBoxIndex == -1)
        {
            return;
        }

        B1InfinityModeData.RewardBox rewardBox = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetRewardBox(_curInfinityModeRewardBoxIndex);
        B1InfinityModeData.RewardBox.RewardBoxState rewardBoxState = rewardBox.GetState();

        B1DataNode infinityMdoeRewardBoxTableRewardBoxNode = B1DataNodeHelper.GetInfinityModeRewardBoxTableRewardBoxNode(B1DataNodeHelper.GetInfinityModeRewardBoxTable(),
            rewardBox.rewardBoxTableId);

        _curRemainTimeAccum = 0.0f;

        // Caches the per-box values that the Lock branch and the countdown in Update both use.
        _curRewardBoxUnlockTimeSec = B1DataNodeHelper.GetInfinityModeRewardBoxTableUnlockTimeSec(infinityMdoeRewardBoxTableRewardBoxNode);
        _openNowString = B1DataNodeHelper.GetInfinityModeRewardBoxTableOpenNowName(infinityMdoeRewardBoxTableRewardBoxNode);
        _openNowSecPerCash = B1DataNodeHelper.GetInfinityModeRewardBoxTableOpenNowSecPerCash(infinityMdoeRewardBoxTableRewardBoxNode);

        string rewardBoxIconSpriteName = B1DataNodeHelper.GetInfinityModeRewardBoxTableIconName(infinityMdoeRewardBoxTableRewardBoxNode);
        _identity.RewardBoxIcon.SpriteName = rewardBoxIconSpriteName;

        uint infinityModeRewardBoxNameLinkId =
            B1DataNodeHelper.GetInfinityModeRewardBoxTableNameLinkID(infinityMdoeRewardBoxTableRewardBoxNode);
        string infinityModeRewardBoxName = B1DataNodeHelper.GetSystemMessage(infinityModeRewardBoxNameLinkId);

        _identity.RewardBoxNameLabel.Text = infinityModeRewardBoxName;

        // Cleared first so that only the Unlocking branch turns the once-a-second countdown in
        // Update back on.
        _needUpdateRemainTime = false;

        switch (rewardBoxState)
        {
            case B1InfinityModeData.RewardBox.RewardBoxState.Lock:
            {
                // 다른 보상상자가 opening 중인지 체크
                bool anotherRewardBoxUnlocking = false;
                // Scans every other slot and skips null boxes. The loop stops at the first box
                // found in the Unlocking state.
                for (int ii = 0; ii < MonoSingleton<B1GameClient>.Instance.InfinityMode.GetRewardBoxSlotMaxCount(); ++ii)
                {
                    if (ii == _curInfinityModeRewardBoxIndex)
                    {
                        continue;
                    }

                    B1InfinityModeData.RewardBox anotherRewardBox = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetRewardBox(ii);
                    if (anotherRewardBox == null)
                    {
                        continue;
                    }

                    if (anotherRewardBox.GetState() == B1InfinityModeData.RewardBox.RewardBoxState.Unlocking)
                    {
                        anotherRewardBoxUnlocking = true;
                        break;
                    }
                }

                // When another box is unlocking, the unlock start button stays hidden. Only the
                // description and the open-now button are shown, and the price is computed by
                // CalcCrystalCount over this box's full unlock time, since its countdown has not
                // begun.
                if (anotherRewardBoxUnlocking)
                {
                    _identity.RemainTimePanel.IsVisible = false;
                    _identity.ReduceTimeBtn.IsVisible = false;

                    _identity.UnlockStartOrOpenBtn.IsVisible = false;
                    string description = B1DataNodeHelper.GetInfinityModeRewardBoxTableAnotherBoxUnlockingDesc(infinityMdoeRewardBoxTableRewardBoxNode);
                    _identity.DescLabel.IsVisible = true;
                    _identity.DescLabel.Text = description;

                    string openNowString = B1DataNodeHelper.GetInfinityModeRewardBoxTableOpenNowName(infinityMdoeRewardBoxTableRewardBoxNode);
                    int openNowSecPerCash = B1DataNodeHelper.GetInfinityModeRewardBoxTableOpenNowSecPerCash(infinityMdoeRewardBoxTableRewardBoxNode);
                    int openNowCrystalCount = MonoSingleton<B1GameClient>.Instance.InfinityMode.CalcCrystalCount(
                        Mathf.CeilToInt(_curRewardBoxUnlockTimeSec),
                        openNowSecPerCash);
                    _identity.OpenNowBtn.IsVisible = true;
                    _identity.OpenNowBtnLabel.Text = B1StringHelper.StrBuilder.Append(openNowString)
                        .Append("\n[sprite icon_key]")
                        .Append(openNowCrystalCount).ToString();
                }
                else
                {
                    // With no other box unlocking, only the unlock start button is shown, labeled
                    // with its name and the unlock duration.
                    _identity.DescLabel.IsVisible = false;
                    _identity.RemainTimePanel.IsVisible = false;

                    _identity.OpenNowBtn.IsVisible = false;

                    _identity.ReduceTimeBtn.IsVisible = false;

                    _identity.UnlockStartOrOpenBtn.IsVisible = true;

                    uint unlockStartNameLinkId = B1DataNodeHelper.GetInfinityModeRewardBoxTableUnlockStartNameLinkID(infinityMdoeRewardBoxTableRewardBoxNode);
                    string unlockStartName = B1DataNodeHelper.GetSystemMessage(unlockStartNameLinkId);
                    // closingSec holds whole hours and closingMin the leftover minutes. An unlock
                    // time of 5400 gives 1 and 30, so the hours form is shown with 1. A time of
                    // 1800 gives 0 and 30, so the minutes form is shown with 30. Minutes beyond a
                    // whole hour never appear in the label.
                    int closingSec = _curRewardBoxUnlockTimeSec / 3600;
                    int closingMin = _curRewardBoxUnlockTimeSec % 3600 / 60;

                    if (closingSec >= 1)
                    {
                        string closingTimeHour = B1DataNodeHelper.GetSystemMessage(1239);
                        _identity.UnlockStartOrOpenBtnLabel.Text = B1StringHelper.StrBuilder.Append(unlockStartName)
                            .Append("\n[sprite Icon_Clock]")
                            .Append(closingSec)
                            .Append(closingTimeHour).ToString();
                    }
                    else
                    {
                        string closingTimeMin = B1DataNodeHelper.GetSystemMessage(1214);
                        _identity.UnlockStartOrOpenBtnLabel.Text = B1StringHelper.StrBuilder.Append(unlockStartName)
                            .Append("\n[sprite Icon_Clock]")
                            .Append(closingMin)
                            .Append(closingTimeMin).ToString();
                    }
                }

                break;
            }
            case B1InfinityModeData.RewardBox.RewardBoxState.Unlocking:
            {
                _curRemainTimeAccum = 0.0f;

                _identity.RemainTimePanel.IsVisible = true;
                _identity.ReduceTimeBtn.IsVisible = true;

                _identity.UnlockStartOrOpenBtn.IsVisible = false;

                string description = B1DataNodeHelper.GetInfinityModeRewardBoxTableUnlockingTimeDesc(infinityMdoeRewardBoxTableRewardBoxNode);
                _identity.DescLabel.IsVisible = true;
                _identity.DescLabel.Text = description;

                // Remaining seconds come from the box, the current UnbiasedTime UTC ticks and the
                // table's unlock duration.
                long remainTimeSec = rewardBox.GetRemainTimeSec(UnbiasedTime.Instance.UtcNow().Ticks, _curRewardBoxUnlockTimeSec);
                int adsReduceTimeSec = B1DataNodeHelper.GetInfinityModeRewardBoxTableAdsReduceTimeSec(infinityMdoeRewardBoxTableRewardBoxNode);
                // If the ad reduction covers all of the remaining time, the ad button shows the
                // open-by-ads text; otherwise it shows the reduce-time text. With a reduction of
                // 1800 and 1200 seconds left, the open-by-ads text is shown.
                if (remainTimeSec <= adsReduceTimeSec)
                {
                    string str = B1DataNodeHelper.GetInfinityModeRewardBoxTableOpenNowByAdsDesc(infinityMdoeRewardBoxTableRewardBoxNode);
                    _identity.ReduceTimeBtnLabel.Text = str;
                }
                else
                {
                    string str = B1DataNodeHelper.GetInfinityModeRewardBoxTableUnlockTimeReduceByAdsDesc(infinityMdoeRewardBoxTableRewardBoxNode);
                    _identity.ReduceTimeBtnLabel.Text = str;
                }

                string remainTimeSecString = B1GlobalHelper.SecondsToTimeString(remainTimeSec);
                _identity.RemainTimeLabel.Text = remainTimeSecString;

                _identity.OpenNowBtn.IsVisible = true;
                int openNowSecPerCash = B1DataNodeHelper.GetInfinityModeRewardBoxTableOpenNowSecPerCash(infinityMdoeRewardBoxTableRewardBoxNode);
                // The crystal price covers only the remaining seconds, so it falls as the
                // countdown runs, and Update recomputes it on each tick.
                int openNowCrystalCount = MonoSingleton<B1GameClient>.Instance.InfinityMode.CalcCrystalCount((int) remainTimeSec, openNowSecPerCash);
                _identity.OpenNowBtnLabel.Text = B1StringHelper.StrBuilder.Append(_openNowString)
                    .Append("\n[sprite icon_key]")
                    .Append(openNowCrystalCount).ToString();

                _needUpdateRemainTime = true;

                break;
            }
            // Any other state, such as Unlocked, shows only the open button.
            default:
            {
                _identity.DescLabel.IsVisible = false;
                _identity.RemainTimePanel.IsVisible = false;

                _identity.OpenNowBtn.IsVisible = false;

                _identity.ReduceTimeBtn.IsVisible = false;

                _identity.UnlockStartOrOpenBtn.IsVisible = true;

                string openName = B1DataNodeHelper.GetInfinityModeRewardBoxTableOpenName(infinityMdoeRewardBoxTableRewardBoxNode);
                _identity.UnlockStartOrOpenBtnLabel.Text = openName;

                break;
            }
        }
    }
    
    /// <summary>
    /// Set by UpdateUI only for an unlocking box, and it gates all of the work in Update.
    /// </summary>
    private bool _needUpdateRemainTime;

    /// <summary>
    /// Last crystal price written by Update, so the open-now label is rebuilt only when the price
    /// changes.
    /// </summary>
    private int _lastCrystalCount;
    public override void Update()
    {
        if(_needUpdateRemainTime)
        {
            _curRemainTimeAccum += Time.deltaTime;
            // Ticks at most once per second of frame time. Because the sum is reset to zero rather
            // than reduced by one, any fraction above one second is dropped.
            if (_curRemainTimeAccum >= 1.0f)
            {
                _curRemainTimeAccum = 0.0f;

                B1InfinityModeData.RewardBox curRewardBox = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetRewardBox(_curInfinityModeRewardBoxIndex);
                if (curRewardBox != null)
                {
                    long remainTimeSec = curRewardBox.GetRemainTimeSec(UnbiasedTime.Instance.UtcNow().Ticks, _curRewardBoxUnlockTimeSec);
                    // Once time runs out, UpdateUI re-reads the box state and redraws. This stops
                    // the countdown unless the box still reports Unlocking.
                    if (remainTimeSec <= 0)
                    {
                        UpdateUI();
                        return;
                    }

                    string remainTimeSecString = B1GlobalHelper.SecondsToTimeString(remainTimeSec);
                    _identity.RemainTimeLabel.Text = remainTimeSecString;

                    int openNowCrystalCount = MonoSingleton<B1GameClient>.Instance.InfinityMode.CalcCrystalCount(
                        Mathf.CeilToInt(remainTimeSec),
                        _openNowSecPerCash);

                    if (openNowCrystalCount != _lastCrystalCount)
                    {
                        _identity.OpenNowBtnLabel.Text = B1StringHelper.StrBuilder.Append(_openNowString)
                            .Append("\n[sprite icon_key]")
                            .Append(openNowCrystalCount).ToString();
                        _lastCrystalCount = openNowCrystalCount;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores the slot index and renders right away, provided Enter has already found the UI
    /// identity; otherwise Enter renders later.
    /// </summary>
    public void SetInfinityModeRewardBoxIndex(int index)
    {
        _curInfinityModeRewardBoxIndex = index;

        UpdateUI();
    }

    public void OnClickRewardList()
    {
        MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

        // With no chosen box there is no table id to pass to the list.
        if (_curInfinityModeRewardBoxIndex == -1)
        {
            return;
        }

        // The reward list panel is created on first use. The prefab is loaded from Resources,
        // hidden and passed through ResolutionPerform, then added to the popup screen panel and
        // registered under its name, and opening is left to a coroutine.
        if (B1LobbyManager.Instance.GetPanel("Popup_InfinityModeRewardList") == null)
        {
            dfGUIManager popupGUIManager = B1LobbyManager.Instance.GetPopupGUIManager().GetComponent<dfGUIManager>();
            GameObject popupPrefab = Resources.Load("Prefabs/Popup_InfinityModeRewardList") as GameObject;
            dfControl popupPrefabControl = popupPrefab.GetComponent<dfControl>();
            popupPrefabControl.IsVisible = false;
            popupGUIManager.ResolutionPerform(popupPrefabControl);
            popupPrefabControl = B1LobbyManager.Instance.GetPopupGameScreenPanel().AddPrefab(popupPrefab);
            popupPrefabControl.RelativePosition = Vector3.zero;
            B1LobbyManager.Instance.AddPopupPanel("Popup_InfinityModeRewardList", popupPrefabControl as dfPanel);
            B1LobbyManager.Instance.StartCoroutine(DelayOpenRewardList());
        }
        else
        {
            // If the panel already exists, it is opened at once and pointed at this box's table
            // id.
            B1LobbyManager.Instance.OpenPopup("Popup_InfinityModeRewardList", false);
            B1PopupInfinityModeRewardList popupInfinityModeRewardList = B1LobbyManager.Instance.GetPopup("Popup_InfinityModeRewardList") as B1PopupInfinityModeRewardList;
            B1InfinityModeData.RewardBox rewardBox = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetRewardBox(_curInfinityModeRewardBoxIndex);
            popupInfinityModeRewardList.SetInfinityModeRewardBoxTableId(rewardBox.rewardBoxTableId);
        }
    }

    /// <summary>
    /// yield return null resumes on the next frame, so the new panel is opened (with true as the
    /// second argument) and given the box's table id one frame after it was added and registered.
    /// </summary>
    IEnumerator DelayOpenRewardList()
    {
        yield return null;
        
        B1LobbyManager.Instance.OpenPopup("Popup_InfinityModeRewardList", true);
        
        var popupInfinityModeRewardList = B1LobbyManager.Instance.GetPopup("Popup_InfinityModeRewardList") as B1PopupInfinityModeRewardList;
        var rewardBox = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetRewardBox(_curInfinityModeRewardBoxIndex);
        popupInfinityModeRewardList.SetInfinityModeRewardBoxTableId(rewardBox.rewardBoxTableId);
    }

    /// <summary>
    /// Acts by state. Lock sends an unlock start request, and Unlocked hands the opening to the
    /// Popup_InfinityMode popup and closes this one. Other states do nothing.
    /// </summary>
    public void OnClickUnlockStartOrOpen()
    {
        MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
        B1InfinityModeData.RewardBox rewardBox = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetRewardBox(_curInfinityModeRewardBoxIndex);
        B1InfinityModeData.RewardBox.RewardBoxState state = rewardBox.GetState();
        if (state == B1InfinityModeData.RewardBox.RewardBoxState.Lock)
        {
            // The loading indicator and the popup input block stay on until the server callback,
            // which clears both before it handles the result.
            B1LobbyManager.Instance.LoadingActive(true);
            B1LobbyManager.Instance.PopupEventBlock(true);
            MonoSingleton<B1GameClient>.Instance.TryInfinityModeRewardBoxUnlockStart(
                _curInfinityModeRewardBoxIndex, result =>
                {
                    B1LobbyManager.Instance.LoadingActive(false);
                    B1LobbyManager.Instance.PopupEventBlock(false);
                    if (result == B1GameResultCode.Success)
                    {
                        // On success, both this popup and the Popup_InfinityMode popup redraw,
                        // since the box state shown in each has changed.
                        UpdateUI();

                        B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
                        popupInfinityMode.UpdateUI();
                    }
                    else if (result == B1GameResultCode.NetworkError)
                    {
                        // A network error offers a retry that runs this handler again from the
                        // start, including the state check.
                        B1LobbyManager.Instance.OpenPopupNotice(result, OnClickUnlockStartOrOpen, null);
                    }
                    else
                    {
                        B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
                    }
                });
        }
        else if (state == B1InfinityModeData.RewardBox.RewardBoxState.Unlocked)
        {
            B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
            popupInfinityMode.OnClickRewardBoxOpenBtn(_curInfinityModeRewardBoxIndex);
            B1LobbyManager.Instance.ClosePopup(PopupName, false);
        }
    }

    /// <summary>
    /// Shows an ad first. Only a Finished result goes on to ask the server to shorten the unlock;
    /// Skipped and Failed are only logged.
    /// </summary>
    public void OnClickReduceTime()
    {
        MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
        
        B1LobbyManager.Instance.LoadingActive(true);
        B1LobbyManager.Instance.PopupEventBlock(true);
        
        MonoSingleton<B1AdsManager>.Instance.Show(result =>
        {
            B1LobbyManager.Instance.LoadingActive(false);
            B1LobbyManager.Instance.PopupEventBlock(false);
            
            switch (result)
            {
                case B1AdsManager.ShowResult.Finished:
                    B1DebugHelper.Log("Video completed. User rewarded " );
                    OnReduceTimeAdsFinished();
                    break;
                case B1AdsManager.ShowResult.Skipped:
                    B1DebugHelper.LogWarning("Video was skipped.");
                    break;
                case B1AdsManager.ShowResult.Failed:
                    B1DebugHelper.LogError("Video failed to show.");
                    break;
            }
        }, true);
    }

    /// <summary>
    /// Sends the reduce-time request for the current slot. A retry after a network error calls this
    /// method again, so the ad is not shown a second time.
    /// </summary>
    public void OnReduceTimeAdsFinished()
    {
        MonoSingleton<B1GameClient>.Instance.TryInfinityModeRewardBoxReduceTime(
            _curInfinityModeRewardBoxIndex, result =>
            {
                if (result == B1GameResultCode.Success)
                {
                    // On success, this popup redraws with the new remaining time, and the
                    // Popup_InfinityMode popup refreshes only this slot.
                    UpdateUI();
                    B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
                    popupInfinityMode.UpdateUIRewardBox(_curInfinityModeRewardBoxIndex);
                }
                else if (result == B1GameResultCode.NetworkError)
                {
                    B1LobbyManager.Instance.PopupEventBlock(false);
                    B1LobbyManager.Instance.OpenPopupNotice(result, OnReduceTimeAdsFinished, null);
                }
                else
                {
                    B1LobbyManager.Instance.PopupEventBlock(false);
                    B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
                }
            });
    }

    /// <summary>
    /// Opening with crystals is handled by the Popup_InfinityMode popup for this slot, and this
    /// popup stays open.
    /// </summary>
    public void OnClickOpenNow()
    {
        MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
        B1PopupInfinityMode popupInfinityMode = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
        popupInfinityMode.RewardBoxOpen(_curInfinityModeRewardBoxIndex);
    }

    public void OnClickClose()
    {
        MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
        B1LobbyManager.Instance.ClosePopup(PopupName, false);
    }
}
