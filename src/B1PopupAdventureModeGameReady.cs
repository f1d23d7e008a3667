/*
 * Runs the pre-battle popup for one adventure-mode stage. SetCurrentStage stores the area, stage
 * and difficulty indices and fills the panel from the stage's data-table row and the client's
 * adventure-mode state. The start buttons run local checks (hearts, remaining plays, inventory
 * space, plus rank count and shields for auto replay) before asking B1GameClient to start the
 * stage. On success, a coroutine chain passes the stage settings to B1SceneDataBridge and loads
 * "GameScene". Running out of plays leads to a paid play-count reset dialog; auto-clear tickets,
 * the auto-replay buff recharge (by ad or cash) and the auto-skill toggle are also handled here.
 * Each server request blocks popup input and shows the loading indicator, and its callback lifts
 * both before branching on the result code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Of the B1PopupBase overrides, only Enter does any work. The three stage indices are shared by
/// every handler below, so a stage must be set before any button is used.
/// </summary>
public class B1PopupAdventureModeGameReady : B1PopupBase
{
	/// <summary>
	/// Looked up by popup name on the first Enter and reused on later entries.
	/// </summary>
	private dfPanel _popupPanel;

	/// <summary>
	/// Holds the labels, icons and buttons this popup writes. It stays null until Enter runs, and
	/// the UI refresh methods return early while it is null.
	/// </summary>
	private B1UIAdventureModeGameReadyIdentity _gameReadyIdentity;

	/// <summary>
	/// The area index of the current stage. It is set by SetCurrentStage and cast to int for most
	/// client and table calls.
	/// </summary>
	private uint _areaIndex;

	/// <summary>
	/// The stage index within the area, set by SetCurrentStage.
	/// </summary>
	private uint _stageIndex;

	/// <summary>
	/// The difficulty index: 0, 1 or 2 pick distinct name prefixes in UpdateUIStageInfo.
	/// OnSelectNormalMode also resets it to 0.
	/// </summary>
	private uint _stageDifficultyIndex;

	/// <summary>
	/// Cleared and refilled from the stage's reward-box drop ratio on every UpdateUIStageInfo call,
	/// so entries from a previously shown stage never remain.
	/// </summary>
	private List<uint> _rewardItemGradeRatio = new List<uint>();

	/// <summary>
	/// Item ids in the stage's reward box. They are cleared and refilled on each stage-info
	/// refresh, then laid out in rows by UpdateUIDropItemList.
	/// </summary>
	private List<uint> _rewardBoxItemIdList = new List<uint>();

	/// <summary>
	/// The name is handed to the base popup; Enter later finds the panel through PopupName.
	/// </summary>
	public B1PopupAdventureModeGameReady(string name) : base(name)
	{
	}

	/// <summary>
	/// The panel and identity lookups are cached, but the remaining steps rerun on every entry.
	/// Enter does not refresh the stage info itself, so a SetCurrentStage call made before the
	/// first Enter shows nothing until the panel is refreshed again.
	/// </summary>
	public override void Enter()
	{
		if (this._popupPanel == null)
		{
			this._popupPanel = B1LobbyManager.Instance.GetPanel(this.PopupName);
		}
		if (this._gameReadyIdentity == null)
		{
			this._gameReadyIdentity = B1ObjectHelper.GetSafeComponent<B1UIAdventureModeGameReadyIdentity>(this._popupPanel);
		}
		// The cheat clear button is visible only while the client reports cheats as enabled.
		this._gameReadyIdentity.CheatClearButton.gameObject.SetActive(MonoSingleton<B1GameClient>.Instance.IsCheatEnabled());
		// The scroll panel's virtual scrolling tile is the template row. Binding each of its
		// slots' DataTarget to the tooltip makes every virtualized row show that tooltip.
		B1UIInvenSlotRowIdenty dropItemSlotRow = B1ObjectHelper.GetSafeComponent<B1UIInvenSlotRowIdenty>(this._gameReadyIdentity.DropItemScrollPanel.VirtualScrollingTile);
		dropItemSlotRow.SetItemTableIdBase();
		for (int i = 0; i < dropItemSlotRow.InvenSlotPanelList.Length; i++)
		{
			dfEventBinding slotEventBinding = dropItemSlotRow.InvenSlotPanelList[i].GetComponent<dfEventBinding>();
			slotEventBinding.DataTarget.Component = this._gameReadyIdentity.DropItemToolTip;
		}
		// Every opening starts with auto replay switched off and the auto-skill box unticked.
		// UpdateUIStageInfo re-ticks the box later if the auto-skill buff is active.
		MonoSingleton<B1GameClient>.Instance.AdventureMode.SetAutoReplayEnabled(false);
		this._gameReadyIdentity.AutoSkillCheck.IsVisible = false;
	}

	/// <summary>
	/// Leave, Pause, Resume, UpdateUI and Update do nothing, so the cached panel and the stage
	/// indices persist between openings.
	/// </summary>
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
	}

	public override void Update()
	{
	}

	/// <summary>
	/// The getters return the stored uint indices cast to int.
	/// </summary>
	public int GetCurrentAreaIndex()
	{
		return (int)this._areaIndex;
	}

	public int GetCurrentStageIndex()
	{
		return (int)this._stageIndex;
	}

	public int GetCurrentStageDifficultyIndex()
	{
		return (int)this._stageDifficultyIndex;
	}

	/// <summary>
	/// Note the parameter order: area, stage, difficulty. The client and table calls below take
	/// area, difficulty, stage.
	/// </summary>
	public void SetCurrentStage(uint areaIndex, uint stageIndex, uint difficultyIndex)
	{
		this._areaIndex = areaIndex;
		this._stageIndex = stageIndex;
		this._stageDifficultyIndex = difficultyIndex;
		this.UpdateUIStageInfo();
	}

	/// <summary>
	/// The checks run in order, and the first one that fails shows a notice and stops: hearts, then
	/// remaining plays, then inventory space. For example, with a maximum of 5 and 5 plays used, 0
	/// remain, so the reset dialog opens instead of sending a request.
	/// </summary>
	public void OnClickBattleStart(dfControl control)
	{
		if (B1LobbyHelper.Heart <= 0)
		{
			B1LobbyManager.Instance.OpenPopupNotice("ChargeHeart", new B1UIPopupNoticeIdentity.CallbackOk(B1UIPopupNoticeIdentity.OpenShopTabShield), null);
			return;
		}
		int adventureModePlayCountMax = B1DataNodeHelper.GetAdventureModePlayCountMax((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex);
		int stagePlayCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStagePlayCount((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex);
		// Math.Max clamps at zero, so a play count above the maximum (5 max, 7 played) still
		// yields 0 rather than a negative number.
		int remainPlayCount = Math.Max(adventureModePlayCountMax - stagePlayCount, 0);
		if (remainPlayCount <= 0)
		{
			this.OnClickPlayCountReset();
			return;
		}
		if (MonoSingleton<B1GameClient>.Instance.ItemInven.IsItemInvenFull())
		{
			B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.AdventureMode_ItemInvenMax, null, null);
			return;
		}
		this.RequestAdventureModeStageStartAsync();
	}

	/// <summary>
	/// The top popup event block and loading indicator are raised before the request and cleared
	/// first in the callback. On success they are raised again for DelayBattleStart, so input stays
	/// blocked between the server reply and the scene load. A server-side play-count-max result
	/// goes to the reset flow, and a network error shows a notice whose OK button reruns this
	/// method.
	/// </summary>
	public void RequestAdventureModeStageStartAsync()
	{
		B1LobbyManager.Instance.PopupTopEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);
		// The visibility of the check icon is the toggle state itself; it is what gets sent as the
		// auto-skill flag.
		bool autoSkillChecked = this._gameReadyIdentity.AutoSkillCheck.IsVisible;
		MonoSingleton<B1GameClient>.Instance.TryAdventureModeStageStart((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex, autoSkillChecked, delegate(B1GameResultCode result)
		{
			B1LobbyManager.Instance.PopupTopEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);
			if (result == B1GameResultCode.Success)
			{
				B1LobbyManager.Instance.PopupTopEventBlock(true);
				B1LobbyManager.Instance.LoadingActive(true);
				// The coroutine is started through B1LobbyManager, so the lobby manager drives it.
				B1LobbyManager.Instance.StartCoroutine(this.DelayBattleStart(false));
			}
			else if (result == B1GameResultCode.AdventureMode_PlayCountMax)
			{
				this.OnClickPlayCountReset();
			}
			else if (result == B1GameResultCode.NetworkError)
			{
				B1LobbyManager.Instance.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(this.RequestAdventureModeStageStartAsync), null);
			}
			else
			{
				B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
			}
		});
	}

	/// <summary>
	/// Auto replay adds two requirements to the manual-start checks: at least 3 cleared ranks, and
	/// a shield balance no lower than the stage's shield cost. Once every check passes, an active
	/// auto-replay buff sends the request directly; otherwise an ad must finish first, and any
	/// other ad result starts nothing.
	/// </summary>
	public void OnClickAutoReplayBattleStart()
	{
		if (B1LobbyHelper.Heart <= 0)
		{
			B1LobbyManager.Instance.OpenPopupNotice("ChargeHeart", new B1UIPopupNoticeIdentity.CallbackOk(B1UIPopupNoticeIdentity.OpenShopTabShield), null);
			return;
		}
		int stageRankCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageRankCount((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex);
		// For example, a rank count of 2 shows the rank-shortage notice and stops.
		if (stageRankCount < 3)
		{
			B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.AdventureMode_AutoReplayRankCountShortage, null, null);
			return;
		}
		int adventureModePlayCountMax = B1DataNodeHelper.GetAdventureModePlayCountMax((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex);
		int stagePlayCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStagePlayCount((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex);
		int remainPlayCount = Math.Max(adventureModePlayCountMax - stagePlayCount, 0);
		if (remainPlayCount <= 0)
		{
			this.OnClickPlayCountReset();
			return;
		}
		if (MonoSingleton<B1GameClient>.Instance.ItemInven.IsItemInvenFull())
		{
			B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.AdventureMode_ItemInvenMax, null, null);
			return;
		}
		// The cost is only compared here. For example, a cost of 6 with 5 shields shows the
		// shield-shortage notice.
		int shieldCost = (int)B1DataNodeHelper.GetAdventureModeShield(this._areaIndex, this._stageDifficultyIndex, this._stageIndex);
		if (MonoSingleton<B1GameClient>.Instance.Player.GetShield() < shieldCost)
		{
			B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Player_ShieldShortage, null, null);
			return;
		}
		if (MonoSingleton<B1GameClient>.Instance.Player.GetAutoReplayBuffEnabled())
		{
			this.RequestAdventureModeAutoReplayBattleStartAsync();
		}
		else
		{
			// While the ad is showing, the popup event block (not the top block) and the loading
			// indicator are raised, and the ad callback clears them.
			B1LobbyManager.Instance.LoadingActive(true);
			B1LobbyManager.Instance.PopupEventBlock(true);
			MonoSingleton<B1AdsManager>.Instance.Show(delegate(B1AdsManager.ShowResult showResult)
			{
				B1LobbyManager.Instance.LoadingActive(false);
				B1LobbyManager.Instance.PopupEventBlock(false);
				if (showResult == B1AdsManager.ShowResult.Finished)
				{
					// The ad view is recorded under the auto-replay key before the start request
					// is sent.
					MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("AdvMode_AutoReplay", 1);
					this.RequestAdventureModeAutoReplayBattleStartAsync();
				}
			}, false);
		}
	}

	/// <summary>
	/// The replay count (5, or 10 with the double option) is written into the adventure-mode state
	/// before the request is sent. On success, DelayBattleStart receives true so the scene bridge
	/// marks the run as auto replay. Unlike the manual start, a network error here offers no retry.
	/// </summary>
	public void RequestAdventureModeAutoReplayBattleStartAsync()
	{
		B1LobbyManager.Instance.PopupTopEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);
		int autoReplayCount = 5;
		if (MonoSingleton<B1GameClient>.Instance.Player.GetAutoReplayDoubleEnabeld())
		{
			autoReplayCount = 10;
		}
		MonoSingleton<B1GameClient>.Instance.AdventureMode.SetAutoReplayCount(autoReplayCount);
		bool autoSkillChecked = this._gameReadyIdentity.AutoSkillCheck.IsVisible;
		MonoSingleton<B1GameClient>.Instance.TryAdventureModeStageStart((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex, autoSkillChecked, delegate(B1GameResultCode result)
		{
			B1LobbyManager.Instance.PopupTopEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);
			if (result == B1GameResultCode.Success)
			{
				B1LobbyManager.Instance.PopupTopEventBlock(true);
				B1LobbyManager.Instance.LoadingActive(true);
				B1LobbyManager.Instance.StartCoroutine(this.DelayBattleStart(true));
			}
			else if (result == B1GameResultCode.AdventureMode_PlayCountMax)
			{
				this.OnClickPlayCountReset();
			}
			else if (result == B1GameResultCode.NetworkError)
			{
				B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
			}
			else
			{
				B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
			}
		});
	}

	/// <summary>
	/// It waits half a second, starts the loading screen, packs the stage settings into the scene
	/// bridge, then chains to SceneChangeToGameScene.
	/// </summary>
	private IEnumerator DelayBattleStart(bool autoReplayBattle)
	{
		yield return B1GlobalStaticValue.WaitHalfSecond;
		B1LobbyManager.Instance.LoadingScreen.LoadingStart();
		bool goldBuffEnabled = MonoSingleton<B1GameClient>.Instance.Player.GetGoldBuffEnabled();
		// The auto-skill flag passed to the bridge is true on this path. The ticked state of the
		// box instead feeds autoBattleEnabled, together with the saved auto-battle option.
		bool autoSkillCheck = true;
		bool autoBattleEnabled = MonoSingleton<B1OptionManager>.Instance.GetAutoBattleEnabled() || this._gameReadyIdentity.AutoSkillCheck.IsVisible;
		// The bridge receives the indices in the order area, difficulty, stage.
		B1SceneDataBridge.Instance.DataToGameAdventureMode((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex, autoSkillCheck, autoReplayBattle, autoBattleEnabled, goldBuffEnabled);
		B1LobbyManager.Instance.StartCoroutine(this.SceneChangeToGameScene());
		yield break;
	}

	/// <summary>
	/// After a short wait it lifts the input block and loading indicator, stops the background
	/// music and loads "GameScene" by name. LoadScene's default single mode replaces the lobby
	/// scene.
	/// </summary>
	public IEnumerator SceneChangeToGameScene()
	{
        yield return new WaitForSeconds(0.01f);
		B1LobbyManager.Instance.PopupTopEventBlock(false);
		B1LobbyManager.Instance.LoadingActive(false);
		MonoSingleton<B1SoundManager>.Instance.StopBGM();
		SceneManager.LoadScene("GameScene");
		yield break;
	}

	/// <summary>
	/// Only the difficulty changes; the area and stage stay, and the whole panel is refreshed for
	/// the normal-difficulty row.
	/// </summary>
	public void OnSelectNormalMode(dfControl control)
	{
		this._stageDifficultyIndex = 0u;
		this.UpdateUIStageInfo();
	}

	/// <summary>
	/// Every label, icon and list on the panel is rebuilt from the stage row and the client's
	/// progress for the current indices. It does nothing until Enter has found the identity.
	/// </summary>
	public void UpdateUIStageInfo()
	{
		if (this._gameReadyIdentity == null)
		{
			return;
		}
		B1DataNode adventureModeStageNode = B1DataNodeHelper.GetAdventureModeStageNode(this._areaIndex, this._stageDifficultyIndex, this._stageIndex);
		string stageName = B1DataNodeHelper.GetAdventureModeStageName(this._areaIndex, this._stageDifficultyIndex, this._stageIndex);
		string difficultyPrefix;
		// Difficulties 0, 1 and 2 each pick their own prefix message, and any other index falls
		// back to the prefix used for 0.
		if (this._stageDifficultyIndex == 0u)
		{
			difficultyPrefix = B1DataNodeHelper.GetSystemMessage(9554u);
		}
		else if (this._stageDifficultyIndex == 1u)
		{
			difficultyPrefix = B1DataNodeHelper.GetSystemMessage(9555u);
		}
		else if (this._stageDifficultyIndex == 2u)
		{
			difficultyPrefix = B1DataNodeHelper.GetSystemMessage(9556u);
		}
		else
		{
			difficultyPrefix = B1DataNodeHelper.GetSystemMessage(9554u);
		}
		// The title is the prefix, one space, then the stage name.
		stageName = B1StringHelper.StrBuilder.Append(difficultyPrefix).Append(" ").Append(stageName).ToString();
		this._gameReadyIdentity.StageName.Text = stageName;
		this.UpdateUIPlayCount(adventureModeStageNode);
		this.UpdateUIAutoClearTicketCount(adventureModeStageNode);
		// The three rank slots are looked up by index 0 to 2 within the stage's rank style.
		// Cleared ranks are drawn white at full opacity, uncleared ones black at 0.8.
		int stageRankStyle = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageRankStyle((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex);
		bool rank1Cleared = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetRankClearByRankStyle(stageRankStyle, 0);
		bool rank2Cleared = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetRankClearByRankStyle(stageRankStyle, 1);
		bool rank3Cleared = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetRankClearByRankStyle(stageRankStyle, 2);
		this._gameReadyIdentity.Rank1Icon.Color = ((!rank1Cleared) ? Color.black : Color.white);
		this._gameReadyIdentity.Rank2Icon.Color = ((!rank2Cleared) ? Color.black : Color.white);
		this._gameReadyIdentity.Rank3Icon.Color = ((!rank3Cleared) ? Color.black : Color.white);
		this._gameReadyIdentity.Rank1Icon.Opacity = ((!rank1Cleared) ? 0.8f : 1f);
		this._gameReadyIdentity.Rank2Icon.Opacity = ((!rank2Cleared) ? 0.8f : 1f);
		this._gameReadyIdentity.Rank3Icon.Opacity = ((!rank3Cleared) ? 0.8f : 1f);
		uint rank1Type = B1DataNodeHelper.GetUIntAttribute(adventureModeStageNode, "Rank1Type");
		uint rank2Type = B1DataNodeHelper.GetUIntAttribute(adventureModeStageNode, "Rank2Type");
		uint rank3Type = B1DataNodeHelper.GetUIntAttribute(adventureModeStageNode, "Rank3Type");
		int rank1Goal = B1DataNodeHelper.GetIntAttribute(adventureModeStageNode, "Rank1Goal");
		int rank2Goal = B1DataNodeHelper.GetIntAttribute(adventureModeStageNode, "Rank2Goal");
		int rank3Goal = B1DataNodeHelper.GetIntAttribute(adventureModeStageNode, "Rank3Goal");
		uint rank1DescLinkId = B1DataNodeHelper.GetUIntAttribute(adventureModeStageNode, "Rank1DescLinkID");
		uint rank2DescLinkId = B1DataNodeHelper.GetUIntAttribute(adventureModeStageNode, "Rank2DescLinkID");
		uint rank3DescLinkId = B1DataNodeHelper.GetUIntAttribute(adventureModeStageNode, "Rank3DescLinkID");
		// Each rank description is its linked system message with the goal number as the only
		// format argument. For example, a goal of 30 is inserted as "30".
		string rank1GoalDesc = B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(rank1DescLinkId), new string[]
		{
			rank1Goal.ToString()
		});
		string rank2GoalDesc = B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(rank2DescLinkId), new string[]
		{
			rank2Goal.ToString()
		});
		string rank3GoalDesc = B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(rank3DescLinkId), new string[]
		{
			rank3Goal.ToString()
		});
		this._gameReadyIdentity.Rank1GoalDesc.Text = rank1GoalDesc;
		this._gameReadyIdentity.Rank2GoalDesc.Text = rank2GoalDesc;
		this._gameReadyIdentity.Rank3GoalDesc.Text = rank3GoalDesc;
		uint adventureModeStageMonsterLevel = B1DataNodeHelper.GetAdventureModeStageMonsterLevel(this._areaIndex, this._stageDifficultyIndex, this._stageIndex);
		string monsterLevelPrefix = B1DataNodeHelper.GetSystemMessage(9703u);
		// The prefix is followed directly by the level, with no separator.
		this._gameReadyIdentity.MonsterLevelLabel.Text = B1StringHelper.StrBuilder.Append(monsterLevelPrefix).Append(adventureModeStageMonsterLevel).ToString();
		bool stageMissionClear = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageMissionClear((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex);
		int missionGoal = B1DataNodeHelper.GetIntAttribute(adventureModeStageNode, "MissionGoal");
		int missionRewardCount = B1DataNodeHelper.GetIntAttribute(adventureModeStageNode, "MissionRewardCount");
		int missionRewardType = B1DataNodeHelper.GetIntAttribute(adventureModeStageNode, "MissionRewardType");
		uint missionDescLinkId = B1DataNodeHelper.GetUIntAttribute(adventureModeStageNode, "MissionDescLinkID");
		string missionGoalDesc = B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(missionDescLinkId), new string[]
		{
			missionGoal.ToString()
		});
		// Reward type 1 shows the gold icon, 2 the key icon, and 3 clears the sprite. Any other
		// value leaves whatever sprite was set before.
		if (missionRewardType == 1)
		{
			this._gameReadyIdentity.MissionRewardIcon.SpriteName = "icon_gold";
		}
		else if (missionRewardType == 2)
		{
			this._gameReadyIdentity.MissionRewardIcon.SpriteName = "icon_key";
		}
		else if (missionRewardType == 3)
		{
			this._gameReadyIdentity.MissionRewardIcon.SpriteName = string.Empty;
		}
		// The count label reads, for example, "x3".
		this._gameReadyIdentity.MissionRewardCountLabel.Text = B1StringHelper.StrBuilder.Append("x").Append(missionRewardCount).ToString();
		this._gameReadyIdentity.MissionGoalDesc.Text = missionGoalDesc;
		this._gameReadyIdentity.MissionTitle.Text = B1DataNodeHelper.GetSystemMessage(1225u);
		this._gameReadyIdentity.MissionRewardCheckIcon.IsVisible = stageMissionClear;
		// Both lists are emptied first because the helper calls add into the lists they are given.
		this._rewardItemGradeRatio.Clear();
		this._rewardBoxItemIdList.Clear();
		B1DataNodeHelper.GetAdventureModeRewardBoxDropRatio((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex, this._rewardItemGradeRatio);
		B1DataNodeHelper.GetAdventureModeRewardBoxItemIdList((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex, this._rewardBoxItemIdList);
		this.UpdateUIDropItemList(this._rewardBoxItemIdList, this._gameReadyIdentity.DropItemScrollPanel);
		// The label shows " X 5", or " X 10" with the double option. Without the auto-replay buff,
		// an ad sprite tag is added on a new line, matching OnClickAutoReplayBattleStart, which
		// requires an ad in that case.
		string autoReplayCountText = " X 5";
		if (MonoSingleton<B1GameClient>.Instance.Player.GetAutoReplayDoubleEnabeld())
		{
			autoReplayCountText = " X 10";
		}
		if (MonoSingleton<B1GameClient>.Instance.Player.GetAutoReplayBuffEnabled())
		{
			this._gameReadyIdentity.AutoReplayLabel.Text = B1StringHelper.StrBuilder.Append(B1DataNodeHelper.GetSystemMessage(1378u)).Append(autoReplayCountText).ToString();
		}
		else
		{
			this._gameReadyIdentity.AutoReplayLabel.Text = B1StringHelper.StrBuilder.Append(B1DataNodeHelper.GetSystemMessage(1378u)).Append(autoReplayCountText).Append("\n[sprite Icon_Ad]").ToString();
		}
		// With the auto-skill buff, the price label shows a message and the box is ticked.
		// Otherwise the stage's gold price is shown and the tick state is left unchanged.
		if (MonoSingleton<B1GameClient>.Instance.Player.GetAutoSkillBuffEnabled())
		{
			this._gameReadyIdentity.AutoSkillPriceLabel.Text = B1DataNodeHelper.GetSystemMessage(1379u);
			this._gameReadyIdentity.AutoSkillCheck.IsVisible = true;
		}
		else
		{
			int adventureModeTableAutoSkillGold = B1DataNodeHelper.GetAdventureModeTableAutoSkillGold(adventureModeStageNode);
			this._gameReadyIdentity.AutoSkillPriceLabel.Text = adventureModeTableAutoSkillGold.ToString();
		}
		uint shieldCost = B1DataNodeHelper.GetUIntAttribute(adventureModeStageNode, "Shield");
		string startText = B1DataNodeHelper.GetSystemMessage(9702u);
		// The start label is the start text, a newline, the shield sprite tag and "X" followed by
		// the stage's shield cost, for example "X6".
		this._gameReadyIdentity.StartLabel.Text = B1StringHelper.StrBuilder.Append(startText).Append("\n[sprite icon_shield]X").Append(shieldCost).ToString();
		string autoClearText = B1DataNodeHelper.GetSystemMessage(9720u);
		int autoClearTicketCost = B1DataNodeHelper.GetIntAttribute(adventureModeStageNode, "AutoClearTicketCount");
		// The auto-clear button shows the stage's ticket cost the same way, with the ticket sprite
		// tag.
		this._gameReadyIdentity.AutoClearBtnLabel.Text = B1StringHelper.StrBuilder.Append(autoClearText).Append("\n[sprite Icon_AutoClearTicket]X").Append(autoClearTicketCost).ToString();
	}

	/// <summary>
	/// A stage node can be passed in to avoid a second lookup; null fetches the node for the
	/// current indices. The maximum comes from the row's PlayCountMax attribute. For example, max 5
	/// with 3 played shows "2/5" and hides the plus icon; with 5 played, 0 is wrapped in red color
	/// markup and the plus icon appears.
	/// </summary>
	public void UpdateUIPlayCount(B1DataNode stageDataNode = null)
	{
		if (this._gameReadyIdentity == null)
		{
			return;
		}
		if (stageDataNode == null)
		{
			stageDataNode = B1DataNodeHelper.GetAdventureModeStageNode(this._areaIndex, this._stageDifficultyIndex, this._stageIndex);
		}
		int playCountMax = (int)B1DataNodeHelper.GetUIntAttribute(stageDataNode, "PlayCountMax");
		int stagePlayCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStagePlayCount((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex);
		string playCountText = null;
		int remainPlayCount = Math.Max(playCountMax - stagePlayCount, 0);
		if (remainPlayCount > 0)
		{
			playCountText = B1StringHelper.StrBuilder.Append(remainPlayCount).Append("/").Append(playCountMax).ToString();
		}
		else
		{
			playCountText = B1StringHelper.StrBuilder.Append("[color #ff0000]").Append(remainPlayCount).Append("[/color]").Append("/").Append(playCountMax).ToString();
		}
		this._gameReadyIdentity.PlayChanceCountLabel.Text = playCountText;
		this._gameReadyIdentity.PlayChangePlusIcon.IsVisible = (remainPlayCount <= 0);
	}

	/// <summary>
	/// The ticket item's table id comes from the stage row. The label shows that stackable item's
	/// stack count, or 0 when the inventory holds no such item.
	/// </summary>
	public void UpdateUIAutoClearTicketCount(B1DataNode stageDataNode = null)
	{
		if (this._gameReadyIdentity == null)
		{
			return;
		}
		if (stageDataNode == null)
		{
			stageDataNode = B1DataNodeHelper.GetAdventureModeStageNode(this._areaIndex, this._stageDifficultyIndex, this._stageIndex);
		}
		int ticketCount = 0;
		uint adventureModeTableAutoClearTicketItemTableId = B1DataNodeHelper.GetAdventureModeTableAutoClearTicketItemTableId(stageDataNode);
		B1ItemData ticketItem = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(adventureModeTableAutoClearTicketItemTableId);
		if (ticketItem != null)
		{
			ticketCount = ticketItem.GetStackCount();
		}
		this._gameReadyIdentity.AutoClearTicketCountLabel.Text = ticketCount.ToString();
	}

	/// <summary>
	/// The ids are split into rows of 5 in order. For example, 12 ids give rows of 5, 5 and 2, and
	/// an empty list gives no rows at all.
	/// </summary>
	public void UpdateUIDropItemList(List<uint> itemObjectIds, dfScrollPanel slotRowPanel)
	{
		int itemCountPerRow = 5;
		int rowIndex = 0;
		List<List<uint>> rows = new List<List<uint>>();
		for (int i = 0; i < itemObjectIds.Count; i++)
		{
			rowIndex = i / itemCountPerRow;
			if (rowIndex >= rows.Count)
			{
				rows.Add(new List<uint>());
			}
			rows[rowIndex].Add(itemObjectIds[i]);
		}
		// The template row's item base is reset and the panel scrolls to the top before the new
		// rows are handed to Virtualize.
		B1UIInvenSlotRowIdenty slotRow = B1ObjectHelper.GetSafeComponent<B1UIInvenSlotRowIdenty>(slotRowPanel.VirtualScrollingTile);
		slotRow.SetItemTableIdBase();
		slotRowPanel.ScrollToTop();
		slotRowPanel.Virtualize<List<uint>>(rows);
	}

	/// <summary>
	/// It returns at once while at least one play remains, so the start and auto-clear failure
	/// paths can call it without a dialog appearing needlessly.
	/// </summary>
	public void OnClickPlayCountReset()
	{
		B1DataNode adventureModeStageNode = B1DataNodeHelper.GetAdventureModeStageNode(this._areaIndex, this._stageDifficultyIndex, this._stageIndex);
		int num = (int)B1DataNodeHelper.GetUIntAttribute(adventureModeStageNode, "PlayCountMax");
		int stagePlayCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStagePlayCount((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex);
		int num2 = Math.Max(num - stagePlayCount, 0);
		if (num2 >= 1)
		{
			return;
		}
		int stagePlayCountResetCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStagePlayCountResetCount((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex);
		// The price depends on how many resets were already used and on the difficulty, so the
		// next reset can cost a different amount.
		int adventureModePlayCountResetTablePrice = B1DataNodeHelper.GetAdventureModePlayCountResetTablePrice(stagePlayCountResetCount, (int)this._stageDifficultyIndex);
		int adventureModePlayCountResetTableResetCountMax = B1DataNodeHelper.GetAdventureModePlayCountResetTableResetCountMax();
		// Below the reset limit, an OK/Cancel dialog shows resets left (limit minus used) out of
		// the limit, plus the cash price. For example, a limit of 3 with 1 used shows 2 of 3. At
		// or above the limit, only the reset-max notice appears.
		if (stagePlayCountResetCount < adventureModePlayCountResetTableResetCountMax)
		{
			int num3 = Math.Max(0, adventureModePlayCountResetTableResetCountMax - stagePlayCountResetCount);
			string systemMessage = B1DataNodeHelper.GetSystemMessage(742u);
			string systemMessage2 = B1DataNodeHelper.GetSystemMessage(743u);
			string newValue = B1GlobalHelper.HandleFormat(systemMessage2, new string[]
			{
				num3.ToString(),
				adventureModePlayCountResetTableResetCountMax.ToString()
			});
			string right = B1GlobalHelper.PriceString(null, adventureModePlayCountResetTablePrice, "cashpoint", true, string.Empty, string.Empty);
			B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(systemMessage, newValue, right, new B1UIPopupNoticeIdentity.CallbackOk(this.CallbackOkPlayCountReset), null);
		}
		else
		{
			B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.AdventureMode_PlayCountResetMax, null, null);
		}
	}

	/// <summary>
	/// The price is looked up again when OK is pressed. A cash balance below it opens the charge
	/// notice with the gold shop tab instead of sending the request.
	/// </summary>
	public void CallbackOkPlayCountReset()
	{
		int stagePlayCountResetCount = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStagePlayCountResetCount((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex);
		int adventureModePlayCountResetTablePrice = B1DataNodeHelper.GetAdventureModePlayCountResetTablePrice(stagePlayCountResetCount, (int)this._stageDifficultyIndex);
		if (MonoSingleton<B1GameClient>.Instance.Player.GetCash() < adventureModePlayCountResetTablePrice)
		{
			B1LobbyManager.Instance.OpenPopupNotice("ChargeCrystal", new B1UIPopupNoticeIdentity.CallbackOk(B1UIPopupNoticeIdentity.OpenShopTabGold), null);
			return;
		}
		this.RequestPlayCountResetAsync();
	}

	/// <summary>
	/// On success, the play count label is refreshed, and the stage select popup, if found, updates
	/// its play-count mark for this stage. A network error offers a retry of this same request.
	/// </summary>
	public void RequestPlayCountResetAsync()
	{
		B1LobbyManager.Instance.PopupTopEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);
		MonoSingleton<B1GameClient>.Instance.TryAdventureModeStagePlayCountReset((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex, delegate(B1GameResultCode result)
		{
			B1LobbyManager.Instance.PopupTopEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);
			if (result == B1GameResultCode.Success)
			{
				this.UpdateUIPlayCount(null);
				B1PopupAdventureModeStageSelect b1PopupAdventureModeStageSelect = B1LobbyManager.Instance.GetPopup("Popup_AdventureModeStageSelect") as B1PopupAdventureModeStageSelect;
				if (b1PopupAdventureModeStageSelect != null)
				{
					b1PopupAdventureModeStageSelect.UpdateStagePlayCountMark((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex);
				}
			}
			else if (result == B1GameResultCode.NetworkError)
			{
				B1LobbyManager.Instance.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(this.RequestPlayCountResetAsync), null);
			}
			else
			{
				B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
			}
		});
	}

	/// <summary>
	/// No local ticket or play-count check is made; the server result decides what happens. A
	/// play-count-max result goes to the reset flow, and a network error offers a retry of this
	/// whole handler.
	/// </summary>
	public void OnClickAutoClear()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		B1LobbyManager.Instance.PopupTopEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);
		MonoSingleton<B1GameClient>.Instance.TryAdventureModeStageClearAutoTicket((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex, delegate(B1GameResultCode gameResultCode, List<KeyValuePair<B1ItemData, int>> rewardItems)
		{
			B1LobbyManager.Instance.PopupTopEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);
			if (gameResultCode == B1GameResultCode.Success)
			{
				B1LobbyManager.Instance.OpenPopup("Popup_ItemList", false);
				B1PopupItemList b1PopupItemList = B1LobbyManager.Instance.GetPopup("Popup_ItemList") as B1PopupItemList;
				B1DataNode adventureModeStageNode = B1DataNodeHelper.GetAdventureModeStageNode((int)this._areaIndex, (int)this._stageDifficultyIndex, (int)this._stageIndex);
				// These table ids are used only to build display entries for gold and experience.
				// The amounts travel as the pair values.
				uint goldItemTableId = 22601u;
				uint expItemTableId = 23001u;
				int adventureModeStageTotalGold = B1DataNodeHelper.GetAdventureModeStageTotalGold(adventureModeStageNode);
				int adventureModePlayerExp = (int)B1DataNodeHelper.GetAdventureModePlayerExp(this._areaIndex, this._stageDifficultyIndex, this._stageIndex);
				B1ItemData goldItem = new B1ItemData(goldItemTableId, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
				B1ItemData expItem = new B1ItemData(expItemTableId, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
				// Each entry is inserted at index 0, so experience ends up first and gold second,
				// ahead of the returned drops.
				rewardItems.Insert(0, new KeyValuePair<B1ItemData, int>(goldItem, adventureModeStageTotalGold));
				rewardItems.Insert(0, new KeyValuePair<B1ItemData, int>(expItem, adventureModePlayerExp));
				// The delegate checks the level-changed flag and, if it is set, clears it before
				// opening the level-up notice, so the notice shows once per change.
				b1PopupItemList.SetRewardViewInfo(rewardItems, delegate
				{
					if (MonoSingleton<B1GameClient>.Instance.Player.GetPlayerLevelChanged())
					{
						MonoSingleton<B1GameClient>.Instance.Player.SetPlayerLevelChanged(false);
						B1LobbyManager.Instance.OpenPopup("Popup_Notice", false);
						B1PopupNotice popupNotice = B1LobbyManager.Instance.GetPopup("Popup_Notice") as B1PopupNotice;
						popupNotice.SetPlayerLevelUpDesc();
					}
				});
				string adventureModeTableAutoClearResultTitle = B1DataNodeHelper.GetAdventureModeTableAutoClearResultTitle(adventureModeStageNode);
				string adventureModeTableAutoClearResultDesc = B1DataNodeHelper.GetAdventureModeTableAutoClearResultDesc(adventureModeStageNode);
				b1PopupItemList.SetHeaderText(adventureModeTableAutoClearResultTitle);
				b1PopupItemList.SetDescText(adventureModeTableAutoClearResultDesc);
				// The labels, the stage select slot and the lobby are refreshed so that play and
				// ticket counts match the server after the clear.
				this.UpdateUIPlayCount(adventureModeStageNode);
				this.UpdateUIAutoClearTicketCount(adventureModeStageNode);
				B1PopupAdventureModeStageSelect b1PopupAdventureModeStageSelect = B1LobbyManager.Instance.GetPopup("Popup_AdventureModeStageSelect") as B1PopupAdventureModeStageSelect;
				b1PopupAdventureModeStageSelect.UpdateUIStageSlot((int)this._stageIndex);
				B1LobbyManager.Instance.UpdateUILobby();
			}
			else if (gameResultCode == B1GameResultCode.AdventureMode_PlayCountMax)
			{
				this.OnClickPlayCountReset();
			}
			else if (gameResultCode == B1GameResultCode.NetworkError)
			{
				B1LobbyManager.Instance.OpenPopupNotice(gameResultCode, new B1UIPopupNoticeIdentity.CallbackOk(this.OnClickAutoClear), null);
			}
			else
			{
				B1LobbyManager.Instance.OpenPopupNotice(gameResultCode, null, null);
			}
		});
	}

	public void OnClickAutoReplayCheck()
	{
	}

	/// <summary>
	/// While buff time remains, only an already-active notice appears. Otherwise the ads-select
	/// popup is filled from the player info table and wired to the ad and cash handlers below.
	/// </summary>
	public void OnClickAutoReplayBuff()
	{
		int autoReplayBuffReminTimeSec = MonoSingleton<B1GameClient>.Instance.Player.GetAutoReplayBuffReminTimeSec();
		if (autoReplayBuffReminTimeSec > 0)
		{
			string systemMessage = B1DataNodeHelper.GetSystemMessage(713u);
			string playerInfoTableAutoReplayBuffAleadyDesc = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffAleadyDesc(B1DataNodeHelper.GetPlayerInfoTable());
			string systemMessage2 = B1DataNodeHelper.GetSystemMessage(103u);
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(systemMessage, playerInfoTableAutoReplayBuffAleadyDesc, systemMessage2, null);
		}
		else
		{
			B1DataNode playerInfoTable = B1DataNodeHelper.GetPlayerInfoTable();
			int playerInfoTableAutoReplayBuffRechargePriceCash = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargePriceCash(playerInfoTable);
			string playerInfoTableAutoReplayBuffPopupTitle = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffPopupTitle(playerInfoTable);
			string playerInfoTableAutoReplayBuffPopupDesc = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffPopupDesc(playerInfoTable);
			string playerInfoTableAutoReplayBuffRechargeCashIconName = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargeCashIconName(playerInfoTable);
			string playerInfoTableAutoReplayBuffRechargeCashTitle = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargeCashTitle(playerInfoTable);
			// The cash option's label is the key sprite tag, "X" and the recharge price.
			string arg = B1StringHelper.StrBuilder.Append("[sprite icon_key]X").Append(playerInfoTableAutoReplayBuffRechargePriceCash).ToString();
			string playerInfoTableAutoReplayBuffRechargeAdsIconName = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargeAdsIconName(playerInfoTable);
			string playerInfoTableAutoReplayBuffRechargeAdsTitle = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargeAdsTitle(playerInfoTable);
			string playerInfoTableAutoReplayBuffRechargeAdsDesc = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargeAdsDesc(playerInfoTable);
			// The popup is fetched by name before it is opened, then filled after opening.
			B1PopupAdsSelect b1PopupAdsSelect = B1LobbyManager.Instance.GetPopup("Popup_AdsSelect") as B1PopupAdsSelect;
			B1LobbyManager.Instance.OpenPopup("Popup_AdsSelect", false);
			b1PopupAdsSelect.SetInfo(playerInfoTableAutoReplayBuffPopupTitle, playerInfoTableAutoReplayBuffPopupDesc, playerInfoTableAutoReplayBuffRechargeAdsIconName, playerInfoTableAutoReplayBuffRechargeAdsTitle, playerInfoTableAutoReplayBuffRechargeAdsDesc, playerInfoTableAutoReplayBuffRechargeCashIconName, playerInfoTableAutoReplayBuffRechargeCashTitle, arg);
			b1PopupAdsSelect.SetCallback(new B1PopupAdsSelect.CallbackAdsSelect(this.OnClickAutoReplayBuffApplyByAds), new B1PopupAdsSelect.CallbackAdsSelect(this.OnClickAutoReplayBuffApplyByCash));
		}
	}

	/// <summary>
	/// The remaining buff time is checked again when the option is chosen. The recharge request
	/// (flagged true) is sent only after the ad finishes, and a network error's retry reruns this
	/// whole method, which shows another ad.
	/// </summary>
	public void OnClickAutoReplayBuffApplyByAds()
	{
		int autoReplayBuffReminTimeSec = MonoSingleton<B1GameClient>.Instance.Player.GetAutoReplayBuffReminTimeSec();
		if (autoReplayBuffReminTimeSec > 0)
		{
			string systemMessage = B1DataNodeHelper.GetSystemMessage(713u);
			string playerInfoTableAutoReplayBuffAleadyDesc = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffAleadyDesc(B1DataNodeHelper.GetPlayerInfoTable());
			string systemMessage2 = B1DataNodeHelper.GetSystemMessage(103u);
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(systemMessage, playerInfoTableAutoReplayBuffAleadyDesc, systemMessage2, null);
		}
		else
		{
			B1LobbyManager.Instance.LoadingActive(true);
			B1LobbyManager.Instance.PopupEventBlock(true);
			MonoSingleton<B1AdsManager>.Instance.Show(delegate(B1AdsManager.ShowResult showResult)
			{
				B1LobbyManager.Instance.LoadingActive(false);
				B1LobbyManager.Instance.PopupEventBlock(false);
				if (showResult == B1AdsManager.ShowResult.Finished)
				{
					B1LobbyManager.Instance.PopupTopEventBlock(true);
					MonoSingleton<B1GameClient>.Instance.TryAutoReplayBuffRecharge(true, delegate(B1GameResultCode result)
					{
						// On success, the ads-select popup closes and a result notice appears. The
						// auto-replay label is not refreshed by this handler.
						B1LobbyManager.Instance.PopupTopEventBlock(false);
						if (result == B1GameResultCode.Success)
						{
							B1LobbyManager.Instance.ClosePopup("Popup_AdsSelect", false);
							string systemMessage3 = B1DataNodeHelper.GetSystemMessage(812u);
							string playerInfoTableAutoReplayBuffRechargeResultDesc = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargeResultDesc(B1DataNodeHelper.GetPlayerInfoTable());
							string systemMessage4 = B1DataNodeHelper.GetSystemMessage(103u);
							B1LobbyManager.Instance.OpenPopupNoticeOkOnly(systemMessage3, playerInfoTableAutoReplayBuffRechargeResultDesc, systemMessage4, null);
							this.OnClickAutoReplayCheck();
						}
						else if (result == B1GameResultCode.NetworkError)
						{
							B1LobbyManager.Instance.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(this.OnClickAutoReplayBuffApplyByAds), null);
						}
						else
						{
							B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
						}
					});
				}
			}, false);
		}
	}

	/// <summary>
	/// This path checks the buff's enabled state rather than its remaining time, and sends the
	/// recharge flagged false with no ad. A network error's retry resends it.
	/// </summary>
	public void OnClickAutoReplayBuffApplyByCash()
	{
		bool autoReplayBuffEnabled = MonoSingleton<B1GameClient>.Instance.Player.GetAutoReplayBuffEnabled();
		if (autoReplayBuffEnabled)
		{
			string systemMessage = B1DataNodeHelper.GetSystemMessage(713u);
			string playerInfoTableAutoReplayBuffAleadyDesc = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffAleadyDesc(B1DataNodeHelper.GetPlayerInfoTable());
			string systemMessage2 = B1DataNodeHelper.GetSystemMessage(103u);
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(systemMessage, playerInfoTableAutoReplayBuffAleadyDesc, systemMessage2, null);
		}
		else
		{
			B1LobbyManager.Instance.PopupTopEventBlock(true);
			MonoSingleton<B1GameClient>.Instance.TryAutoReplayBuffRecharge(false, delegate(B1GameResultCode result)
			{
				B1LobbyManager.Instance.PopupTopEventBlock(false);
				if (result == B1GameResultCode.Success)
				{
					B1LobbyManager.Instance.ClosePopup("Popup_AdsSelect", false);
					string systemMessage3 = B1DataNodeHelper.GetSystemMessage(812u);
					string playerInfoTableAutoReplayBuffRechargeResultDesc = B1DataNodeHelper.GetPlayerInfoTableAutoReplayBuffRechargeResultDesc(B1DataNodeHelper.GetPlayerInfoTable());
					string systemMessage4 = B1DataNodeHelper.GetSystemMessage(103u);
					B1LobbyManager.Instance.OpenPopupNoticeOkOnly(systemMessage3, playerInfoTableAutoReplayBuffRechargeResultDesc, systemMessage4, null);
					this.OnClickAutoReplayCheck();
				}
				else if (result == B1GameResultCode.NetworkError)
				{
					B1LobbyManager.Instance.OpenPopupNotice(result, new B1UIPopupNoticeIdentity.CallbackOk(this.OnClickAutoReplayBuffApplyByCash), null);
				}
				else
				{
					B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
				}
			});
		}
	}

	/// <summary>
	/// A ticked box is simply unticked. Ticking is free with the auto-skill buff; otherwise gold
	/// must be at least the stage's auto-skill price. For example, a price of 500 with 400 gold
	/// shows the gold-shortage notice and leaves the box unticked. Gold is only compared here,
	/// never spent.
	/// </summary>
	public void OnClickAutoSkillCheck()
	{
		if (this._gameReadyIdentity.AutoSkillCheck.IsVisible)
		{
			this._gameReadyIdentity.AutoSkillCheck.IsVisible = false;
			return;
		}
		if (!MonoSingleton<B1GameClient>.Instance.Player.GetAutoSkillBuffEnabled())
		{
			B1DataNode adventureModeStageNode = B1DataNodeHelper.GetAdventureModeStageNode(this._areaIndex, this._stageDifficultyIndex, this._stageIndex);
			int adventureModeTableAutoSkillGold = B1DataNodeHelper.GetAdventureModeTableAutoSkillGold(adventureModeStageNode);
			if (MonoSingleton<B1GameClient>.Instance.Player.GetGold() < adventureModeTableAutoSkillGold)
			{
				B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.Player_GoldShortage, null, null);
				return;
			}
		}
		this._gameReadyIdentity.AutoSkillCheck.IsVisible = true;
	}
}
