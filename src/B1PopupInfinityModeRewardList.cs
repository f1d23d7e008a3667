/*
 * Lists the possible rewards of one infinity mode reward box table entry.
 * SetInfinityModeRewardBoxTableId is called by the reward box info popup or by clicking a box icon
 * here; it stores the table id and redraws. UpdateUI highlights the matching box icon and fills a
 * virtualized scroll list with one entry per child node of that box's table row.
 */
using System.Collections.Generic;
using UnityEngine;

public class B1PopupInfinityModeRewardList : B1PopupBase
{
    private B1UIPopupInfinityModeRewardListIdentity _identity;
    private uint _curInfinityModeRewardBoxTableId;
    private List<KeyValuePair<uint, int>> _rewardItemList = new List<KeyValuePair<uint, int>>(); 

    public B1PopupInfinityModeRewardList(string name) : base(name)
    {
    }

    public override void Enter()
    {
        if (_identity == null)
        {
            dfPanel panel = B1LobbyManager.Instance.GetPanel(PopupName);
            _identity = B1ObjectHelper.GetSafeComponent<B1UIPopupInfinityModeRewardListIdentity>(panel);
        }

        UpdateUI();
    }

    public override void Leave()
    {
        // Zero means no box, and UpdateUI returns early until a table id is set again.
        _curInfinityModeRewardBoxTableId = 0;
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

        if (_curInfinityModeRewardBoxTableId == 0u)
        {
            return;
        }

        for (int i = 0; i < _identity.RewardBoxIconList.Length; ++i)
        {
            // Focus markers are matched to table ids by position, so index i stands for id i+1.
            // For example, id 3 shows only the marker at index 2, and an id above the icon count
            // shows none.
            uint rewardBoxTableId = (uint) (i + 1);
            _identity.RewardBoxFocusList[i].IsVisible = (rewardBoxTableId == _curInfinityModeRewardBoxTableId);
        }

        B1DataNode infinityMdoeRewardBoxTableRewardBoxNode = B1DataNodeHelper.GetInfinityModeRewardBoxTableRewardBoxNode(B1DataNodeHelper.GetInfinityModeRewardBoxTable(), _curInfinityModeRewardBoxTableId);

        _rewardItemList.Clear();
        for (int i = 0; i < infinityMdoeRewardBoxTableRewardBoxNode.GetChildNodeCount(); ++i)
        {
            // Each entry pairs the table id with a child node index. A row with 3 children gives
            // (id, 0), (id, 1) and (id, 2).
            _rewardItemList.Add(new KeyValuePair<uint, int>(_curInfinityModeRewardBoxTableId, i));
        }
        // Scrolls back to the top before re-virtualizing, so a newly chosen box's list starts at
        // its first entry.
        _identity.rewardListScroll.ScrollToTop();
        _identity.rewardListScroll.Virtualize(_rewardItemList);
    }

    public override void Update()
    {
    }

    public void OnClickInfinityModeRewardBox(uint rewardBoxTableId)
    {
        MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
        SetInfinityModeRewardBoxTableId(rewardBoxTableId);
    }

    public void SetInfinityModeRewardBoxTableId(uint rewardBoxTableId)
    {
        _curInfinityModeRewardBoxTableId = rewardBoxTableId;

        UpdateUI();
    }

    public void OnClickClose()
    {
        MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

        B1LobbyManager.Instance.ClosePopup(PopupName, false);
    }
}
