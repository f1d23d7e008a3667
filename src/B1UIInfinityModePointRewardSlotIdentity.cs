/*
 * Draws one row of the infinite-mode score reward list, bound by a virtual scroll list that hands
 * it a (reward index, is-my-rank) pair. The my-rank row shows the player's best score on a
 * highlight colour. Other rows show a goal score, its cash reward and a claim button whose state
 * depends on the best score and on whether the reward was already taken. The stored index is what
 * a claim click forwards to the infinite-mode popup.
 */
using System.Collections.Generic;

public class B1UIInfinityModePointRewardSlotIdentity : UnityEngine.MonoBehaviour, IDFVirtualScrollingTile
{
    /// <summary>
    /// Filled in Awake from this object's own dfControl and hidden from the inspector.
    /// </summary>
    [UnityEngine.HideInInspector]
    public dfControl Panel;

    public dfLabel GoalTitleLabel;
    public dfLabel ScoreLabel;
    public dfLabel RewardLabel;
    public dfControl RewardCheck;
    public dfButton RewardBtn;

    private const string NORank = "-";
    /// <summary>
    /// -1 means no row has been bound yet, and OnClickRewardObtain ignores clicks while it is
    /// negative. The my-rank row stores its index too.
    /// </summary>
    private int _curScoreRewardIndex = -1;

    void Awake()
    {
        Panel = B1ObjectHelper.GetSafeComponent<dfControl>(this);
    }

    public dfControl GetDfPanel()
    {
        return Panel;
    }

    public int VirtualScrollItemIndex { get; set; }
    public void OnScrollPanelItemVirtualize(object backingListItem)
    {
        // Unboxing needs the item to be exactly a KeyValuePair<int, bool>, and any other type
        // throws.
        KeyValuePair<int, bool> kv = (KeyValuePair<int, bool>)backingListItem;
        this.UpdateUI(kv.Key, kv.Value);
    }

    public void UpdateUI(int rewardIndex, bool isMyRank)
    {
        _curScoreRewardIndex = rewardIndex;

        if (isMyRank)
        {
            (Panel as dfSprite).Color = B1GlobalStaticValue.ItemColor5;
            GoalTitleLabel.Text = B1DataNodeHelper.GetSystemMessage(1381);

            int bestScore = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetBestGameScore();
            string point = B1DataNodeHelper.GetSystemMessage(1174);
            ScoreLabel.Text = B1StringHelper.StrBuilder.Append(bestScore).Append(point).ToString();
            // The my-rank row hides the claim button and does not touch RewardCheck, so
            // RewardCheck keeps its state from the tile's previous binding.
            RewardBtn.IsVisible = false;
        }
        else
        {
            (Panel as dfSprite).Color = UnityEngine.Color.white;

            int[] goalScoreList = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetGoalScoreList();
            int[] goalScoreRewardCashList = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetGoalScoreRewardCashList();
            // Both guards return after the colour is set, leaving the labels and button with the
            // previous row's values.
            if (rewardIndex >= goalScoreList.Length)
            {
                B1DebugHelper.LogError("rewardIndex >= goalScoreList.Length");
                return;
            }

            if (goalScoreList.Length != goalScoreRewardCashList.Length)
            {
                B1DebugHelper.LogError("goalScoreList.Length != goalScoreRewardCashList.Length");
                return;
            }

            int goalScore = goalScoreList[rewardIndex];
            int goalScoreRewardCash = goalScoreRewardCashList[rewardIndex];
            // The cash reward at the same index as the goal score, which is why the two lists must
            // be the same length.
            RewardLabel.Text = goalScoreRewardCash.ToString();

            GoalTitleLabel.Text = B1DataNodeHelper.GetSystemMessage(1382);
            string point = B1DataNodeHelper.GetSystemMessage(1174);
            ScoreLabel.Text = B1StringHelper.StrBuilder.Append(goalScore).Append(point).ToString();

            int bestScore = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetBestGameScore();

            RewardBtn.IsVisible = true;
            // There are three states. Goal reached and claimed gives a disabled button with the
            // check shown. Goal reached and unclaimed gives an enabled button. Goal not reached
            // gives a disabled button without the check. For example, goal 5000, best 6200 and not
            // claimed gives an enabled button.
            if (bestScore >= goalScore)
            {
                bool isAlreadyScoreReceiveReward = MonoSingleton<B1GameClient>.Instance.InfinityMode.IsScoreRewardAcquired(rewardIndex);
                if (isAlreadyScoreReceiveReward)
                {
                    RewardBtn.Disable();
                    RewardCheck.IsVisible = true;
                }
                else
                {
                    RewardBtn.Enable();
                    RewardCheck.IsVisible = false;
                }
            }
            else
            {
                RewardBtn.Disable();
                RewardCheck.IsVisible = false;
            }
        }
    }

    public void OnClickRewardObtain()
    {
        MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

        // A negative index means UpdateUI never ran, so the click only plays the sound.
        if (_curScoreRewardIndex >= 0)
        {
            B1PopupInfinityMode popup = B1LobbyManager.Instance.GetPopup("Popup_InfinityMode") as B1PopupInfinityMode;
            popup.OnClickScoreRewardObtain(_curScoreRewardIndex);
        }
    }
}
