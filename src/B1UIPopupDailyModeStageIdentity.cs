/*
 * Fills one stage tile in the daily-mode virtual scroll list. The scroll panel gives each tile a
 * day-of-week and difficulty-index pair through OnScrollPanelItemVirtualize. The tile then reads
 * the matching table nodes and sets background, icon, name, lock state, start button and
 * first-clear reward. The stored pair lets OnClickBattleStart tell Popup_DailyMode which stage was
 * chosen.
 */
using UnityEngine;
using System.Collections.Generic;

public class B1UIPopupDailyModeStageIdentity : MonoBehaviour, IDFVirtualScrollingTile
{
	public dfPanel StageBG;
	public dfSprite Icon;
	public dfLabel DifficultyLabel;
	public dfSprite LockIcon;
	public dfButton StartButton;
	public dfLabel StartButtonLabel;

	/// <summary>
	/// Cached in Awake and returned to the scroll panel through GetDfPanel.
	/// </summary>
	dfPanel panel;

	public dfSprite RewardItemIcon;
	public dfLabel RewardItemCountLabel;
	public dfLabel StageDescLabel;

	/// <summary>
	/// -1 until the tile is first virtualized.
	/// </summary>
	[HideInInspector]public int dayOfWeek = -1;
	[HideInInspector]public int difficultyIndex = -1;

	void Awake()
	{
		panel = B1ObjectHelper.GetSafeComponent<dfPanel>(this);	
	}

	dfControl IDFVirtualScrollingTile.GetDfPanel()
	{
		return panel;
	}

	public int VirtualScrollItemIndex { get; set; }

	public void OnScrollPanelItemVirtualize(object backingListItem)
	{
		// Unboxing throws if the backing item is not a KeyValuePair<int, int>.
		KeyValuePair<int, int> dataObject = (KeyValuePair<int, int>)backingListItem;
		
		dayOfWeek       = dataObject.Key;
		difficultyIndex = dataObject.Value;

		B1DataNode dayNode = B1DataNodeHelper.GetDailyModeTableDayNodeByDayOfWeek(dayOfWeek);

		B1DataNode difficultyNode = B1DataNodeHelper.GetDailyModeTableDayDifficultyNode(dayNode, difficultyIndex);

		// stage bg.
		string bgSpriteName = B1DataNodeHelper.GetDailyModeTableDifficultyBGImageName(difficultyNode);
		StageBG.BackgroundSprite = bgSpriteName;

		//stage icon
		string iconSpriteName = B1DataNodeHelper.GetDailyModeTableDifficultyIconName(difficultyNode);
		Icon.SpriteName = iconSpriteName;

		string difficultyName = B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetDailyModeTableDifficultyNameLinkID(difficultyNode));
		DifficultyLabel.Text = difficultyName;


		int playerLevel = MonoSingleton<B1GameClient>.Instance.Player.GetLevel();
		int stageOpenPlayerLevel = B1DataNodeHelper.GetDailyModeTableStageOpenPlayerLevel(difficultyNode);

		// A stage is open when the player level reaches its opening level or cheats are on, e.g.
		// level 15 against an opening level of 20 leaves it locked.
		bool isStageValid = (playerLevel >= stageOpenPlayerLevel || MonoSingleton<B1GameClient>.Instance.IsCheatEnabled());
	
		// Visibility follows the level check, while enabling follows the day check below, so an
		// open stage on another day shows a disabled button.
		StartButton.IsVisible = isStageValid;

		int currentDayOfWeek = MonoSingleton<B1GameClient>.Instance.DailyMode.GetCurrentDayOfWeek();      

		if (currentDayOfWeek == dayOfWeek || MonoSingleton<B1GameClient>.Instance.IsCheatEnabled()) {
			StartButton.Enable();
		}
		else {
			StartButton.Disable();
		}

		int shieldCount = B1DataNodeHelper.GetDailyModeTableShieldCount(difficultyNode);
		string StartButtonLabelString  = B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetDailyModeTableStartLinkID(difficultyNode));
		// Label is the start text, the shield sprite markup, "X" and the shield count, e.g. a
		// count of 3 ends in "[sprite icon_shield]X3".
		StartButtonLabel.Text = B1StringHelper.StrBuilder.Append(StartButtonLabelString).Append(" [sprite icon_shield]X").Append(shieldCount).ToString(); 

		if (isStageValid) {
			// level
            int levelMin = B1DataNodeHelper.GetDailyModeTableMonsterLevelMin(difficultyNode);
            int levelMax = B1DataNodeHelper.GetDailyModeTableMonsterLevelMax(difficultyNode);
            string stageDescFront = B1DataNodeHelper.GetDailyModeTableMonsterLevelDesc(difficultyNode);

			// Open stages show the level text followed by the minimum monster level.
			StageDescLabel.Text = B1StringHelper.StrBuilder.Append(stageDescFront).Append(levelMin).ToString();
		}

		LockIcon.IsVisible = !isStageValid;
		
		// Locked stages replace the description with the lock message, formatted with the opening
		// level as its only argument.
		if (!isStageValid) {
			int stageOpenlevelMin = B1DataNodeHelper.GetDailyModeTableStageOpenPlayerLevel(difficultyNode);
            string stageLockDesc = B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetDailyModeTableLockDescLinkId(difficultyNode));
			StageDescLabel.Text = B1GlobalHelper.HandleFormat(stageLockDesc, new string[]{ stageOpenlevelMin.ToString() });
		}

		string rewardItemIconName = B1DataNodeHelper.GetDailyModeTableFirstRewardItemIconName(difficultyNode);

		RewardItemIcon.SpriteName = rewardItemIconName;
		int rewardItemCount = B1DataNodeHelper.GetDailyModeTableFirstRewardItemCount(difficultyNode);
		// Count is shown with an "X" prefix, e.g. 5 becomes "X5".
		RewardItemCountLabel.Text = B1StringHelper.StrBuilder.Append("X").Append(rewardItemCount).ToString();

	}

	public void OnClickBattleStart(dfControl control, dfMouseEventArgs args)
	{
		B1PopupDailyMode popupDailyMode = B1LobbyManager.Instance.GetPopup("Popup_DailyMode") as B1PopupDailyMode;
		// Passes this tile so the popup can read its dayOfWeek and difficultyIndex.
		popupDailyMode.OnClickBattleStart(this);
	}
	
	public void OnClickCheatClear()
	{
		B1PopupDailyMode popupDailyMode = B1LobbyManager.Instance.GetPopup("Popup_DailyMode") as B1PopupDailyMode;
		popupDailyMode.OnClickCheatClear();
	}

}
