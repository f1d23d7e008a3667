using UnityEngine;

/// <summary>
/// One adventure stage where an item can be earned. The list item is the index of the stage in
/// the item earning popup's stage list.
/// </summary>
public class B1UIResourceItemGetStageIdentity : MonoBehaviour, IDFVirtualScrollingTile
{
	public int adventureStageAreaIndex;
	public int adventureStageDifficultyIndex;
	public int adventureStageIndex;

	public dfLabel StageNameLabel;
	public dfControl LockMark;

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
		B1PopupItemEarningList popupItemEarningList = B1LobbyManager.Instance.GetPopup("Popup_ItemEarningList") as B1PopupItemEarningList;
		popupItemEarningList.GetStageInfo((int)backingListItem, out adventureStageAreaIndex, out adventureStageDifficultyIndex, out adventureStageIndex);

		StageNameLabel.Text = B1DataNodeHelper.GetAdventureModeStageName((uint)adventureStageAreaIndex, (uint)adventureStageDifficultyIndex, (uint)adventureStageIndex);
		// A stage the player cannot play yet is locked.
		LockMark.IsVisible = !MonoSingleton<B1GameClient>.Instance.AdventureMode.IsPlayableStage(adventureStageAreaIndex, adventureStageDifficultyIndex, adventureStageIndex);
	}
}
