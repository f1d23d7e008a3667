/*
 * Runs the lobby team screen: a scroll panel of hero slots, each with a live character copy
 * standing in it, plus hero selection, info and purchase. Enter creates hidden copies of lobby
 * characters that are not yet shown, hands the parent camera's culling mask to the team clip
 * camera and calls UpdateUI; Leave hides the copies and hands the mask back. UpdateUI fills fixed
 * rows of slots and moves each copy into its slot. Clicking a slot opens the info popup for owned
 * heroes or starts the buy flow, whose server reply refreshes the screen.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lobby state interface - Team
/// </summary>
public class B1LobbyTeam : B1LobbyBase
{
	/// <summary>
	/// Cached on first Enter; UpdateUI returns early while it is null.
	/// </summary>
	B1UILobbyTeamIdentity _lobbyTeamIdentity;
	public int ExpandSkillPrice;

	/// <summary>
	/// Hidden copies of lobby characters, each tagged with its table ID in B1LobbyPlayer.TID. List
	/// position decides which slot a copy is placed in.
	/// </summary>
	List<GameObject> LobbyShowingPlayers = new List<GameObject>();
	bool _needUpdateUINotice = true;
	public B1Enums.SLOTCLASSTYPE SelectedExpandSkillSlot = B1Enums.SLOTCLASSTYPE.SCT_NONE;
	/// <summary>
	/// Rows of character table IDs handed to the scroll panel, rebuilt on every UpdateUI.
	/// </summary>
	List<List<uint>> _charTableIdList = new List<List<uint>>();

	public B1LobbyTeam(string name) : base(name)
	{
		// If the parent camera's target resolution, scaled to the native width, is taller than
		// native, the clip viewport grows by the difference and moves down half of it. Native
		// 1280x720 with target 1920x1440: ratio 1.5, 1440 / 1.5 = 960, diff 240, so y drops 120
		// and height grows 240.
		tk2dCamera cam = B1LobbyManager.Instance._ClipCameraTeam;
		if (cam != null)
		{
			tk2dCamera parentCam = cam.InheritConfig;
			if (parentCam != null)
			{
				float ratio = parentCam.TargetResolution.x / parentCam.SettingsRoot.nativeResolutionWidth;
				int diff = Mathf.CeilToInt(parentCam.TargetResolution.y * (1.0f / ratio) - parentCam.SettingsRoot.nativeResolutionHeight);
				if (diff > 0)
				{
					Vector4 viewport = cam.viewportRegion;
					viewport.y -= diff * 0.5f;
					viewport.w += diff;
					cam.viewportRegion = viewport;
				}
			}
		}
	}

	public override void Enter()
	{
		if (_lobbyTeamIdentity == null)
		{
			_lobbyTeamIdentity = B1LobbyManager.Instance.GetPanel("Hero").GetComponent<B1UILobbyTeamIdentity>();
		}
		_lobbyTeamIdentity.ScrollPanel.Reset();

		// 가방에 몬스터가 그전보다 늘어났을시 꺼내지 않았던 몬스터를 꺼낸다.
		if (LobbyShowingPlayers != null && B1LobbyHelper.ItemCharacters.Count > LobbyShowingPlayers.Count)
		{
			// Copies are only added when the character list has grown past the shown count. Any
			// character with an actor and no copy carrying its TID gets one, left inactive until
			// UpdateHeroSlot places it.
			for (int i = 0; i < B1LobbyHelper.ItemCharacters.Count; ++i)
			{
				uint charTableId = B1LobbyHelper.ItemCharacters[i];
				GameObject charObj = B1LobbyManager.Instance.GetCharacter(charTableId);
				if (charObj != null &&
				    LobbyShowingPlayers.Exists(p => p != null && p.GetSafeComponent<B1LobbyPlayer>() != null && p.GetSafeComponent<B1LobbyPlayer>().TID == charTableId) == false)
				{

					GameObject newPlayer = Object.Instantiate(charObj) as GameObject;
					if (newPlayer != null)
					{
						B1LobbyPlayer b1LobbyPlayer = newPlayer.GetSafeComponent<B1LobbyPlayer>();
						if (b1LobbyPlayer != null)
						{
							b1LobbyPlayer.TID = charTableId;
						}
						newPlayer.SetActive(false);
						LobbyShowingPlayers.Add(newPlayer);        
					}
				}            
			}     
		}

		tk2dCamera mainCam = B1LobbyManager.Instance._ClipCameraTeam;
		if (mainCam != null)
		{
			tk2dCamera parentCam = mainCam.InheritConfig;
			if (parentCam != null)
			{
				// The clip camera takes over the parent's culling mask and the parent's is zeroed,
				// so those layers are drawn only by the clip camera while this screen is open.
				// Leave swaps them back in reverse order.
				mainCam.GetComponent<Camera>().cullingMask = parentCam.GetComponent<Camera>().cullingMask;
				parentCam.GetComponent<Camera>().cullingMask = 0;
			}            
		}
		B1LobbyManager.Instance.ResetOwnCharacterPosition();
		UpdateUI();
	}

	public override void Leave()
	{
		for (int i = 0; i < LobbyShowingPlayers.Count; ++i)
		{
			GameObject charLobby = LobbyShowingPlayers[i];
			// Copies are only hidden, not destroyed, so a later Enter reuses them.
			charLobby.SetActive(false);
		}
		B1LobbyManager.Instance.ResetOwnCharacterPosition();     

		tk2dCamera mainCam = B1LobbyManager.Instance._ClipCameraTeam;
		if (mainCam != null)
		{
			tk2dCamera parentCam = mainCam.InheritConfig;
			if (parentCam != null)
			{
				parentCam.GetComponent<Camera>().cullingMask = mainCam.GetComponent<Camera>().cullingMask;
				mainCam.GetComponent<Camera>().cullingMask = 0;
			}            
		}
	}

	public override void Pause(bool invisible = false)
	{
	}

	public override void Resume()
	{
		UpdateUI();
	}

	public override void UpdateUI()
	{
		if (_lobbyTeamIdentity == null)
		{
			return;
		}

		for (int i = 0; i < LobbyShowingPlayers.Count; ++i)
		{
			GameObject charLobby = LobbyShowingPlayers[i];
			B1LobbyPlayer charInfo = charLobby.GetSafeComponent<B1LobbyPlayer>();
			if (charInfo != null)
			{
				// Each copy's Info is reloaded from its TID so it matches current character data.
				charInfo.Info = B1LobbyHelper.GetItemCharacter(charInfo.TID);    
			}
		}

		// ScrollPanel 에 캐릭터 슬롯을 채우자.
		const int _itemCountPerRow = 2;
		_charTableIdList.Clear();
		// The slots always cover table IDs 1 to 6, two per row: [1,2], [3,4], [5,6]. That gives
		// three rows whatever characters are owned.
		for (int i = 0, count = 6; i < count; i++)
		{
			int index = i / _itemCountPerRow;
			if (index >= _charTableIdList.Count)
			{
				_charTableIdList.Add(new List<uint>());
			}
			uint charTableId = (uint)(i + 1);
			_charTableIdList[index].Add(charTableId);
		}

		if (_charTableIdList.Count > 0)
		{
			_lobbyTeamIdentity.ScrollPanel.ScrollToTop();
		}

		_lobbyTeamIdentity.ScrollPanel.Virtualize(_charTableIdList);

		// _charTableIdList 순서와 ScrollPanel row 순서는 매칭된다.
		if (_lobbyTeamIdentity.ScrollPanel.Controls.Count >= 3)
		{
            // Runs only with at least three row controls. Slots are found by table ID 1 to 6 but
            // filled with LobbyShowingPlayers entries 0 to 5 by position, so the list needs six
            // entries here and its order decides which character stands where.
            B1UITeamHeroSlotIdentity heroSlot1 = GetCharSlotRow(1);
            B1UITeamHeroSlotIdentity heroSlot2 = GetCharSlotRow(2);
            B1UITeamHeroSlotIdentity heroSlot3 = GetCharSlotRow(3);
            B1UITeamHeroSlotIdentity heroSlot4 = GetCharSlotRow(4);
            B1UITeamHeroSlotIdentity heroSlot5 = GetCharSlotRow(5);
            B1UITeamHeroSlotIdentity heroSlot6 = GetCharSlotRow(6);

            UpdateHeroSlot(heroSlot1, LobbyShowingPlayers[0]);
            UpdateHeroSlot(heroSlot2, LobbyShowingPlayers[1]);
            UpdateHeroSlot(heroSlot3, LobbyShowingPlayers[2]);
            UpdateHeroSlot(heroSlot4, LobbyShowingPlayers[3]);
            UpdateHeroSlot(heroSlot5, LobbyShowingPlayers[4]); 
            UpdateHeroSlot(heroSlot6, LobbyShowingPlayers[5]);
        }
	}

    B1UITeamHeroSlotIdentity GetCharSlotRow(uint charTableId)
    {
        // Linear search over every row and its slots, skipping empty slot entries; returns null
        // when no slot carries the given table ID.
        for (int i = 0; i < _lobbyTeamIdentity.ScrollPanel.Controls.Count; ++i)
		{
            B1UICharSlotRowIdentity charRow = _lobbyTeamIdentity.ScrollPanel.Controls[i].GetSafeComponent<B1UICharSlotRowIdentity>();
            for (int j = 0; j < charRow.CharSlotList.Length; ++j)
            {
                if (charRow.CharSlotList[j] != null &&
                    charRow.CharSlotList[j].CharTableId == charTableId)
                {
                    return charRow.CharSlotList[j];
                }
            }
        }

        return null;
    }
    
	public override void Update() { /* nothing to do */}

	public override void LateUpdate()
	{
	}

	public bool GetNeedUpdateUINotice()
	{
		return _needUpdateUINotice;
	}

	public void SetNeedUpdateUINotice(bool needUpdate)
	{
		_needUpdateUINotice = needUpdate;
	}

	public void UpdateUINotice(B1UITeamHeroSlotIdentity heroSlot, GameObject player, string objectName)
	{
		if (player == null)
		{
			return;
		}

		B1LobbyPlayer lobbyPlayer = player.GetSafeComponent<B1LobbyPlayer>();

		B1UITeamHeroSlotIdentity b1HeroSlot = heroSlot;
		uint tid = lobbyPlayer.TID;
		bool hasCharacter = B1LobbyHelper.HaveCharacter(tid);
		// The upgrade badge shows only for owned characters with a pending upgrade notice; unowned
		// ones always hide it.
		if (hasCharacter)
		{
			B1CharacterData charData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(tid);
			b1HeroSlot.Notice.IsVisible = charData.HasAnyUpgradeNotice();
		}
		else
		{
			b1HeroSlot.Notice.IsVisible = false;
		}
	}

	public void UpdateUINotice()
	{

	}

	void UpdateHeroSlot(B1UITeamHeroSlotIdentity heroSlot, GameObject player)
	{
		if (player == null)
		{
			return;
		}

		B1LobbyPlayer lobbyPlayer = player.GetSafeComponent<B1LobbyPlayer>();
		if (lobbyPlayer == null)
		{
			return;
		}

		lobbyPlayer.SetNeedUpdateStatus(true);
		lobbyPlayer.UpdateOptionStatus = false;

		// The copy is placed at the bottom centre of the slot's select area in world space and
		// parented to the slot, so it moves with the scrolling panel.
		Vector3 spawnPos = heroSlot.HeroSlot.GetManager().GUIBottomCenterToWorldPoint(heroSlot.SelectArea);
		player.transform.position = spawnPos;
		player.transform.parent = heroSlot.HeroSlot.gameObject.transform;
		
		// Only the root object's layer is changed here; child objects keep their own layers.
		player.layer = LayerMask.NameToLayer("GUIOverlap");

		player.SetActive(true);
		Spine.Unity.SkeletonAnimation anim = player.GetComponent<Spine.Unity.SkeletonAnimation>();
		if (anim != null)
		{
			anim.AnimationName = "Walk";
			// Advancing the Spine animation by one second applies the walk pose at once rather
			// than on the next frame.
			anim.Update(1.0f);
		}
	}

	bool SelectedCharacter(int index)
	{
		// Points the manager's selection at the original lobby actor, not the copy. Returns false
		// when the copy lacks B1LobbyPlayer or the hero is not owned, and true when the index is
		// out of range.
		if (LobbyShowingPlayers.Count > index)
		{
			B1LobbyPlayer charLobby = LobbyShowingPlayers[index].GetSafeComponent<B1LobbyPlayer>();
			if (charLobby == null)
			{
				return false;
			}

			GameObject charActor = B1LobbyManager.Instance.GetCharacter(charLobby.TID);
			if (charActor != null)
			{
				B1LobbyManager.Instance.SelectedCharacter = charActor;
			}
			
			if (B1LobbyHelper.HaveCharacter(charLobby.TID) == false) {
			    return false;
			}
		}

		return true;
	}
	bool SelectedBuyCharacter(int index)
	{
		// Selects only heroes that are not owned; returns true in every case except a copy lacking
		// B1LobbyPlayer.
		if (LobbyShowingPlayers.Count > index)
		{
			B1LobbyPlayer charLobby = LobbyShowingPlayers[index].GetSafeComponent<B1LobbyPlayer>();
			if (charLobby == null)
			{
				return false;
			}

			if (B1LobbyHelper.HaveCharacter(charLobby.TID) == false)
			{
				GameObject charActor = B1LobbyManager.Instance.GetCharacter(charLobby.TID);
				if (charActor != null)
					B1LobbyManager.Instance.SelectedCharacter = charActor;
			}
		}
		return true;
	}

	public void OnClickHeroSlot(dfControl control)
	{
		B1UITeamHeroSlotIdentity b1HeroSlot = control.GetComponent<B1UITeamHeroSlotIdentity>();
		B1LobbyPlayer target = null;

		int index = 0;
		// Matches the clicked slot to a copy by table ID; without a match the click is ignored.
		for (index = 0; index < LobbyShowingPlayers.Count; index++)
		{
			B1LobbyPlayer charLobby = LobbyShowingPlayers[index].GetComponent<B1LobbyPlayer>();
			if (charLobby.TID == b1HeroSlot.CharTableId)
			{
				target = charLobby;
				break;
			}
		}

		if (target == null)
		{
			return;
		}

		if (B1LobbyHelper.HaveCharacter(target.TID))
		{
			SelectedCharacter(index);
			B1LobbyManager.Instance.OpenPopup("Popup_CharInfo", false);
		}
		else
		{
			BuyHero(control);
		}
	}

	public void BuyHero(dfControl control)
	{
		if (control.Parent == null)
		{
			return;
		}

		B1UITeamHeroSlotIdentity b1HeroSlot = control.GetComponent<B1UITeamHeroSlotIdentity>();

		int index = 0;
		// If no copy matches, index ends at the list count and SelectedBuyCharacter leaves the
		// selection unchanged.
		for (index = 0; index < LobbyShowingPlayers.Count; index++)
		{
			B1LobbyPlayer charLobby = LobbyShowingPlayers[index].GetComponent<B1LobbyPlayer>();
			if (charLobby.TID == b1HeroSlot.CharTableId)
			{
				break;
			}
		}

		SelectedBuyCharacter(index);
		// ProcessBuyHero is passed as the callback of the buy confirmation notice.
		B1LobbyManager.Instance.OpenPopupNotice(
			"BuyCharacter",
			ProcessBuyHero);
	}

	public void ProcessBuyHero()
	{
		// Input and loading are lifted in the callback before any result is handled. A network
		// error offers ProcessBuyHero again as retry for the same SelectedCharacterID.
		B1LobbyManager.Instance.PopupEventBlock(true);
		B1LobbyManager.Instance.LoadingActive(true);

		MonoSingleton<B1GameClient>.Instance.TryCharacterBuyAsync(B1LobbyManager.Instance.SelectedCharacterID, result =>
		{
			B1LobbyManager.Instance.PopupEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);

			if (result == B1GameResultCode.Success)
			{
				B1LobbyManager.Instance.OpenPopupNoticeOkOnly(
					B1DataNodeHelper.GetSystemMessage(702u),
					B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(802u), B1DataNodeHelper.GetCharacterNameStr(B1LobbyManager.Instance.SelectedCharacterID)),
					B1DataNodeHelper.GetSystemMessage(103u),
					null);

				GameObject actor = B1LobbyManager.Instance.GetCharacter(B1LobbyManager.Instance.SelectedCharacterID);
				// The manager's original actor gets its Info reloaded and status updated, then
				// UpdateUI reloads the copies.
				B1LobbyPlayer player = actor.GetSafeComponent<B1LobbyPlayer>();
				player.Info = B1LobbyHelper.GetItemCharacter(player.TID);
				player.UpdateStatus(true);
				SetNeedUpdateUINotice(true);
				UpdateUI();

				// Analytics are recorded only for a real table ID, skipping 0 and uint.MaxValue.
				// The first-clear value comes from whether the character's buy-condition stage is
				// cleared.
				if (player.TID > 0 && player.TID != uint.MaxValue)
				{
					MonoSingleton<B1AnalyticsManager>.Instance.RecordCharacterLevel(player.TID, 0, 1);
					int AreaIndex = B1DataNodeHelper.GetCharacterBuyConditionClearAreaIndex(B1LobbyManager.Instance.SelectedCharacterID);
					int DifficultyIndex = B1DataNodeHelper.GetCharacterBuyConditionClearDifficultyIndex(B1LobbyManager.Instance.SelectedCharacterID);
					int StageIndex = B1DataNodeHelper.GetCharacterBuyConditionClearStageIndex(B1LobbyManager.Instance.SelectedCharacterID);
					bool isFirstClear = MonoSingleton<B1GameClient>.Instance.AdventureMode.GetStageClear(AreaIndex, DifficultyIndex, StageIndex);
					MonoSingleton<B1AnalyticsManager>.Instance.RecordCharacterBuy(player.TID, isFirstClear);
				}
			}
			else if (result == B1GameResultCode.NetworkError)
			{
				B1LobbyManager.Instance.OpenPopupNotice(result, ProcessBuyHero);
			}
			else
			{
				B1LobbyManager.Instance.OpenPopupNotice(result);
			}
		});
	}

	public void OnTeamExit(dfControl control)
	{

	}
}
