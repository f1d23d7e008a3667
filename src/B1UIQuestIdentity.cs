using UnityEngine;

/// <summary>
/// One quest row of the quest section. The list item is the quest table id; the complete button
/// is a direct child of the row (B1LobbyQuest.OnClickQuestComplete).
/// </summary>
public class B1UIQuestIdentity : MonoBehaviour, IDFVirtualScrollingTile
{
	public dfLabel TitleLabel;
	public dfLabel DescLabel;
	public dfProgressBar ProgressBar;
	public dfLabel ProgressLabel;
	public dfControl CompleteBtn;

	dfControl panel;
	/// <summary>
	/// uint.MaxValue means the row shows no quest.
	/// </summary>
	uint _questTableId = uint.MaxValue;

	void Awake()
	{
		panel = B1ObjectHelper.GetSafeComponent<dfControl>(this);
	}

	dfControl IDFVirtualScrollingTile.GetDfPanel()
	{
		return panel;
	}

	public int VirtualScrollItemIndex { get; set; }

	public void OnScrollPanelItemVirtualize(object backingListItem)
	{
		_questTableId = (uint)backingListItem;

		int groupIndex = 0;
		int value = 0;
		MonoSingleton<B1GameClient>.Instance.Quest.GetQuestInfo(_questTableId, out groupIndex, out value);
		B1DataNode questGroupNode = B1DataNodeHelper.GetQuestTableQuestGroupNode(_questTableId, groupIndex);
		int goalValue = B1DataNodeHelper.GetQuestTableGoalValue(questGroupNode);

		TitleLabel.Text = B1DataNodeHelper.GetQuestTableRewardTitle(questGroupNode);
		DescLabel.Text = B1DataNodeHelper.GetQuestTableRewardDesc(questGroupNode);
		ProgressBar.Value = goalValue > 0 ? Mathf.Clamp01((float)value / goalValue) : 1.0f;
		ProgressLabel.Text = B1StringHelper.StrBuilder.Append(Mathf.Min(value, goalValue)).Append("/").Append(goalValue).ToString();
		// A quest with open hours (SubValue..SubValue2, local) is listed until its end hour and
		// claimable from its start hour, as B1LobbyQuest.RefreshUI decides.
		bool isOpenTime = !B1DataNodeHelper.GetBoolAttribute(questGroupNode, "OpenTimeEnable")
			|| UnbiasedTime.Instance.Now().Hour >= B1DataNodeHelper.GetIntAttribute(questGroupNode, "SubValue");
		CompleteBtn.IsVisible = value >= goalValue && isOpenTime;
	}

	public uint GetQuestTableId()
	{
		return _questTableId;
	}
}
