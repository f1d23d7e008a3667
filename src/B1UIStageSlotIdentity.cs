using UnityEngine;

/// <summary>
/// One stage of the adventure mode stage list. The list item is the stage index in the area and
/// difficulty the stage select popup shows.
/// </summary>
public class B1UIStageSlotIdentity : MonoBehaviour, IDFVirtualScrollingTile
{
	public uint adventureAreaIndex;
	public uint adventureStageDifficultyIndex;
	public uint adventureStageIndex;

	public dfLabel StageNameLabel;
	public dfSprite[] RankIcons;
	public dfControl LockIcon;
	public dfLabel PlayCountLabel;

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

	/// <summary>
	/// backingListItem must be a boxed int holding the stage index. Null gives
	/// NullReferenceException and any other type gives InvalidCastException.
	/// </summary>
	public void OnScrollPanelItemVirtualize(object backingListItem)
	{
		UpdateUI((int)backingListItem);
	}

	public void UpdateUI(int stageIndex)
	{
		// Area and difficulty are read from the stage select popup on each update, so a reused
		// tile takes the list's current ones.
		B1PopupAdventureModeStageSelect popupStageSelect = B1LobbyManager.Instance.GetPopup("Popup_AdventureModeStageSelect") as B1PopupAdventureModeStageSelect;
		adventureAreaIndex = (uint)popupStageSelect.GetCurrentAdventureAreaIndex();
		adventureStageDifficultyIndex = (uint)popupStageSelect.GetCurrentAdventureDifficultyIndex();
		adventureStageIndex = (uint)stageIndex;

		int areaIndex = (int)adventureAreaIndex;
		int difficultyIndex = (int)adventureStageDifficultyIndex;

		StageNameLabel.Text = B1DataNodeHelper.GetAdventureModeStageName(adventureAreaIndex, adventureStageDifficultyIndex, adventureStageIndex);

		B1AdventureModeData adventureMode = MonoSingleton<B1GameClient>.Instance.AdventureMode;
		LockIcon.IsVisible = !adventureMode.IsPlayableStage(areaIndex, difficultyIndex, stageIndex);

		int rankCount = adventureMode.GetStageRankCount(areaIndex, difficultyIndex, stageIndex);
		// Icons fill from the start. For example, rankCount 2 with three icons shows icons 0 and 1
		// and hides icon 2.
		for (int i = 0; i < RankIcons.Length; ++i)
		{
			RankIcons[i].IsVisible = i < rankCount;
		}

		UpdateUIPlayCountMark();
	}

	/// <summary>
	/// Shows the plays left today, as "left/max".
	/// </summary>
	public void UpdateUIPlayCountMark()
	{
		int areaIndex = (int)adventureAreaIndex;
		int difficultyIndex = (int)adventureStageDifficultyIndex;
		int stageIndex = (int)adventureStageIndex;

		int playCountMax = B1DataNodeHelper.GetAdventureModePlayCountMax(areaIndex, difficultyIndex, stageIndex);
		int playCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStagePlayCount(areaIndex, difficultyIndex, stageIndex);
		// Left is clamped at zero, so max 3 with 5 plays gives "0/3". A max of 0 hides the label,
		// but its text is still set.
		PlayCountLabel.IsVisible = playCountMax > 0;
		PlayCountLabel.Text = B1StringHelper.StrBuilder.Append(Mathf.Max(playCountMax - playCount, 0)).Append("/").Append(playCountMax).ToString();
	}
}
