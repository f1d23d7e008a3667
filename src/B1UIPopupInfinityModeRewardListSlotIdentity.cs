/*
 * Fills one row of the infinite-mode reward box list. The virtual scroll list passes a (reward box
 * table id, type index) pair. UpdateUI looks up that type node and writes an icon and a
 * description in one of three formats: a count range picked by the player's best score, a grade
 * range for equipment, or a fixed count range.
 */
using UnityEngine;
using System.Collections.Generic;

public class B1UIPopupInfinityModeRewardListSlotIdentity : MonoBehaviour, IDFVirtualScrollingTile
{
    public dfControl panel;
	public dfSprite RewardIcon;
	public dfLabel RewardDesc;
	public dfSprite Focus;

	void Awake ()
    {
        // Caches this object's own dfControl so GetDfPanel can return it to the scroll list.
        panel = B1ObjectHelper.GetSafeComponent<dfControl>(this);

	}

    public dfControl GetDfPanel()
    {
        return panel;
    }

    public int VirtualScrollItemIndex { get; set; }
    public void OnScrollPanelItemVirtualize(object backingListItem)
    {
        // The list item must be a boxed KeyValuePair<uint, int>; otherwise the unboxing cast
        // throws.
        KeyValuePair<uint, int> kv = (KeyValuePair<uint, int>)backingListItem;
        this.UpdateUI(kv.Key, kv.Value);
    }

    public void UpdateUI(uint rewardBoxTableId, int rewardBoxTypeIndex)
    {
        B1DataNode rewardBoxNode = B1DataNodeHelper.GetInfinityModeRewardBoxTableRewardBoxNode(B1DataNodeHelper.GetInfinityModeRewardBoxTable(), rewardBoxTableId);
        // rewardBoxTypeIndex selects a child node by position within the reward box node.
        B1DataNode rewardBoxTypeNode = rewardBoxNode.GetNode(rewardBoxTypeIndex);
        bool isRankPointBaseReward = B1DataNodeHelper.GetInfinityModeRewardBoxTableIsRankPointBaseReward(rewardBoxTypeNode);
        if (isRankPointBaseReward)
        {
            uint rewardItemTableId = B1DataNodeHelper.GetInfinityModeRewardBoxTableRankPointRewardItemTableId(rewardBoxTypeNode);
            int[] startCountArray = B1DataNodeHelper.GetInfinityModeRewardBoxTableRankPointRewardItemStartCountList(rewardBoxTypeNode);
            int[] endCountArray = B1DataNodeHelper.GetInfinityModeRewardBoxTableRankPointRewardItemEndCountList(rewardBoxTypeNode);
            int[] rankPointArray = B1DataNodeHelper.GetInfinityModeRewardBoxTableRankPointRewardRankPointList(rewardBoxTypeNode);

            // curRankPointRewardInfoIndex
            int curRankPointRewardInfoIndex = 0;
            int bestScore = MonoSingleton<B1GameClient>.Instance.InfinityMode.GetBestGameScore();
            // Scans from the last threshold downward and keeps the first one the best score
            // reaches, which is the highest tier reached when thresholds ascend. With thresholds
            // [0, 1000, 5000] and a best score of 3200, the index is 1. If no threshold is
            // reached, index 0 is used.
            for (int i = rankPointArray.Length - 1; i >= 0; --i)
            {
                if (bestScore >= rankPointArray[i])
                {
                    curRankPointRewardInfoIndex = i;
                    break;
                }
            }
            // The start and end count arrays are read at the same index, so each must be at least
            // as long as the rank point array, or this read throws.
            int startCount = startCountArray[curRankPointRewardInfoIndex];
            int endCount = endCountArray[curRankPointRewardInfoIndex];

            string rewardItemIcon = B1DataNodeHelper.GetInfinityModeRewardBoxTableRewardItemIconName(rewardBoxTypeNode);
            RewardIcon.SpriteName = rewardItemIcon;

            string rewardDesc = B1DataNodeHelper.GetInfinityModeRewardBoxTableRewardItemName(rewardBoxTypeNode);
            // The result has the form "name X10 ~ X20", built from the item name and the chosen
            // tier's counts.
            rewardDesc = B1StringHelper.StrBuilder.Append(rewardDesc).Append(" X").Append(startCount).Append(" ~ X").Append(endCount).ToString();
            RewardDesc.Text = rewardDesc;
        }
        else
        {
            string rewardItemIcon = B1DataNodeHelper.GetInfinityModeRewardBoxTableRewardItemIconName(rewardBoxTypeNode);
            RewardIcon.SpriteName = rewardItemIcon;

            int startGrade = B1DataNodeHelper.GetInfinityModeRewardBoxTableSelectRewardItemStartGrade(rewardBoxTypeNode);
            // A start grade of 1 or more marks a grade-range reward, and 0 or below falls back to
            // a count range.
            if (startGrade >= 1) // 장착아이템
            {
                int endGrade = B1DataNodeHelper.GetInfinityModeRewardBoxTableSelectRewardItemEndGrade(rewardBoxTypeNode);

                string rewardDesc = B1DataNodeHelper.GetInfinityModeRewardBoxTableRewardItemName(rewardBoxTypeNode);
                // Each grade number is preceded by the icon_itemgrade sprite tag, giving "name
                // [sprite icon_itemgrade]2 ~ [sprite icon_itemgrade]4".
                rewardDesc = B1StringHelper.StrBuilder.Append(rewardDesc).Append(" [sprite icon_itemgrade]").Append(startGrade).Append(" ~ [sprite icon_itemgrade]").Append(endGrade).ToString();
                RewardDesc.Text = rewardDesc;
            }
            else
            {
                // This reward uses the node's fixed start and end counts, not a tier chosen by
                // score.
                int startCount = B1DataNodeHelper.GetInfinityModeRewardBoxTableSelectRewardItemStartCount(rewardBoxTypeNode);
                int endCount = B1DataNodeHelper.GetInfinityModeRewardBoxTableSelectRewardItemEndCount(rewardBoxTypeNode);

                string rewardDesc = B1DataNodeHelper.GetInfinityModeRewardBoxTableRewardItemName(rewardBoxTypeNode);
                rewardDesc = B1StringHelper.StrBuilder.Append(rewardDesc).Append(" X").Append(startCount).Append(" ~ X").Append(endCount).ToString();
                RewardDesc.Text = rewardDesc;
            }
        }
    }
}
