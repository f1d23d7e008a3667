using UnityEngine;

/// <summary>
/// One stage of the conquest mode stage list. The list item is the stage index.
/// </summary>
public class B1UIConquestStageSlotIdentity : MonoBehaviour, IDFVirtualScrollingTile
{
	/// <summary>
	/// Stays -1 until the first OnScrollPanelItemVirtualize call.
	/// </summary>
	public int ConquestStageIndex = -1;

	public dfLabel StageNameLabel;
	public dfControl LockIcon;
	public dfControl ClearMark;

	dfControl panel;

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
		// The backing list must hold boxed ints, or this unboxing cast throws.
		ConquestStageIndex = (int)backingListItem;

		StageNameLabel.Text = B1DataNodeHelper.GetConquestModeTableStageName(B1DataNodeHelper.GetConquestModeTableStageNode(ConquestStageIndex));
		// The lock icon is shown when the stage is not yet opened.
		LockIcon.IsVisible = !MonoSingleton<B1GameClient>.Instance.ConquestMode.IsOpenedStage(ConquestStageIndex);
		ClearMark.IsVisible = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageClear(ConquestStageIndex);
	}
}
