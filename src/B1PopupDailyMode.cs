/*
 * Runs the daily-mode popup. Enter binds the UI identity once, resets the scroll and the day
 * selection, and then calls UpdateUI. UpdateUI draws the ticket count, three arcstone counts and
 * seven day tabs, then passes one (day, difficulty index) pair for each difficulty of the selected
 * day to a virtualized scroll list. Stage, tab and recharge buttons call back into this class.
 * Server requests block popup input and show loading until their callback arrives, and then they
 * either load GameScene, show a notice, offer a ticket purchase or set up a retry.
 * _currentSelectedDayOfWeek value -1 means "not chosen", and UpdateUI replaces it with today.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class B1PopupDailyMode : B1PopupBase
{
    /// <summary>
    /// Resolved from the lobby panel named PopupName on the first Enter; until then UpdateUI
    /// returns without doing anything.
    /// </summary>
    private B1UIPopupDailyModeIdentity _identity;
    /// <summary>
    /// Holds a System.DayOfWeek value, 0 for Sunday to 6 for Saturday, or -1 for not chosen.
    /// </summary>
    private int _currentSelectedDayOfWeek = -1;
    /// <summary>
    /// Set by OnClickBattleStart just before RequestStageStart, so a network-error retry sends the
    /// same difficulty again.
    /// </summary>
    private int _currentStageDifficultyIndex = -1;

    //비동기로 팝업 및 스테이지 목록 생성 처리를 위해서
    //현재 팝업에 출력할 데일리 모드 데이터 '요일'과 '난이도'의 조합 리스트를 저장하는 목록.
    private List<KeyValuePair<int, int>> _dailyStageIndexList = new List<KeyValuePair<int, int>>();

    public B1PopupDailyMode(string name)
        : base(name)
    {
    }

    public override void Enter()
    {
        // The identity is looked up only once, but the steps below run on every Enter.
        if (_identity == null)
        {
            var panel = B1LobbyManager.Instance.GetPanel(PopupName);
            _identity = panel.GetSafeComponent<B1UIPopupDailyModeIdentity>();
        }

        //팝업의 액티브가 풀리면서 스크롤 위치, 버튼 스테이지 리스트가 유지되지 않는데...
        //이하 코드 유지 처리.
        _identity.StageScrollPanel.Reset();
        //_identity 재생성 여부와 관계없이
        //팝업 액티브가 풀릴 경우 마지막 요일 선택을 초기화하지 않으면, 잘못된 리스트 딕셔너리 데이터를 보게 됨.
        //팝업 언로드하면 다른 팝업 및 기능의 메모리 사이즈가 부담되는 측면이 있으니...
        //꼭 필요한 시점이 아니라면 팝업 제거는 지양함.
        _currentSelectedDayOfWeek = -1;

        // Because the selection was just set to -1, this redraw always selects today's tab.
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
    }

    public override void UpdateUI()
    {
        if (_identity == null)
        {
            return;
        }

        // The cheat button exists in the popup but is shown only when the client reports cheats as
        // enabled.
        _identity.CheatClearBtn.IsVisible = B1GameClient.Instance.IsCheatEnabled();

        // Uses UnbiasedTime for the current time and passes its UTC ticks to UpdateResetTime.
        DateTime now = UnbiasedTime.Instance.Now();

        //데일리 모드의 '요일' 데이터를 다이렉트로 참조해서 계산한다.
        if (B1GameClient.Instance.DailyMode.UpdateResetTime(now.ToUniversalTime().Ticks))
        {
            //데일리 정보가 초기화되었으므로, 현재 선택한 데일리 모드 요일 데이터를 초기화함.
            _currentSelectedDayOfWeek = -1;
            // Saved only when UpdateResetTime reports that a reset happened, which is also the
            // only case here that clears the selection.
            B1GameClient.Instance.Save();
        }

        if (_currentSelectedDayOfWeek == -1)
        {
            // The DayOfWeek cast maps Sunday to 0 and Saturday to 6, the same range that
            // OnClickBattleStart checks.
            _currentSelectedDayOfWeek = (int)now.DayOfWeek;
        }

        var currDayDataNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(_currentSelectedDayOfWeek);
        // The difficulty node is chosen by player level, not by a tapped stage, and the ticket
        // total and arcstone item ids below are read from it.
        var currDayDifficultyDataNode = B1DataNodeHelper.GetDailyModeTableDayDifficultyNodeByPlayerLevel(currDayDataNode, B1GameClient.Instance.Player.GetLevel());

        int todayPlayTicket = B1GameClient.Instance.DailyMode.GetTodayPlayTicketCount();
        int todayFreePlayCount = B1DataNodeHelper.GetDailyModeTableDailyFreePlayCount(currDayDifficultyDataNode);
        // Example: 0 tickets out of 3 free plays shows the 0 in red and reveals the plus icon,
        // while 2 out of 3 shows plain "2/3".
        if (todayPlayTicket >= 1)
        {
            _identity.PlayCountLabel.Text = B1StringHelper.StrBuilder.Append(todayPlayTicket).Append("/").Append(todayFreePlayCount).ToString();
        }
        else
        {
            _identity.PlayCountLabel.Text = B1StringHelper.StrBuilder.Append("[color #ff0000]").Append(todayPlayTicket).Append("[/color]").Append("/").Append(todayFreePlayCount).ToString();
        }
        _identity.PlayCountPlusIcon.IsVisible = (todayPlayTicket <= 0);

        B1ItemData itemData = null;

        // The three arcstone counts use the same pattern: when no stackable item exists for the
        // table id, the label shows 0.
        uint itemTableId = B1DataNodeHelper.GetDailyModeTableArcstone1ItemTableId(currDayDifficultyDataNode);
        itemData = B1GameClient.Instance.ItemInven.GetStackableItemByTableId(itemTableId);
        int currItemHaveCount = 0;
        if (itemData != null)
            currItemHaveCount = itemData.GetStackCount();
        _identity.ArcStoneRedCountLabel.Text = currItemHaveCount.ToString();

        itemTableId = B1DataNodeHelper.GetDailyModeTableArcstone2ItemTableId(currDayDifficultyDataNode);
        itemData = B1GameClient.Instance.ItemInven.GetStackableItemByTableId(itemTableId);
        currItemHaveCount = 0;
        if (itemData != null)
            currItemHaveCount = itemData.GetStackCount();
        _identity.ArcStoneGreenCountLabel.Text = currItemHaveCount.ToString();

        itemTableId = B1DataNodeHelper.GetDailyModeTableArcstone3ItemTableId(currDayDifficultyDataNode);
        itemData = B1GameClient.Instance.ItemInven.GetStackableItemByTableId(itemTableId);
        currItemHaveCount = 0;
        if (itemData != null)
            currItemHaveCount = itemData.GetStackCount();
        _identity.ArcStonePurpleCountLabel.Text = currItemHaveCount.ToString();

        // The loop index is a table row, not a day value. Each tab's name and icon come from
        // difficulty 0 of that row, and the tab is highlighted only when the row's day value
        // equals the selection.
        for (int i = 0; i < 7; i++)
        {
            var dayDataNode = B1DataNodeHelper.GetDailyModeTableDayNode(i);
            var difficultDataNode = B1DataNodeHelper.GetDailyModeTableDayDifficultyNode(dayDataNode, 0);

            string dayName = B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetDailyModeTableDayNameLinkID(difficultDataNode));
            _identity.DayTabList[i].TabLabel.Text = dayName;

            string iconName = B1DataNodeHelper.GetDailyModeTableFirstRewardItemIconName(difficultDataNode);
            _identity.DayTabList[i].TabIcon.SpriteName = iconName;

            int dayOfWeek = B1DataNodeHelper.GetDailyModeTableDayOfWeek(dayDataNode);
            _identity.DayTabList[i].TabFG.IsVisible = (_currentSelectedDayOfWeek == dayOfWeek);
        }

        // The number of difficulties is the child count of the selected day's node.
        int p = currDayDataNode.GetChildNodeCount();

        //현재 요일에 해당하는 '난이도' 리스트를 구한다.
        _dailyStageIndexList.Clear();
        // Example: a day node with 4 children produces (day,0) through (day,3), and the scroll
        // panel builds one stage entry for each pair.
        for (int i = 0; i < p; i++)
        {
            _dailyStageIndexList.Add(new KeyValuePair<int, int>(_currentSelectedDayOfWeek, i));
        }

        //항상 최상단 스크롤
        _identity.StageScrollPanel.ScrollToTop();
        //비동기로 딕셔너리 기반해서 팝업 스테이지 데이터 생성
        _identity.StageScrollPanel.Virtualize(_dailyStageIndexList);
    }

    public override void Update()
    {
    }

    //클래스의 팝업 창에서...해당 함수가 단순 호출되어버리면
    //재바인드 인식이 되지 않아서 버그가 남.
    //정확히는 ON_PRESS 방식에 문제가 있어서 우선 수정함.
    public void OnClickBattleStart(B1UIPopupDailyModeStageIdentity stageIdentity)
    {
        // The button sound plays before the checks, so a rejected stage still gives click
        // feedback.
        B1SoundManager.Instance.PlaySound("UIButton");

        // Only the difficulty index is taken from the stage. The day sent to the server is
        // _currentSelectedDayOfWeek, and the stage's own day only has to fall within 0 to 6.
        if (stageIdentity.dayOfWeek < 0 || stageIdentity.dayOfWeek > 6)
        {
            return;
        }

        if (stageIdentity.difficultyIndex < 0)
        {
            return;
        }

        _currentStageDifficultyIndex = stageIdentity.difficultyIndex;

        RequestStageStart();
    }

    /// <summary>
    /// Blocks popup input and shows loading for the length of the request.
    /// </summary>
    private void RequestStageStart()
    {
        B1LobbyManager.Instance.PopupTopEventBlock(true);
        B1LobbyManager.Instance.LoadingActive(true);
        B1GameClient.Instance.TryDailyModeStageStart(_currentSelectedDayOfWeek, _currentStageDifficultyIndex, (result) =>
        {
            // Both are undone before any branch runs, so every result leaves the popup usable
            // again, including the success path before the scene change.
            B1LobbyManager.Instance.PopupTopEventBlock(false);
            B1LobbyManager.Instance.LoadingActive(false);

            if (result == B1GameResultCode.Success)
            {
                B1LobbyManager.Instance.LoadingScreen.LoadingStart();

                // The gold buff and auto-battle settings are read at this moment and passed to the
                // scene bridge with the day and difficulty before the scene loads.
                bool goldBuffState = B1GameClient.Instance.Player.GetGoldBuffEnabled();
                bool isAutoBattle = B1OptionManager.Instance.GetAutoBattleEnabled();

                B1SceneDataBridge.Instance.DataToGameDailyMode(
                    _currentSelectedDayOfWeek,
                    _currentStageDifficultyIndex,
                    isAutoBattle,
                    goldBuffState
                    );

                // The coroutine runs on the lobby manager because this popup class is not a
                // MonoBehaviour and cannot start coroutines itself.
                B1LobbyManager.Instance.StartCoroutine(SceneChangeToGameScene());
            }
            else if (result == B1GameResultCode.DailyMode_NeedDailyReset)
            {
                B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.DailyMode_NeedDailyReset);

                // Clearing the selection makes the following UpdateUI reselect today with the
                // reset data.
                _currentSelectedDayOfWeek = -1;

                UpdateUI();
            }
            else if (result == B1GameResultCode.DailyMode_PlayTicketShortage)
            {
                var currDayDataNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(_currentSelectedDayOfWeek);
                var currDayDifficultyDataNode = B1DataNodeHelper.GetDailyModeTableDayDifficultyNodeByPlayerLevel(currDayDataNode, B1GameClient.Instance.Player.GetLevel());

                int todayClearCount = B1GameClient.Instance.DailyMode.GetTodayClearCount();
                int todayFreePlayCount = B1DataNodeHelper.GetDailyModeTableDailyFreePlayCount(currDayDifficultyDataNode);
                int[] playCashCountList = B1DataNodeHelper.GetDailyModeTablePlayCashCountList(currDayDifficultyDataNode);

                //todayClearCount: 오늘 갱신 클리어 수
                //todayFreePlayCount: 무료로 갱신 가능한 수
                //playCashCountList: 유료 갱신 가격 목록
                int currIndex = todayClearCount - todayFreePlayCount;

                // currIndex is today's clears minus free plays, the number of paid recharges
                // already used. Example: 5 clears, 3 free plays and prices [10,20,30] give index
                // 2, "1/3" and price 30. With 6 clears the index is 3, and the branch shows the
                // recharge-max notice instead.
                if (currIndex < playCashCountList.Length)
                {
                    // Counts the paid recharges left, this one included.
                    int currNumber = playCashCountList.Length - currIndex;
                    int maxNumber = playCashCountList.Length;
                    int currPrice = playCashCountList[currIndex];

                    string strTitle = B1DataNodeHelper.GetSystemMessage(812);    // Type 812: 티켓 충전
                    string strPrice = B1GlobalHelper.PriceString(currPrice, "cashpoint");
                    string strDescFormat = B1DataNodeHelper.GetDailyModeTablePlayTicketBuyDesc(currDayDifficultyDataNode);
                    string strDesc = B1GlobalHelper.HandleFormat(strDescFormat, new string[] { currNumber.ToString(), maxNumber.ToString() });

                    // Confirming sends the purchase through RequestBuyPlayTicket.
                    B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(strTitle, strDesc, strPrice, RequestBuyPlayTicket);
                }
                else
                {
                    B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.DailyMode_PlayTicketRechargeCountMax);
                }
            }
            else if (result == B1GameResultCode.DailyMode_NotDayOfWeek)
            {
                int goalDayOfWeek = (int)UnbiasedTime.Instance.Now().DayOfWeek;
                // A notice appears only when the selected day is not today. If the selection
                // already is today, this result shows nothing.
                if (_currentSelectedDayOfWeek != goalDayOfWeek)
                {
                    var currDayDataNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(goalDayOfWeek);
                    var currDayDifficultyDataNode = B1DataNodeHelper.GetDailyModeTableDayDifficultyNode(currDayDataNode, _currentStageDifficultyIndex);

                    uint dayNameLinkId = B1DataNodeHelper.GetDailyModeTableDayNameLinkID(currDayDifficultyDataNode);

                    string strTitle = B1DataNodeHelper.GetSystemMessage(812);    //Type 812: 티켓 충전
                    string strButton = B1DataNodeHelper.GetSystemMessage(103);   //Type 103: 확인
                    string strDesc = B1DataNodeHelper.GetSystemMessage(1235);    //Type 1235: 현재 선택한 던전은 수행 가능한 요일이 아닙니다.

                    B1LobbyManager.Instance.OpenPopupNoticeOkOnly(strTitle, strDesc, strButton);
                    return;
                }
            }
            else if (result == B1GameResultCode.NetworkError)
            {
                // The retry callback is RequestStageStart, which sends the stored day and
                // difficulty again.
                B1LobbyManager.Instance.OpenPopupNotice(result, RequestStageStart);
            }
            else
            {
                B1LobbyManager.Instance.OpenPopupNotice(result);
            }
        });
    }

    /// <summary>
    /// Waits briefly after the loading screen starts, then clears the input block and the loading
    /// indicator before the scene switch.
    /// </summary>
    public IEnumerator SceneChangeToGameScene()
    {
        yield return new UnityEngine.WaitForSeconds(0.01f);

        B1LobbyManager.Instance.PopupTopEventBlock(false);
        B1LobbyManager.Instance.LoadingActive(false);

        // LoadScene with its default single mode replaces the lobby scene.
        SceneManager.LoadScene("GameScene");
    }

    public void OnClickDayOfWeek(dfControl dayOfWeekTabControl)
    {
        //OnPress에 묶으니 다시 AnimeName이 돌아오지 않는다.
        //OnClick으로 완화 처리.
        //돌아오지 않는 다른 버튼 OnClick 함수들에서도 OnClick 처리함.
        B1SoundManager.Instance.PlaySound("UIButton");

        // The tab is found by comparing component references with DayTabList, so its row index,
        // not its label, decides the day.
        B1UIPopupdailyModeDayTabIdentity tabIdentity
            = dayOfWeekTabControl.GetComponent<B1UIPopupdailyModeDayTabIdentity>();

        //단순 비교 허점 보완, 아이덴티티 확보로 요일 인식.
        //루프를 통해서 데이터를 검색해 요일 구함.
        for (int i = 0; i < _identity.DayTabList.Length; i++)
        {
            if (_identity.DayTabList[i] == tabIdentity)
            {
                var dataNode = B1DataNodeHelper.GetDailyModeTableDayNode(i);
                int dayOfWeek = B1DataNodeHelper.GetDailyModeTableDayOfWeek(dataNode);
                // The popup redraws only when the day changes, so tapping the tab that is already
                // selected keeps the current list and scroll position.
                if (_currentSelectedDayOfWeek != dayOfWeek)
                {
                    _currentSelectedDayOfWeek = dayOfWeek;
                    UpdateUI();
                }
                break;
            }
        }
    }


    /// <summary>
    /// Buys one play ticket. On success or after a daily reset notice, UpdateUI redraws the ticket
    /// count; a network error offers this same method as the retry.
    /// </summary>
    public void RequestBuyPlayTicket()
    {
        B1LobbyManager.Instance.PopupTopEventBlock(true);
        B1LobbyManager.Instance.LoadingActive(true);
        B1GameClient.Instance.TryDailyModeBuyPlayTicket((result) =>
        {
            B1LobbyManager.Instance.PopupTopEventBlock(false);
            B1LobbyManager.Instance.LoadingActive(false);

            if (result == B1GameResultCode.Success)
            {
                UpdateUI();
            }
            else if (result == B1GameResultCode.DailyMode_NeedDailyReset)
            {
                B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.DailyMode_NeedDailyReset);

                UpdateUI();
            }
            else if (result == B1GameResultCode.NetworkError)
            {
                B1LobbyManager.Instance.OpenPopupNotice(result, RequestBuyPlayTicket);
            }
            else
            {
                B1LobbyManager.Instance.OpenPopupNotice(result);
            }
        });
    }

    public void OnClickPlayTicketRecharge()
    {
        //OnPress에 묶으니 다시 AnimeName이 돌아오지 않는다.
        //OnClick으로 완화 처리.
        //돌아오지 않는 다른 버튼 OnClick 함수들에서도 OnClick 처리함.
        B1SoundManager.Instance.PlaySound("UIButton");

        // With at least one ticket left, the recharge button does nothing.
        int todayPlayTicket = B1GameClient.Instance.DailyMode.GetTodayPlayTicketCount();
        if(todayPlayTicket >= 1)
        {
            return;
        }

        var now = UnbiasedTime.Instance.Now();
        int dayOfWeek = (int)now.DayOfWeek;
        // The price is looked up for today's day and the player's level, not for the selected tab.
        var currDayDataNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(dayOfWeek);
        int currStageDifficultyIndex = B1DataNodeHelper.GetDailyModeTableDayDifficultyIndexByPlayerLevel(currDayDataNode, B1GameClient.Instance.Player.GetLevel());
        var currDayDifficultyDataNode = B1DataNodeHelper.GetDailyModeTableDayDifficultyNodeByPlayerLevel(currDayDataNode, B1GameClient.Instance.Player.GetLevel());

        int todayClearCount = B1GameClient.Instance.DailyMode.GetTodayClearCount();
        int todayFreePlayCount = B1DataNodeHelper.GetDailyModeTableDailyFreePlayCount(currDayDifficultyDataNode);
        int[] playCashCountList = B1DataNodeHelper.GetDailyModeTablePlayCashCountList(currDayDifficultyDataNode);

        //todayClearCount: 오늘 갱신 클리어 수
        //todayFreePlayCount: 무료로 갱신 가능한 수
        //playCashCountList: 유료 갱신 가격 목록
        int currIndex = todayClearCount - todayFreePlayCount;

        // Uses the same currIndex calculation and price-list bounds as the ticket-shortage branch
        // of RequestStageStart.
        if (currIndex < playCashCountList.Length)
        {
            int currNumber = playCashCountList.Length - currIndex;
            int maxNumber = playCashCountList.Length;
            int currPrice = playCashCountList[currIndex];

            string strTitle = B1DataNodeHelper.GetSystemMessage(812);    // Type 812: 티켓 충전
            string strPrice = B1GlobalHelper.PriceString(currPrice, "cashpoint");
            string strDescFormat = B1DataNodeHelper.GetDailyModeTablePlayTicketBuyDesc(currDayDifficultyDataNode);
            string strDesc = B1GlobalHelper.HandleFormat(strDescFormat, new string[] { currNumber.ToString(), maxNumber.ToString() });

            B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(strTitle, strDesc, strPrice, RequestBuyPlayTicket);
        }
        else
        {
            B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.DailyMode_PlayTicketRechargeCountMax);
        }
    }

    public void OnClickClose()
    {
        //OnPress에 묶으니 다시 AnimeName이 돌아오지 않는다.
        //OnClick으로 완화 처리.
        //돌아오지 않는 다른 버튼 OnClick 함수들에서도 OnClick 처리함.
        B1SoundManager.Instance.PlaySound("UIButton");

        // Closing is handled by the lobby manager, using PopupName as the key.
        B1LobbyManager.Instance.ClosePopup(PopupName);
    }

    /// <summary>
    /// Reachable only when the cheat button is visible. It clears today's stage at the difficulty
    /// chosen by player level, whatever tab is selected.
    /// </summary>
    public void OnClickCheatClear()
    {
        B1LobbyManager.Instance.PopupTopEventBlock(true);
        B1LobbyManager.Instance.LoadingActive(true);

        DateTime now = UnbiasedTime.Instance.Now();
        int dayOfWeek = (int)now.DayOfWeek;
        var currDayDataNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(dayOfWeek);
        int currStageDifficultyIndex = B1DataNodeHelper.GetDailyModeTableDayDifficultyIndexByPlayerLevel(currDayDataNode, B1GameClient.Instance.Player.GetLevel());

        var dayDifficultyStageDataNode = B1DataNodeHelper.GetDailyModeTableDayDifficultyNodeByPlayerLevel(currDayDataNode, B1GameClient.Instance.Player.GetLevel());

        B1GameClient.Instance.TryDailyModeStageCheatClear(dayOfWeek, currStageDifficultyIndex, (result, items) =>
        {
            B1LobbyManager.Instance.PopupTopEventBlock(false);
            B1LobbyManager.Instance.LoadingActive(false);

            if (result == B1GameResultCode.Success)
            {
                // On success, both the popup and the lobby UI are redrawn.
                UpdateUI();
                B1LobbyManager.Instance.UpdateUILobby();
            }
            else if (result == B1GameResultCode.DailyMode_PlayTicketShortage)
            {
                int todayClearCount = B1GameClient.Instance.DailyMode.GetTodayClearCount();
                int todayFreePlayCount = B1DataNodeHelper.GetDailyModeTableDailyFreePlayCount(dayDifficultyStageDataNode);
                int[] playCashCountList = B1DataNodeHelper.GetDailyModeTablePlayCashCountList(dayDifficultyStageDataNode);

                //todayClearCount: 오늘 갱신 클리어 수
                //todayFreePlayCount: 무료로 갱신 가능한 수
                //playCashCountList: 유료 갱신 가격 목록
                int currIndex = todayClearCount - todayFreePlayCount;

                // Uses the same index and price rules as the other recharge prompts, with the node
                // captured before the request.
                if (currIndex < playCashCountList.Length)
                {
                    int currNumber = playCashCountList.Length - currIndex;
                    int maxNumber = playCashCountList.Length;
                    int currPrice = playCashCountList[currIndex];

                    string strTitle = B1DataNodeHelper.GetSystemMessage(812);    // Type 812: 티켓 충전
                    string strPrice = B1GlobalHelper.PriceString(currPrice, "cashpoint");
                    string strDescFormat = B1DataNodeHelper.GetDailyModeTablePlayTicketBuyDesc(dayDifficultyStageDataNode);
                    string strDesc = B1GlobalHelper.HandleFormat(strDescFormat, new string[] { currNumber.ToString(), maxNumber.ToString() });

                    B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(strTitle, strDesc, strPrice, RequestBuyPlayTicket);
                }
                else
                {
                    B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.DailyMode_PlayTicketRechargeCountMax);
                }
            }
            else if (result == B1GameResultCode.NetworkError)
            {
                // The retry calls this method again, which recomputes the day and difficulty at
                // the time of the retry.
                B1LobbyManager.Instance.OpenPopupNotice(result, OnClickCheatClear);
            }
            else
            {
                B1LobbyManager.Instance.OpenPopupNotice(result);
            }
        });
    }
}
