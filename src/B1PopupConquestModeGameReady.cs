/*
 * Drives the lobby popup where a player gets ready for one conquest-mode stage. It shows the stage
 * name, boss HP, a three-member team with HP or revival timers, reward items, potion and play
 * counts, and it controls when the battle may start. SetCurrentStage must store a non-negative
 * stage index before UpdateUI or its helpers draw anything. Clicking a team slot records that
 * position and opens a character change panel, which borrows lobby player objects into
 * _changePlayers; CloseCharacterChangePanel returns them all. Each server request blocks popup
 * input until its callback runs, and a network error offers a notice whose OK retries the same
 * request.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SceneManagement;
using Spine.Unity;

public class B1PopupConquestModeGameReady : B1PopupBase
{
	/// <summary>
	/// Looked up by PopupName on the first Enter and kept for later entries.
	/// </summary>
	private dfPanel _popupPanel;
	/// <summary>
	/// Taken from the panel once. The UpdateUI family returns early while it is null, but Enter,
	/// Update and the click handlers use it without a check.
	/// </summary>
	private B1UIPopupConquestModeGameReadyIdentity _identity;
	/// <summary>
	/// Holds the fractional seconds carried between frames, so Update does its slot refresh roughly
	/// once per second instead of every frame.
	/// </summary>
	private float _timeAccumSec;
	private long _remainTimeSec;
	/// <summary>
	/// UseHPPotionResultDelay waits for this effect's current animation to end and then hides it.
	/// </summary>
	private GameObject _blingStarEffect;
	/// <summary>
	/// Table id of the character that the last potion or revival button targeted. The potion,
	/// revival and ads callbacks read it after the user answers a popup, so it must stay set until
	/// those requests finish.
	/// </summary>
	private uint _lastCharTableId;
	/// <summary>
	/// Team position (0, 1 or 2) of the last potion button pressed.
	/// </summary>
	private int _lastCharPositionIndex;
	/// <summary>
	/// -1 means no stage is chosen. Every UpdateUI helper that checks it returns without drawing,
	/// and Leave puts it back to -1.
	/// </summary>
	private int _currentStageIndex = -1;
	/// <summary>
	/// Lobby player objects dequeued from B1LobbyManager for the change panel, keyed by character
	/// table id. They belong to the pool, and CloseCharacterChangePanel enqueues each one back and
	/// clears the map.
	/// </summary>
	private Dictionary<uint /* charTableId */, GameObject> _changePlayers = new Dictionary<uint, GameObject>();
	private List<B1UIConquestModeCharSlotRowIdentity> _CharSlotRowIdentityList = new List<B1UIConquestModeCharSlotRowIdentity>();
	/// <summary>
	/// Team position being edited in the change panel. It is -1 while the panel is closed, and
	/// OnClickChangeCharacterSlot writes the team at this index.
	/// </summary>
	private int _curChangeTeamIndex = -1;

	public B1PopupConquestModeGameReady(string name) : base(name)
	{
		// 직접 비율계산으로 화면 꽉 채우던것을 TargetResolution 사용하도록 함
		tk2dCamera skillClipCamera = B1LobbyManager.Instance.ClipCameraConquestModeCharChange;
		if (skillClipCamera != null)
		{
			var inheritConfig = skillClipCamera.InheritConfig;
			if (inheritConfig != null)
			{
				// Scale between the target width and the native width. For example, a 1280 target
				// over a 1280 native width gives an aspect of 1.
				float aspect = inheritConfig.TargetResolution.x / (float)inheritConfig.SettingsRoot.nativeResolutionWidth;
				// Extra height, in native units, that the target resolution needs beyond the
				// native height. For example, 960 tall at aspect 1 over a 720 native height gives
				// ceil(960 - 720) = 240.
				int extendHeight = Mathf.CeilToInt((inheritConfig.TargetResolution.y * (1 / aspect)) - inheritConfig.SettingsRoot.nativeResolutionHeight);
				if (extendHeight > 0)
				{
					Vector4 viewportRegion = skillClipCamera.viewportRegion;
					// Moves the region down by half the extra height and grows it by the full
					// amount, so the extension is split evenly. With 240, y drops by 120 and w
					// grows by 240.
					viewportRegion.y -= (extendHeight * 0.5f);
					viewportRegion.w += extendHeight;
					skillClipCamera.viewportRegion = viewportRegion;
				}
			}
		}
	}

	/// <summary>
	/// Returns the B1LobbyPlayer of a character borrowed for the change panel, or null when that id
	/// is not in _changePlayers, for example before the panel opens or after it closes.
	/// </summary>
	public B1LobbyPlayer GetChangeLobbyPlayer(uint charTableId)
	{
		GameObject characterObject;
		if (_changePlayers.TryGetValue(charTableId, out characterObject))
		{
			B1LobbyPlayer lobbyPlayer = characterObject.GetComponent<B1LobbyPlayer>();
			return lobbyPlayer;
		}
		return null;
	}

	public override void Enter()
	{
		if (_popupPanel == null)
		{
			_popupPanel = B1LobbyManager.Instance.GetPanel(PopupName);
		}

		if (_identity == null && _popupPanel != null)
		{
			_identity = B1ObjectHelper.GetSafeComponent<B1UIPopupConquestModeGameReadyIdentity>(_popupPanel);
		}

		// Camera Culling 설정
		tk2dCamera skillClipCamera = B1LobbyManager.Instance.ClipCameraConquestModeCharChange;
		if (skillClipCamera != null)
		{
			var inheritConfig = skillClipCamera.InheritConfig;
			if (inheritConfig != null)
			{
				// Swaps culling masks. The clip camera takes the inherited camera's layers, and
				// the inherited camera then draws nothing, so those layers render only through the
				// clipped viewport. The copy must come before the zeroing, or the clip camera
				// would copy 0. Leave swaps them back.
				skillClipCamera.GetComponent<Camera>().cullingMask = inheritConfig.GetComponent<Camera>().cullingMask;
				inheritConfig.GetComponent<Camera>().cullingMask = 0;
			}
		}

		// Starts each entry with the change panel hidden, the arrows off and any leftover borrowed
		// players returned to the pool.
		CloseCharacterChangePanel();

		// ItemSlot에는 깊이 업데이트를 안해서 깊이 수동 설정 (각각 설정해줘야 나중에 추가된것들이 설정됨)
		B1UIInvenSlotRowIdenty invenSlotRowIdentity = B1ObjectHelper.GetSafeComponent<B1UIInvenSlotRowIdenty>(_identity.DropItemScrollPanel.VirtualScrollingTile);
		invenSlotRowIdentity.SetItemTableIdBase();
		// Points every slot's event binding at the drop tooltip, so each reward slot in the scroll
		// row feeds the same tooltip component.
		for (int i = 0; i < invenSlotRowIdentity.InvenSlotPanelList.Length; ++i)
		{
			// dfControl은 중간에 추가된게 아니고 셋팅이 다끝난 마지막에 나타나는거라서 조건이 InvenSlotPanelList.Count로 되어 있는 것은 아닙니다.
			dfEventBinding eventBinding = invenSlotRowIdentity.InvenSlotPanelList[i].GetComponent<dfEventBinding>();
			eventBinding.DataTarget.Component = _identity.DropItemToolTip;
		}

		// Draws only if a stage index was already set. If it is still -1, SetCurrentStage draws
		// later.
		UpdateUI();
	}

	public override void Leave()
	{
		// Clearing the stage here stops a later Enter from drawing the previous stage before
		// SetCurrentStage runs.
		_currentStageIndex = -1;
		B1LobbyManager.Instance.ResetOwnCharacterPosition();

		// Camera Culling 설정 해제
		tk2dCamera skillClipCamera = B1LobbyManager.Instance.ClipCameraConquestModeCharChange;
		if (skillClipCamera != null)
		{
			var inheritConfig = skillClipCamera.InheritConfig;
			if (inheritConfig != null)
			{
				// Reverses the swap made in Enter. The mask must be copied back to the inherited
				// camera before the clip camera's mask is zeroed.
				inheritConfig.GetComponent<Camera>().cullingMask = skillClipCamera.GetComponent<Camera>().cullingMask;
				skillClipCamera.GetComponent<Camera>().cullingMask = 0;
			}
		}
	}

	public override void Pause(bool invisible = false)
	{
	}

	public override void Resume()
	{
	}

	/// <summary>
	/// Redraws the whole popup for _currentStageIndex by calling each section updater in turn. It
	/// does nothing until both the identity and the stage index are available.
	/// </summary>
	public override void UpdateUI()
	{
		if (_identity == null)
		{
			return;
		}

		if (_currentStageIndex < 0)
		{
			return;
		}

		_identity.CheatClearBtn.IsVisible = MonoSingleton<B1GameClient>.Instance.IsCheatEnabled();

		// 상단 Stage명
		B1DataNode node = B1DataNodeHelper.GetConquestModeTableStageNode(_currentStageIndex);
		string stageName = B1DataNodeHelper.GetConquestModeTableStageName(node);
		_identity.HeaderTitleLabel.Text = stageName;

		UpdateUIParty();

		// 클리어보상
		UpdateUIDropInfo();

		// 포션 개수
		UpdateUIHPPotion();

		// 플레이횟수
		UpdateUIPlayCount();

		// 몬스터레벨
		UpdateUIMonsterLevel();

		// 스테이지 시작
		B1DataNode stageTableNode = B1DataNodeHelper.GetConquestModeTableStageNode(_currentStageIndex);
		int revivalCount = B1DataNodeHelper.GetConquestModeTableShieldCount(stageTableNode);
		string stageStart = B1DataNodeHelper.GetSystemMessage(9702);
		// The battle button shows the start message, a line break, the shield sprite and the
		// shield count, for example "...\n[sprite icon_shield]X3" for a count of 3.
		_identity.BattleStartBtnLabel.Text = B1StringHelper.StrBuilder.Append(stageStart).Append("\n[sprite icon_shield]X").Append(revivalCount).ToString();
	}

	public override void Update()
	{
		// Subtracts only the whole seconds. For example, 0.7 + 0.5 = 1.2 runs one refresh and
		// keeps 0.2, and a 2.3-second stall also runs only one refresh and keeps 0.3.
		_timeAccumSec += Time.deltaTime;
		if (_timeAccumSec >= 1f)
		{
			float floored = Mathf.Floor(_timeAccumSec);
			_timeAccumSec -= floored;

			// Zero means not fetched yet. The clock is read lazily, at most once per refresh, and
			// only when a filled slot exists.
			long nowUtcTicks = 0;
			bool hasDeathAndNotRevived = false;
			for (int i = 0; i < _identity.CharSlotList.Length; ++i)
			{
				B1UIConquestModeCharSlotIdentity charSlotIdentity = _identity.CharSlotList[i];
				if (charSlotIdentity == null)
				{
					continue;
				}

				// 0 and uint.MaxValue both mean the slot has no character, so it has no revival
				// state to query.
				if (charSlotIdentity.CharTableId == 0 || charSlotIdentity.CharTableId == uint.MaxValue)
				{
					continue;
				}

				if (nowUtcTicks == 0)
				{
					nowUtcTicks = UnbiasedTime.Instance.UtcNow().Ticks;
				}

				bool exists = false;
				long revivalRemainTimeTick = 0;
				bool isNeedRevival = false;
				MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterRevivalState(nowUtcTicks, charSlotIdentity.CharTableId, out exists, out revivalRemainTimeTick, out isNeedRevival);
				// A character now needs revival, so the party is rebuilt and a visible change
				// panel is rebuilt too. The loop stops because UpdateUIParty has already redrawn
				// every team slot.
				if (isNeedRevival)
				{
					UpdateUIParty();
					if (_identity.CharChangePanel.IsVisible)
					{
						OpenCharacterChangePanel();
					}
					break;
				}
				else if (exists)
				{
					charSlotIdentity.UpdateUI(charSlotIdentity.CharTableId);
				}
			}


			// While the change panel is open, every candidate slot currently present in the
			// virtual rows is redrawn, so its state keeps updating each second.
			if (_identity.CharChangePanel.IsVisible)
			{
				for (int rowIndex = 0; rowIndex < _identity.CharChangeScrollPanel.Controls.Count; ++rowIndex)
				{
					B1UIConquestModeCharSlotRowIdentity charChangeRowIdentity =
						_identity.CharChangeScrollPanel.Controls[rowIndex].GetComponent<B1UIConquestModeCharSlotRowIdentity>();
					if (charChangeRowIdentity == null)
					{
						continue;
					}
					for (int index = 0; index < charChangeRowIdentity.CharSlotIdentityList.Length; ++index)
					{
						B1UIConquestModeCharSlotIdentity charSlot = charChangeRowIdentity.CharSlotIdentityList[index];
						if (charSlot != null)
						{
							charSlot.UpdateUI(charSlot.CharTableId);
						}
					}
				}
			}
		}
	}

	public void OnClickClose()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

		// Returns the borrowed lobby players before the popup closes and the character positions
		// are reset.
		CloseCharacterChangePanel();

		B1LobbyManager.Instance.ResetOwnCharacterPosition();
		B1LobbyManager.Instance.ClosePopup(PopupName, false);
	}

	/// <summary>
	/// Entry point that chooses the stage. It stores the index and redraws at once, so it works
	/// whether it runs before or after Enter.
	/// </summary>
	public void SetCurrentStage(int stageIndex)
	{
		_currentStageIndex = stageIndex;
		UpdateUI();
	}

	/// <summary>
	/// Splits the stage's reward item ids into rows of five for the virtual scroll panel. Item
	/// index i goes to row i / 5, so 12 items become rows of 5, 5 and 2. An empty list gives no
	/// rows and no scroll reset.
	/// </summary>
	public void UpdateUIDropInfo()
	{
		if (_identity == null)
		{
			return;
		}

		if (_currentStageIndex < 0)
		{
			return;
		}

		B1DataNode node = B1DataNodeHelper.GetConquestModeTableStageNode(_currentStageIndex);
		B1ConquestModeData.ConquestModeStageData stageData = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageData(_currentStageIndex);
		if (stageData == null)
		{
			return;
		}

		int colCount = 5;
		int rowIndex = 0;
		List<List<uint>> rows = new List<List<uint>>();
		for (int itemIndex = 0; itemIndex < stageData.rewardItemTableIdList.Count; ++itemIndex)
		{
			rowIndex = itemIndex / colCount;
			if (rowIndex >= rows.Count)
			{
				rows.Add(new List<uint>());
			}

			rows[rowIndex].Add(stageData.rewardItemTableIdList[itemIndex]);
		}

		// ItemSlot에는 깊이 업데이트를 안해서 깊이 수동 설정 (각각 설정해줘야 나중에 추가된것들이 설정됨)
		B1UIInvenSlotRowIdenty invenSlotRowIdentity = B1ObjectHelper.GetSafeComponent<B1UIInvenSlotRowIdenty>(_identity.DropItemScrollPanel.VirtualScrollingTile);
		// Resets the slot row's item-id base before the rows are virtualized again.
		invenSlotRowIdentity.SetItemTableIdBase();

		// Scrolls back to the top only when there is content, so an old scroll offset does not
		// hide the new first row.
		if (rows.Count > 0)
		{
			_identity.DropItemScrollPanel.ScrollToTop();
		}

		_identity.DropItemScrollPanel.Virtualize(rows);
	}

	public void UpdateUIHPPotion()
	{
		if (_identity == null)
		{
			return;
		}

		if (_currentStageIndex < 0)
		{
			return;
		}

		int count = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetHPPotionCount();
		_identity.PotionCountLabel.Text = count.ToString();
	}

	/// <summary>
	/// Shows one level when the minimum equals the maximum. Otherwise it shows a range, so min 10
	/// and max 20 become the level text, then "10 ~ 20", then the suffix.
	/// </summary>
	public void UpdateUIMonsterLevel()
	{
		if (_identity == null)
		{
			return;
		}

		int minLevel = 0;
		int maxLevel = 0;
		MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageMonsterLevelMinMax(_currentStageIndex, out minLevel, out maxLevel);

		string levelDesc = B1DataNodeHelper.GetSystemMessage(9703);
		if (minLevel == maxLevel)
		{
			//10레벨 
			_identity.MonsterLevelLabel.Text = B1StringHelper.StrBuilder.Append(levelDesc).Append(minLevel).ToString();
		}
		else
		{
			//10 ~ 20레벨
			_identity.MonsterLevelLabel.Text = B1StringHelper.StrBuilder.Append(levelDesc).Append(minLevel).Append(" ~ ").Append(maxLevel).Append(" 랜덤").ToString();
		}
	}

	/// <summary>
	/// Shows remaining tickets over the daily free count, for example "2/5". At zero or fewer, the
	/// count is wrapped in red markup, for example "[color #ff0000]0[/color]/5", and the plus icon
	/// appears as the way to recharge.
	/// </summary>
	public void UpdateUIPlayCount()
	{
		if (_identity == null)
		{
			return;
		}

		if (_currentStageIndex < 0)
		{
			return;
		}

		B1DataNode node = B1DataNodeHelper.GetConquestModeTableStageNode(_currentStageIndex);
		int dailyFreePlayCount = B1DataNodeHelper.GetConquestModeTableDailyFreePlayCount(node);

		string playCountDesc = null;
		int stagePlayTicketCount = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStagePlayTicketCount(_currentStageIndex);
		if (stagePlayTicketCount > 0)
		{
			playCountDesc = B1StringHelper.StrBuilder.Append(stagePlayTicketCount).Append("/").Append(dailyFreePlayCount).ToString();
		}
		else
		{
			playCountDesc = B1StringHelper.StrBuilder.Append("[color #ff0000]")
				.Append(stagePlayTicketCount)
				.Append("[/color]")
				.Append("/")
				.Append(dailyFreePlayCount)
				.ToString();
		}

		_identity.PlayCountLabel.Text = playCountDesc;
		_identity.PlayCountPlusIcon.IsVisible = (stagePlayTicketCount <= 0);
	}

	/// <summary>
	/// Rebuilds the boss HP bar, all three team slots and the party HP total from conquest-mode
	/// state. For each position, it shows an empty-slot prompt or the character's grade, name, HP
	/// or revival countdown, and places the character's lobby hero over the slot panel.
	/// </summary>
	public void UpdateUIParty()
	{
		if (_identity == null)
		{
			return;
		}

		if (_currentStageIndex < 0)
		{
			return;
		}

		B1DataNode node = B1DataNodeHelper.GetConquestModeTableStageNode(_currentStageIndex);

		// Resets all hero positions first, so that only characters still on the team get placed
		// again below.
		B1LobbyManager.Instance.ResetOwnCharacterPosition();

		// 보스몬스터 잔여 HP 바
		string bossHP = B1DataNodeHelper.GetSystemMessage(1210);
		int bossDamagedHPPercent = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageBossHPPercent(_currentStageIndex);
		_identity.BossHPLabel.Text = B1StringHelper.StrBuilder.Append(bossHP).Append(" : ").Append(bossDamagedHPPercent).Append("%").ToString();
		// The server value is a percentage, so 35 becomes a bar value of 0.35.
		_identity.BossHPProgress.Value = bossDamagedHPPercent / 100f;

		// 팀에 설정된 캐릭터들 조회
		int totalHP = 0;
		int remainHP = 0;
		for (int positionIndex = 0; positionIndex < 3; ++positionIndex)
		{
			uint charTableId = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetTeamCharacterTableId(positionIndex);

			// 팀 슬롯 생성
			if (_identity.CharSlotList[positionIndex] == null)
			{
				dfControl slotPanel = _identity.CharSlotPanelList[positionIndex];
				if (slotPanel.Controls.Count <= 0)
				{
					dfControl slotControl = slotPanel.AddPrefab(_identity.CharSlotControl.gameObject);
					slotControl.transform.position = slotPanel.transform.position;
				}
				_identity.CharSlotList[positionIndex] = _identity.CharSlotPanelList[positionIndex].Controls[0].GetComponent<B1UIConquestModeCharSlotIdentity>();
			}

			// uint.MaxValue marks an empty team position. It shows the plus button and prompt and
			// hides the character panel.
			_identity.CharSlotList[positionIndex].CharacterSelectPlus.IsVisible = (charTableId == uint.MaxValue);
			_identity.CharSlotList[positionIndex].CharacterSelectDescLabel.IsVisible = (charTableId == uint.MaxValue);
			_identity.CharSlotList[positionIndex].CharacterPanel.IsVisible = (charTableId != uint.MaxValue);

			// 슬랏에 셋팅
			_identity.CharSlotList[positionIndex].CharTableId = charTableId;
			if (charTableId != uint.MaxValue)
			{
				B1UIConquestModeCharSlotIdentity charSlotIdentity = _identity.CharSlotList[positionIndex];

				B1CharacterData characterData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(charTableId);
				characterData.UpdateStatus(); // 캐릭터가 경험치나 장비 변경시 Status System 그냥 갱신이 안되어서..
				int grade = characterData.GetGrade();
				charSlotIdentity.CharacterGrade.IsVisible = true;
				charSlotIdentity.CharacterGrade.SpriteName = B1GlobalStaticValue.GetIconCharacterGradeSpriteName2(grade);

				// 오너면 닉네임, 아니면 캐릭터명
				string name = B1StringHelper.CharacterNameString(charTableId);
				charSlotIdentity.NameLabel.Text = name;

				bool exists = false;
				long nowUtcTicks = UnbiasedTime.Instance.UtcNow().Ticks;
				bool isNeedRevival = false;
				long remainTick = 0;
				MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterRevivalState(nowUtcTicks, charTableId, out isNeedRevival, out remainTick, out exists);

				// Floors the fractional total and clamps the remaining HP at 0. A total of 1000.7
				// becomes 1000, and 1200 damage leaves 0 instead of -200. A character waiting for
				// revival counts toward the total but adds 0 to the remaining HP.
				int characterTotalHP = Mathf.FloorToInt(characterData.TotalHP);
				int characterRemainHP = (isNeedRevival) ? 0 :
					Mathf.Max(0, characterTotalHP - MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterDamagedHP(charTableId));
				totalHP += characterTotalHP;
				remainHP += characterRemainHP;

				// A character waiting for revival shows the countdown in the HP label and an empty
				// bar. The potion button is shown without its potion icon and carries the death
				// message, and the hero is placed in the "Dead" state.
				if (isNeedRevival)
				{
					long nowTicks = UnbiasedTime.Instance.UtcNow().Ticks;
					long remainTimeSec = B1GlobalHelper.GetRemainTimeSec(nowTicks, remainTick);
					string remainTimeString = B1GlobalHelper.SecondsToTimeString(remainTimeSec);

					string deathDesc = B1DataNodeHelper.GetSystemMessage(9225);

					charSlotIdentity.HPPotionBtn.IsVisible = true;
					charSlotIdentity.HPPotionBtnIcon.IsVisible = false;
					charSlotIdentity.HPLabel.Text = remainTimeString;
					charSlotIdentity.HPProgress.Value = 0;
					charSlotIdentity.HPPotionBtnLabel.Text = deathDesc;

					string currentState = "Dead";
					// Places the hero at the relative point (0.5, 0.8) of the slot panel, on the
					// popup overlap layer.
					Vector3 position = (Vector3)charSlotIdentity.SlotPanel.GetManager().GUIToWorldPoint(_identity.CharSlotPanelList[positionIndex], 0.5f, 0.8f);
					B1LobbyUIHelper.SetHeroPosition(position, _identity.CharSlotPanelList[positionIndex], charSlotIdentity.NameLabel, charTableId,
						"GUIPopupOverlap", currentState);
				}
				else
				{
					// Example: 750 of 1000 HP shows "750/1000" and a bar of 0.75. The potion
					// button appears only when HP is below the total.
					charSlotIdentity.HPLabel.Text = B1StringHelper.StrBuilder.Append(characterRemainHP).Append("/").Append(characterTotalHP).ToString();
					charSlotIdentity.HPProgress.Value = characterRemainHP / (float)characterTotalHP;

					if (characterRemainHP < characterTotalHP)
					{
						string partyHP = B1DataNodeHelper.GetSystemMessage(1233);
						charSlotIdentity.HPPotionBtn.IsVisible = true;
						charSlotIdentity.HPPotionBtnIcon.IsVisible = true;
						charSlotIdentity.HPPotionBtnLabel.Text = partyHP;
					}
					else
					{
						charSlotIdentity.HPPotionBtn.IsVisible = false;
					}

					string currentState = "Walk";
					Vector3 position = (Vector3)charSlotIdentity.SlotPanel.GetManager().GUIToWorldPoint(_identity.CharSlotPanelList[positionIndex], 0.5f, 0.8f);
					B1LobbyUIHelper.SetHeroPosition(position, _identity.CharSlotPanelList[positionIndex], charSlotIdentity.NameLabel, charTableId,
						"GUIPopupOverlap", currentState);
				}

				charSlotIdentity.Arrow.IsVisible = false;
			}
		}

		// Hides the party bar when no member contributed HP, which also avoids dividing by a total
		// of 0. For example, members with 1000 and 800 HP that took 200 and 0 damage show
		// 1600/1800, about 0.89.
		_identity.PartyHPProgress.IsVisible = (totalHP > 0);
		if (totalHP > 0)
		{
			string partyHP = B1DataNodeHelper.GetSystemMessage(1211);
			_identity.PartyHPLabel.Text = B1StringHelper.StrBuilder.Append(partyHP).Append(":").Append(remainHP).Append("/").Append(totalHP).ToString();
			_identity.PartyHPProgress.Value = remainHP / (float)totalHP;
		}

		// Potion use and revival refresh only through UpdateUIParty, so the potion count is
		// redrawn here as well.
		UpdateUIHPPotion();
	}

	public void OnClickSlot(uint charTableId)
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		// Finds the first team position whose slot holds this id. If several slots share an id,
		// such as two empty ones with uint.MaxValue, the lowest index wins.
		for (int i = 0; i < _identity.CharSlotList.Length; ++i)
		{
			if (_identity.CharSlotList[i].CharTableId == charTableId)
			{
				_curChangeTeamIndex = i;
				break;
			}
		}

		_identity.CharSlotList[_curChangeTeamIndex].Arrow.IsVisible = true;

		// 파티원 변경 패널 오픈
		OpenCharacterChangePanel();
	}

	/// <summary>
	/// Shows every owned character in rows of three in the change scroll panel, for example 7
	/// characters as rows of 3, 3 and 1. It hides the reward info and the battle button while open.
	/// </summary>
	public void OpenCharacterChangePanel()
	{
		// UI
		_identity.CharChangePanel.IsVisible = true;
		_identity.DropItemInfoPanel.IsVisible = false;
		_identity.BattleStartBtn.IsVisible = false;

		// 가용할 수 있는 모든 캐릭터
		List<B1CharacterData> characters = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacters();

		// UI 갱신
		int colCount = 3;
		int rowIndex = 0;
		List<List<uint>> rows = new List<List<uint>>();
		for (int charIndex = 0; charIndex < characters.Count; ++charIndex)
		{
			rowIndex = charIndex / colCount;
			if (rowIndex >= rows.Count)
			{
				rows.Add(new List<uint>());
			}

			rows[rowIndex].Add(characters[charIndex].GetTableId());
		}

		if (rows.Count > 0)
		{
			_identity.CharChangeScrollPanel.ScrollToTop();
		}

		// Virtualize must run before the placement loop below, because GetCharSlotPanel searches
		// the row controls that it creates.
		_identity.CharChangeScrollPanel.Virtualize(rows);

		// Borrows and places players only while the map size differs from the character count.
		// Once all are borrowed, reopening skips placement and only refreshes the animations
		// below.
		if (_changePlayers.Count != characters.Count)
		{
			for (int charIndex = 0; charIndex < characters.Count; ++charIndex)
			{
				B1CharacterData characterData = characters[charIndex];
				uint charTableId = characterData.GetTableId();

				GameObject characterObject = null;
				if (!_changePlayers.TryGetValue(charTableId, out characterObject))
				{
					characterObject = B1LobbyManager.Instance.DequeLobbyPlayerObject(charTableId);
					characterObject.SetActive(true);
					_changePlayers.Add(charTableId, characterObject);

					B1LobbyPlayer lobbyPlayer = characterObject.GetComponent<B1LobbyPlayer>();
					lobbyPlayer.UpdateStatus(true);
				}

				dfControl charSlotPanel = GetCharSlotPanel(charTableId);
				// A character with no realized slot in the virtual rows is hidden but stays
				// borrowed, so closing still returns it to the pool.
				if (charSlotPanel == null)
				{
					characterObject.SetActive(false);
					continue;
				}
				Vector3 characterPosition = (Vector3)_identity.CharChangeScrollPanel.GetManager().GUIToWorldPoint(charSlotPanel, 0.5f, 0.9f);
				characterObject.transform.parent = charSlotPanel.transform;
				characterObject.transform.position = characterPosition;
				// Parents the player to its slot so it follows the scroll, and moves it to the top
				// popup overlap layer.
				characterObject.layer = LayerMask.NameToLayer("GUIPopupTopOverlap");
			}
		}

		// HP가 0이면 Dead 캐릭터라서 원치않게 캐릭터가 서있는 상황 방지
		for (int charIndex = 0; charIndex < characters.Count; ++charIndex)
		{
			B1CharacterData characterData = characters[charIndex];
			uint charTableId = characterData.GetTableId();

			GameObject lobbyPlayerObject = null;
			if (_changePlayers.TryGetValue(charTableId, out lobbyPlayerObject))
			{
				SkeletonAnimation skeletonAnimation = lobbyPlayerObject.GetComponent<SkeletonAnimation>();
				bool hasDeathAndNotRevived = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterDeadAndNotRevived(charTableId);
				if (hasDeathAndNotRevived)
				{
					skeletonAnimation.AnimationName = "Dead";
				}
				else
				{
					skeletonAnimation.AnimationName = "Walk";
				}
				// Advances the skeleton by one second, so the chosen "Dead" or "Walk" pose is
				// applied at once instead of on a later frame.
				skeletonAnimation.Update(1f);
			}
		}

	}

	/// <summary>
	/// Searches every row control of the change scroll panel for the slot holding this id and
	/// returns that slot's panel. It returns null when the character is not in any currently
	/// realized row.
	/// </summary>
	private dfControl GetCharSlotPanel(uint charTableId)
	{
		for (int rowIndex = 0; rowIndex < _identity.CharChangeScrollPanel.Controls.Count; ++rowIndex)
		{
			B1UIConquestModeCharSlotRowIdentity charChangeRowIdentity =
				B1ObjectHelper.GetSafeComponent<B1UIConquestModeCharSlotRowIdentity>(_identity.CharChangeScrollPanel.Controls[rowIndex]);
			for (int index = 0; index < charChangeRowIdentity.CharSlotIdentityList.Length; ++index)
			{
				if (charChangeRowIdentity.CharSlotIdentityList[index] != null
					&& charChangeRowIdentity.CharSlotIdentityList[index].CharTableId == charTableId)
				{
					return charChangeRowIdentity.CharSlotPanelList[index];
				}
			}
		}
		return null;
	}

	public void UpdateUIChangeCharSlotList(List<uint> charTableIdList, dfScrollPanel charChangePanelScroll)
	{
	}

	public void UpdateCharChangeScrollPanelPos()
	{
		if (_identity == null)
		{
			return;
		}
	}

	/// <summary>
	/// Restores the normal ready view: arrows off, reward info and battle button shown, and no
	/// position being edited. Every borrowed player goes back to the lobby pool, and the map is
	/// cleared so the next open borrows again.
	/// </summary>
	public void CloseCharacterChangePanel()
	{
		if (_identity == null)
		{
			return;
		}

		for (int index = 0; index < _identity.CharSlotList.Length; ++index)
		{
			if (_identity.CharSlotList[index] != null)
			{
				_identity.CharSlotList[index].Arrow.IsVisible = false;
			}
		}

		_identity.DropItemInfoPanel.IsVisible = true;
		_identity.BattleStartBtn.IsVisible = true;
		_curChangeTeamIndex = -1;
		if (_changePlayers.Count > 0)
		{
			foreach (KeyValuePair<uint, GameObject> pair in _changePlayers)
			{
				B1LobbyManager.Instance.EnqueLobbyPlayerObject(pair.Key, pair.Value);
			}
			_changePlayers.Clear();
		}
		_identity.CharChangePanel.IsVisible = false;
	}

	public void OnClickCharacterChangePanelClose()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		CloseCharacterChangePanel();
	}

	/// <summary>
	/// Picking the character already at the edited position empties it (uint.MaxValue). Any other
	/// pick puts that character there. The team change must happen before
	/// CloseCharacterChangePanel, because closing resets _curChangeTeamIndex to -1.
	/// </summary>
	public void OnClickChangeCharacterSlot(dfControl selectedCharacterSlot)
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

		B1UIConquestModeCharSlotIdentity charSlotIdentity = selectedCharacterSlot.GetComponent<B1UIConquestModeCharSlotIdentity>();
		if (charSlotIdentity.CharTableId == MonoSingleton<B1GameClient>.Instance.ConquestMode.GetTeamCharacterTableId(_curChangeTeamIndex))
		{
			// 슬랏 비우기
			MonoSingleton<B1GameClient>.Instance.ConquestMode.SetTeamCharacterTableId(_curChangeTeamIndex, uint.MaxValue);
		}
		else
		{
			// 슬랏에 셋팅
			MonoSingleton<B1GameClient>.Instance.ConquestMode.SetTeamCharacterTableId(_curChangeTeamIndex, charSlotIdentity.CharTableId);
		}

		// Redraws the slots, which also turns the edited slot's arrow off before the panel closes.
		UpdateUIParty();

		CloseCharacterChangePanel();
	}

	public override void LateUpdate()
	{
	}

	/// <summary>
	/// Checks the team and tickets before asking the server to start. Each position must be filled
	/// and alive with HP above 0, and the first failing position shows its notice and stops the
	/// check. With no tickets left, it offers a paid ticket instead of starting.
	/// </summary>
	public void OnClickBattleStart()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		if (_currentStageIndex < 0)
		{
			return;
		}

		// 남베 체크
		for (int index = 0; index < 3; ++index)
		{
			uint charTableId = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetTeamCharacterTableId(index);
			// Also updates the empty-slot visuals while checking, so the prompt shows on the
			// position that blocked the start.
			_identity.CharSlotList[index].CharacterSelectPlus.IsVisible = (charTableId == uint.MaxValue);
			_identity.CharSlotList[index].CharacterSelectDescLabel.IsVisible = (charTableId == uint.MaxValue);
			_identity.CharSlotList[index].CharacterPanel.IsVisible = (charTableId != uint.MaxValue);
			if (charTableId == uint.MaxValue)
			{
				B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.ConquestMode_NeedTeamSetting);
				return;
			}

			B1CharacterData characterData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(charTableId);
			characterData.UpdateStatus();
			int characterTotalHP = Mathf.FloorToInt(characterData.TotalHP);
			int characterRemainHP = Mathf.Max(0, characterTotalHP - MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterDamagedHP(charTableId));
			bool hasDeathAndNotRevived = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterDeadAndNotRevived(charTableId);
			if (characterRemainHP <= 0 || hasDeathAndNotRevived)
			{
				B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.ConquestMode_NeedTeamHPRecovery);
				return;
			}
		}
		
		// 플레이 횟수
		int stagePlayTicketCount = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStagePlayTicketCount(_currentStageIndex);
		if (stagePlayTicketCount <= 0)
		{
			// 유료횟수 3/5, 3/4, 2/3, 1/2, 0/1, 더이상 구입할수 없습니다.
			B1DataNode node = B1DataNodeHelper.GetConquestModeTableStageNode(_currentStageIndex);
			int stageClearCount = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageClearCount(_currentStageIndex);
			int dailyFreePlayCount = B1DataNodeHelper.GetConquestModeTableDailyFreePlayCount(node);
			int[] cashCountList = B1DataNodeHelper.GetConquestModeTablePlayCashCountList(node);
			
			// Index of the next paid purchase, taken as clears beyond the free count. With 5 free
			// and 6 clears against a three-price list, the index is 1, so the second price is
			// charged and "2" of "3" is shown. With 8 clears, the index is 3, which is not below
			// the list length, so the maximum-reached notice appears.
			int currentCashBuyCount = stageClearCount - dailyFreePlayCount;
			if (currentCashBuyCount < 0)
			{
				// 무료 횟수인데 왜 구매 팝업이 떴지..
				return;
			}
			
			if (currentCashBuyCount < cashCountList.Length)
			{
				int availableCashBuyCount = cashCountList.Length - currentCashBuyCount;
				int maxCashBuyCount = cashCountList.Length;
				int price = cashCountList[currentCashBuyCount];

				string title = B1DataNodeHelper.GetSystemMessage(812);
				string priceStr = B1GlobalHelper.PriceString(price, "cashpoint");

				string descFormat = B1DataNodeHelper.GetConquestModeTablePlayTicketBuyDesc(node);
				string desc = B1GlobalHelper.HandleFormat(descFormat, new string[] { availableCashBuyCount.ToString(), maxCashBuyCount.ToString() });
				B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(title, desc, priceStr, RequestBuyPlayTicket);
			}
			else
			{
				B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.ConquestMode_PlayTicketRechargeCountMax);
			}
		}
		else
		{
			RequestConquestModeStageStartAsync();
		}
	}

	/// <summary>
	/// Asks the server to start the stage. On success, it stores each inventory character's current
	/// max HP for the battle, passes the stage, its random adventure indices, auto battle and gold
	/// buff to the scene bridge, and loads the game scene. Other result codes lead to a reset
	/// close, a ticket purchase offer, a retry or a plain notice.
	/// </summary>
	public void RequestConquestModeStageStartAsync()
	{
		B1LobbyManager.Instance.PopupTopEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);

		MonoSingleton<B1GameClient>.Instance.TryConquestModeStageStart(_currentStageIndex, delegate (B1GameResultCode result)
		{
			B1LobbyManager.Instance.PopupTopEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);
			if (result == B1GameResultCode.Success)
			{
				// Blocking and loading are switched back on at once because the scene change is
				// still pending. SceneChangeToGameScene releases them.
				B1LobbyManager.Instance.PopupTopEventBlock(true);
				B1LobbyManager.Instance.LoadingActive(true);
				for (int i = 0; i < MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacterSlotCount (); ++i)
				{
					B1CharacterData character = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacterByInvenIndex (i);

					// Refreshes the status first, so TotalHP reflects current experience and
					// equipment before it is recorded as the battle-start maximum.
					character.UpdateStatus ();
					MonoSingleton<B1GameClient>.Instance.ConquestMode.SetCharacterBattleStartMaxHP(character.GetTableId(), (int)character.TotalHP);
				}

				bool hasGoldBuff = MonoSingleton<B1GameClient>.Instance.Player.GetGoldBuffEnabled();

				B1ConquestModeData.ConquestModeStageData stageData = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageData(_currentStageIndex);

				bool autoBattle = MonoSingleton<B1OptionManager>.Instance.GetAutoBattleEnabled();
				B1SceneDataBridge.Instance.DataToGameConquestMode(_currentStageIndex, stageData.randomAdvAreaIndex, stageData.randomAdvDiffIndex, stageData.randomAdvStageIndex,
					autoBattle, hasGoldBuff);

				B1LobbyManager.Instance.LoadingScreen.LoadingStart();

				B1LobbyManager.Instance.StartCoroutine(SceneChangeToGameScene());
			}
			else if (result == B1GameResultCode.ConquestMode_NeedDailyReset)
			{
				// After the notice is acknowledged, the popup closes through a coroutine on the
				// lobby manager, and the conquest-mode list is redrawn.
				B1LobbyManager.Instance.OpenPopupNotice(result, delegate ()
				{
					B1LobbyManager.Instance.StartCoroutine(OnNeedDailyResetDelayClose());
				});
			}
			else if (result == B1GameResultCode.ConquestMode_PlayTicketShortage)
			{
				B1DataNode node = B1DataNodeHelper.GetConquestModeTableStageNode(_currentStageIndex);
				int stageClearCount = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageClearCount(_currentStageIndex);
				int dailyFreePlayCount = B1DataNodeHelper.GetConquestModeTableDailyFreePlayCount(node);
				int[] cashCountList = B1DataNodeHelper.GetConquestModeTablePlayCashCountList(node);

				int currentCashBuyCount = stageClearCount - dailyFreePlayCount;
				// Same purchase math as OnClickBattleStart, but both ends are checked, so a
				// negative index falls through to the maximum-reached notice.
				if (currentCashBuyCount >= 0 && currentCashBuyCount < cashCountList.Length)
				{
					int availableCashBuyCount = cashCountList.Length - currentCashBuyCount;
					int maxCashBuyCount = cashCountList.Length;
					int price = cashCountList[currentCashBuyCount];

					string title = B1DataNodeHelper.GetSystemMessage(812);
					string priceStr = B1GlobalHelper.PriceString(price, "cashpoint");

					string descFormat = B1DataNodeHelper.GetConquestModeTablePlayTicketBuyDesc(node);
					string desc = B1GlobalHelper.HandleFormat(descFormat, new string[] { availableCashBuyCount.ToString(), maxCashBuyCount.ToString() });
					B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(title, desc, priceStr, RequestBuyPlayTicket);
				}
				else
				{
					B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.ConquestMode_PlayTicketRechargeCountMax);
				}
			}
			else if (result == B1GameResultCode.NetworkError)
			{
				// Passing this method as the notice's OK callback repeats the whole start request.
				B1LobbyManager.Instance.OpenPopupNotice(result, RequestConquestModeStageStartAsync);
			}
			else
			{
				B1LobbyManager.Instance.OpenPopupNotice(result);
			}
		});
	}

	/// <summary>
	/// Buys one play ticket for the current stage. On success, it redraws this popup and flags the
	/// conquest-mode popup to redraw its own counts.
	/// </summary>
	public void RequestBuyPlayTicket()
	{
		B1LobbyManager.Instance.PopupTopEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);

		MonoSingleton<B1GameClient>.Instance.TryConquestModeBuyPlayTicket(_currentStageIndex, delegate (B1GameResultCode result)
		{
			B1LobbyManager.Instance.PopupTopEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);
			if (result == B1GameResultCode.Success)
			{
				UpdateUI();

				B1PopupConquestMode popup = B1LobbyManager.Instance.GetPopup("Popup_ConquestMode") as B1PopupConquestMode;
				popup.SetNeedUpdateUI(true);
			}
			else if (result == B1GameResultCode.ConquestMode_NeedDailyReset)
			{
				B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.ConquestMode_NeedDailyReset);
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

	public IEnumerator SceneChangeToGameScene()
	{
		// WaitForSeconds lets at least one frame pass after the loading screen starts and before
		// the synchronous scene load.
		yield return new WaitForSeconds(0.01f);

		B1LobbyManager.Instance.PopupTopEventBlock(false);
		B1LobbyManager.Instance.LoadingActive(false);

		MonoSingleton<B1SoundManager>.Instance.StopBGM();

		// A non-additive load replaces the lobby scene.
		SceneManager.LoadScene("GameScene");	
	}

	public void OnClickLeaderHPPotion()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

		// The three position buttons differ only in the stored index and the slot they forward.
		_lastCharPositionIndex = 0;
		OnClickHPPotion(_identity.CharSlotList[0]);
	}

	public void OnClickSecondaryHPPotion()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

		_lastCharPositionIndex = 1;
		OnClickHPPotion(_identity.CharSlotList[1]);
	}

	public void OnClickThirdHPPotion()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

		_lastCharPositionIndex = 2;
		OnClickHPPotion(_identity.CharSlotList[2]);
	}

	/// <summary>
	/// Stores the target character. A character that is dead and not yet revived opens the revival
	/// choice, and any other character goes to the potion request.
	/// </summary>
	public void OnClickHPPotion(B1UIConquestModeCharSlotIdentity charSlotIdentity)
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

		_lastCharTableId = charSlotIdentity.CharTableId;
		B1CharacterData characterData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(_lastCharTableId);
		int characterTotalHP = Mathf.FloorToInt(characterData.TotalHP);
		int characterRemainHP = Mathf.Max(0, characterTotalHP - MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterDamagedHP(_lastCharTableId));

		bool hasDeathAndNotRevived = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterDeadAndNotRevived(_lastCharTableId);
		if (hasDeathAndNotRevived)
		{
			OnClickRevival();
		}
		else
		{
			RequestUseHPPotion();
		}
	}

	/// <summary>
	/// Uses a potion on _lastCharTableId. It skips empty ids and characters with no damage without
	/// calling the server. A potion shortage opens the recharge choice instead of a notice.
	/// </summary>
	public void RequestUseHPPotion()
	{
		if (_lastCharTableId == 0)
		{
			return;
		}

		// CharTableId는 blank 상태 판단을 -1로 사용
		if (_lastCharTableId == uint.MaxValue)
		{
			return;
		}

		int damagedHP = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetCharacterDamagedHP(_lastCharTableId);
		if (damagedHP == 0)
		{
			// 캐릭터 HP가 찼음
			return;
		}

		B1LobbyManager.Instance.PopupTopEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);

		MonoSingleton<B1GameClient>.Instance.TryConquestModeHPPotionUse(_lastCharTableId, delegate (B1GameResultCode result)
		{
			B1LobbyManager.Instance.PopupTopEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);
			if (result == B1GameResultCode.Success)
			{
				UpdateUIParty();
				// A successful use redraws the party, which also redraws the potion count, and
				// plays the level-up sound.
				MonoSingleton<B1SoundManager>.Instance.PlaySound("Levelup");
			}
			else if (result == B1GameResultCode.ConquestMode_HPPotionShortage)
			{
				OnClickHPPotionRecharge();
			}
			else if (result == B1GameResultCode.NetworkError)
			{
				B1LobbyManager.Instance.OpenPopupNotice(result, RequestUseHPPotion);
			}
			else
			{
				B1LobbyManager.Instance.OpenPopupNotice(result);
			}
		});
	}

	/// <summary>
	/// Waits for the effect's current track-0 animation to finish at its time scale, then hides it.
	/// A 1.5-second animation at timeScale 2 waits 0.75 seconds, and with no effect the wait is 0.
	/// </summary>
	private IEnumerator UseHPPotionResultDelay()
	{
		float delay = 0f;
		if (_blingStarEffect != null)
		{
			SkeletonAnimation skeletonAnimation = B1ObjectHelper.GetSafeComponent<SkeletonAnimation>(_blingStarEffect);
			delay =  skeletonAnimation.state.GetCurrent(0).Animation.Duration / skeletonAnimation.timeScale;
		}

		yield return new WaitForSeconds(delay);

		if (_blingStarEffect != null)
		{
			_blingStarEffect.SetActive(false);
		}
	}

	public void OnClickPlayTicketRecharge()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

		int stagePlayTicketCount = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStagePlayTicketCount(_currentStageIndex);
		// With at least one ticket there is nothing to buy, so no popup opens.
		if (stagePlayTicketCount >= 1)
		{
			// 충전 필요 없음
			return;
		}

		// 유료횟수 3/5, 3/4, 2/3, 1/2, 0/1, 더이상 구입할수 없습니다.
		B1DataNode node = B1DataNodeHelper.GetConquestModeTableStageNode(_currentStageIndex);
		int stageClearCount = MonoSingleton<B1GameClient>.Instance.ConquestMode.GetStageClearCount(_currentStageIndex);
		int dailyFreePlayCount = B1DataNodeHelper.GetConquestModeTableDailyFreePlayCount(node);
		int[] cashCountList = B1DataNodeHelper.GetConquestModeTablePlayCashCountList(node);

		int currentCashBuyCount = stageClearCount - dailyFreePlayCount;
		// Same paid-purchase index as the battle-start path. Only an index from 0 up to the price
		// list length minus one leads to a priced offer.
		if (currentCashBuyCount >= 0 && currentCashBuyCount < cashCountList.Length)
		{
			int availableCashBuyCount = cashCountList.Length - currentCashBuyCount;
			int maxCashBuyCount = cashCountList.Length;
			int price = cashCountList[currentCashBuyCount];

			string title = B1DataNodeHelper.GetSystemMessage(812);
			string priceStr = B1GlobalHelper.PriceString(price, "cashpoint");

			string descFormat = B1DataNodeHelper.GetConquestModeTablePlayTicketBuyDesc(node);
			string desc = B1GlobalHelper.HandleFormat(descFormat, new string[] { availableCashBuyCount.ToString(), maxCashBuyCount.ToString() });
			B1LobbyManager.Instance.OpenPopupNoticeOkAndCancel(title, desc, priceStr, RequestBuyPlayTicket);
		}
		else
		{
			B1LobbyManager.Instance.OpenPopupNotice(B1GameResultCode.ConquestMode_PlayTicketRechargeCountMax);
		}
		
	}

	/// <summary>
	/// Opens the shared ads-or-cash popup filled with the stage's revival texts. The cash price is
	/// shown as the key sprite times the count, for example "[sprite icon_key]X2". The two
	/// callbacks revive _lastCharTableId by ad or by cash.
	/// </summary>
	public void OnClickRevival()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

		// Dead and Not Revived 체크
		B1DataNode node = B1DataNodeHelper.GetConquestModeTableStageNode(_currentStageIndex);
		int needCashKeyCount = B1DataNodeHelper.GetConquestModeTableRevivalCashCount(node);
		string cashPopupTitle = B1DataNodeHelper.GetConquestModeTableRevivalPopupTitle(node);
		string cashPopupDesc = B1DataNodeHelper.GetConquestModeTableRevivalPopupDesc(node);
		string cashIconName = B1DataNodeHelper.GetConquestModeTableRevivalCashIconName(node);
		string cashTitle = B1DataNodeHelper.GetConquestModeTableRevivalCashTitle(node);
		string price = B1StringHelper.StrBuilder.Append("[sprite icon_key]X").Append(needCashKeyCount).ToString();
		string adsIconName = B1DataNodeHelper.GetConquestModeTableRevivalAdsIconName(node);
		string adsTitle = B1DataNodeHelper.GetConquestModeTableRevivalAdsTitle(node);
		string adsDesc = B1DataNodeHelper.GetConquestModeTableRevivalAdsDesc(node);

		// The popup instance is fetched before it opens, and the callbacks and texts are set on it
		// afterward.
		B1PopupAdsSelect popup = B1LobbyManager.Instance.GetPopup("Popup_AdsSelect") as B1PopupAdsSelect;
		B1LobbyManager.Instance.OpenPopup("Popup_AdsSelect");
		popup.SetCallback(OnClickRevivalByAds, OnClickRevivalByCash);
		popup.SetInfo(cashPopupTitle, cashPopupDesc, adsIconName, adsTitle, adsDesc, cashIconName, cashTitle, price);
	}

	public void OnClickRevivalByAds()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

		B1LobbyManager.Instance.LoadingActive(true);
		B1LobbyManager.Instance.PopupEventBlock(true);
		// Input stays blocked until the ad reports a result. Only a finished ad asks the server
		// for a revival, and a skipped or failed ad is only logged.
		MonoSingleton<B1AdsManager>.Instance.Show((B1AdsManager.ShowResult result) =>
		{
			B1LobbyManager.Instance.LoadingActive(false);
			B1LobbyManager.Instance.PopupEventBlock(false);
			switch (result)
			{
				case B1AdsManager.ShowResult.Finished:
					B1DebugHelper.Log("Video completed. User rewarded ");
					OnRevivalAdsFinished();
					break;
				case B1AdsManager.ShowResult.Skipped:
					B1DebugHelper.LogWarning("Video was skipped.");
					break;
				case B1AdsManager.ShowResult.Failed:
					B1DebugHelper.LogError("Video failed to show.");
					break;
			}
		});
	}

	public void OnRevivalAdsFinished()
	{
		B1LobbyManager.Instance.PopupTopEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);

		// true selects the ad-based revival, and the cash path passes false. On success, it
		// redraws the party, closes the ads-select popup and shows the stage's revival result
		// text.
		MonoSingleton<B1GameClient>.Instance.TryConquestModeCharacterRevival(_lastCharTableId, true, delegate (B1GameResultCode result)
		{
			B1LobbyManager.Instance.PopupTopEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);
			if (result == B1GameResultCode.Success)
			{
				UpdateUIParty();

				B1LobbyManager.Instance.ClosePopup("Popup_AdsSelect");

				string title = B1DataNodeHelper.GetSystemMessage(812);
				B1DataNode node = B1DataNodeHelper.GetConquestModeTableStageNode(_currentStageIndex);
				string desc = B1DataNodeHelper.GetConquestModeTableRevivalResultDesc(node);
				string buttonText = B1DataNodeHelper.GetSystemMessage(103);
				B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, buttonText, null);

			}
			else if (result == B1GameResultCode.NetworkError)
			{
				B1LobbyManager.Instance.OpenPopupNotice(result, OnRevivalAdsFinished);
			}
			else
			{
				B1LobbyManager.Instance.OpenPopupNotice(result);
			}
		});
	}

	public void OnClickRevivalByCash()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

		B1LobbyManager.Instance.PopupTopEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);

		// Same flow as the ad revival, but it pays with cash, and a network error retries this
		// cash method.
		MonoSingleton<B1GameClient>.Instance.TryConquestModeCharacterRevival(_lastCharTableId, false, delegate (B1GameResultCode result)
		{
			B1LobbyManager.Instance.PopupTopEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);
			if (result == B1GameResultCode.Success)
			{
				UpdateUIParty();

				B1LobbyManager.Instance.ClosePopup("Popup_AdsSelect");

				string title = B1DataNodeHelper.GetSystemMessage(812);
				B1DataNode node = B1DataNodeHelper.GetConquestModeTableStageNode(_currentStageIndex);
				string desc = B1DataNodeHelper.GetConquestModeTableRevivalResultDesc(node);
				string buttonText = B1DataNodeHelper.GetSystemMessage(103);
				B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, buttonText, null);
			}
			else if (result == B1GameResultCode.NetworkError)
			{
				B1LobbyManager.Instance.OpenPopupNotice(result, OnClickRevivalByCash);
			}
			else
			{
				B1LobbyManager.Instance.OpenPopupNotice(result);
			}
		});
	}
	
	/// <summary>
	/// Opens the same ads-or-cash popup for buying potions, filled from the stage's potion recharge
	/// texts. The ad choice and the cash choice each lead to a separate purchase request.
	/// </summary>
	public void OnClickHPPotionRecharge()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

		B1DataNode node = B1DataNodeHelper.GetConquestModeTableStageNode(_currentStageIndex);
		int needCashKeyCount = B1DataNodeHelper.GetConquestModeTableHPPotionCashCount(node);
		string cashPopupTitle = B1DataNodeHelper.GetConquestModeTableHPPotionRechargePopupTitle(node);
		string cashPopupDesc = B1DataNodeHelper.GetConquestModeTableHPPotionRechargePopupDesc(node);
		string cashIconName = B1DataNodeHelper.GetConquestModeTableHPPotionCashRechargeIconName(node);
		string cashTitle = B1DataNodeHelper.GetConquestModeTableHPPotionRechargeTitle(node);
		string price = B1StringHelper.StrBuilder.Append("[sprite icon_key]X").Append(needCashKeyCount).ToString();
		string adsIconName = B1DataNodeHelper.GetConquestModeTableHPPotionAdsRechargeIconName(node);
		string adsTitle = B1DataNodeHelper.GetConquestModeTableHPPotionRechargeTitle(node);
		string adsDesc = B1DataNodeHelper.GetConquestModeTableHPPotionAdsRechargeDesc(node);

		B1PopupAdsSelect popup = B1LobbyManager.Instance.GetPopup("Popup_AdsSelect") as B1PopupAdsSelect;
		B1LobbyManager.Instance.OpenPopup("Popup_AdsSelect");
		popup.SetCallback(OnClickHPPotionRechargeByAds, OnClickHPPotionRechargeByCash);
		popup.SetInfo(cashPopupTitle, cashPopupDesc, adsIconName, adsTitle, adsDesc, cashIconName, cashTitle, price);
	}

	public void OnClickHPPotionRechargeByCash()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

		B1LobbyManager.Instance.PopupTopEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);

		// false selects a cash purchase. Success redraws only the potion count and shows the
		// stage's recharge result text.
		MonoSingleton<B1GameClient>.Instance.TryConquestModeHPPotionBuy(false, delegate (B1GameResultCode result)
		{
			B1LobbyManager.Instance.PopupTopEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);
			if (result == B1GameResultCode.Success)
			{
				UpdateUIHPPotion();

				string title = B1DataNodeHelper.GetSystemMessage(812);
				B1DataNode node = B1DataNodeHelper.GetConquestModeTableStageNode(_currentStageIndex);
				string desc = B1DataNodeHelper.GetConquestModeTableHPPotionRechargeResultDesc(node);
				string buttonText = B1DataNodeHelper.GetSystemMessage(103);
				B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, buttonText, null);
			}
			else if (result == B1GameResultCode.NetworkError)
			{
				B1UIPopupNoticeIdentity.CallbackOk callback = OnClickHPPotionRechargeByCash;
				B1LobbyManager.Instance.OpenPopupNotice(result, callback);
			}
			else
			{
				B1LobbyManager.Instance.OpenPopupNotice(result);
			}
		});
	}

	public void OnClickHPPotionRechargeByAds()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

		B1LobbyManager.Instance.LoadingActive(true);
		B1LobbyManager.Instance.PopupEventBlock(true);
		// Same ad flow as revival, but a finished ad leads to the potion purchase.
		MonoSingleton<B1AdsManager>.Instance.Show((B1AdsManager.ShowResult result) =>
		{
			B1LobbyManager.Instance.LoadingActive(false);
			B1LobbyManager.Instance.PopupEventBlock(false);
			switch (result)
			{
				case B1AdsManager.ShowResult.Finished:
					B1DebugHelper.Log("Video completed. User rewarded ");
					OnHPPotionAdsFinished();
					break;
				case B1AdsManager.ShowResult.Skipped:
					B1DebugHelper.LogWarning("Video was skipped.");
					break;
				case B1AdsManager.ShowResult.Failed:
					B1DebugHelper.LogError("Video failed to show.");
					break;
			}
		});
	}

	public void OnHPPotionAdsFinished()
	{
		B1LobbyManager.Instance.PopupTopEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);

		// true selects the ad-rewarded purchase, and a network error retries this same method.
		MonoSingleton<B1GameClient>.Instance.TryConquestModeHPPotionBuy(true, delegate (B1GameResultCode result)
		{
			B1LobbyManager.Instance.PopupTopEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);
			if (result == B1GameResultCode.Success)
			{
				UpdateUIHPPotion();

				string title = B1DataNodeHelper.GetSystemMessage(812);
				B1DataNode node = B1DataNodeHelper.GetConquestModeTableStageNode(_currentStageIndex);
				string desc = B1DataNodeHelper.GetConquestModeTableHPPotionRechargeResultDesc(node);
				string buttonText = B1DataNodeHelper.GetSystemMessage(103);
				B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, buttonText, null);
			}
			else if (result == B1GameResultCode.NetworkError)
			{
				B1UIPopupNoticeIdentity.CallbackOk callback = OnHPPotionAdsFinished;
				B1LobbyManager.Instance.OpenPopupNotice(result, callback);
			}
			else
			{
				B1LobbyManager.Instance.OpenPopupNotice(result);
			}
		});
	}

	public void OnClickBuff()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
	}

	/// <summary>
	/// Waits on B1GlobalStaticValue.frameWait before closing, then redraws the conquest-mode popup
	/// so it shows the daily-reset state.
	/// </summary>
	IEnumerator OnNeedDailyResetDelayClose()
	{
		yield return B1GlobalStaticValue.frameWait;

		OnClickClose();

		B1PopupConquestMode popup = B1LobbyManager.Instance.GetPopup("Popup_ConquestMode") as B1PopupConquestMode;
		popup.UpdateUI();
	}

	/// <summary>
	/// Clears the stage through the cheat request, whose button UpdateUI shows only when cheats are
	/// enabled. On success, it redraws this popup, the lobby and the conquest-mode popup, and the
	/// returned items are not used here.
	/// </summary>
	public void OnClickCheatClear()
	{
		B1LobbyManager.Instance.PopupTopEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);

		MonoSingleton<B1GameClient>.Instance.TryConquestModeCheatClear(_currentStageIndex, delegate (B1GameResultCode result, List<KeyValuePair<B1ItemData, int>> items)
		{
			B1LobbyManager.Instance.PopupTopEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);
			if (result == B1GameResultCode.Success)
			{
				UpdateUI();
				B1LobbyManager.Instance.UpdateUILobby();

				B1PopupConquestMode popup = B1LobbyManager.Instance.GetPopup("Popup_ConquestMode") as B1PopupConquestMode;
				popup.UpdateUI();
			}
			else if (result == B1GameResultCode.NetworkError)
			{
				B1LobbyManager.Instance.OpenPopupNotice(result, OnClickCheatClear);
			}
			else
			{
				B1LobbyManager.Instance.OpenPopupNotice(result);
			}
		});
	}

	/// <summary>
	/// Tapping outside the change rows closes the panel the same way as its close button.
	/// </summary>
	public void OnClickChangePanelBlankArea()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		CloseCharacterChangePanel();
	}
}
