/*
 * Drives two enchant popups inside the character info screen. The first upgrades one selected
 * item, and the second feeds chosen inventory items into a character's enchant level. Each popup
 * is redrawn by its UpdateUI method when a dirty flag is set, and closing it returns the inventory
 * to its normal state. An enchant click blocks popup input and sends the request to the game
 * client. On success it plays one reused Spine effect over the popup and starts a lobby coroutine
 * that waits out the animation, lifts the block and refreshes the affected panels. Popups loaded
 * from prefabs are created on first use and filled one frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public partial class B1PopupCharInfo : B1PopupBase
{
#region ItemEnchant_Menu
	/// <summary>
	/// Clears the selected item even when the popup is already hidden. The restore steps run only
	/// if the popup is active: show the lobby character, return to the normal inventory state,
	/// refresh, then reopen item info. A second call therefore changes nothing visible.
	/// </summary>
	public void CloseItemEnchantPopup()
	{
		if (_popupCharInfoIendity.PopupItemEnchantIdentity == null)
			return;

		_curSelectedEnchantPopupDestItem = null;

		if (_popupCharInfoIendity.PopupItemEnchantIdentity.gameObject.activeSelf)
		{
			_popupCharInfoIendity.PopupItemEnchantIdentity.gameObject.SetActive(false);

			B1LobbyManager.Instance.SelectedCharacter.SetActive(true);

			SetInvenState(InvenState.IS_Normal);
			
			UpdateUI();

			OpenItemInfoCenter();
		}
	}
	
	/// <summary>
	/// Redraws the item enchant popup for the selected item: the name and slot, the title, current
	/// and next columns, the gold price and the resource slots. It returns early unless the dirty
	/// flag is set or if no item is selected.
	/// </summary>
	public void UpdateUIItemEnchantPopup()
	{
		if (!GetNeedUpdateUIItemEnchantPopup())
			return;

		SetNeedUpdateUIItemEnchantPopup(true);

		if (_curSelectedEnchantPopupDestItem == null)
			return;

		int	curEnchantLev = _curSelectedEnchantPopupDestItem.GetEnchantLevel();
		int itemGrade = _curSelectedEnchantPopupDestItem.GetGrade();

		string itemName = _curSelectedEnchantPopupDestItem.GetItemFullName(true, false);

		_popupCharInfoIendity.PopupItemEnchantIdentity.EnchantItemName.Text = itemName;
		_popupCharInfoIendity.PopupItemEnchantIdentity.EnchantItemName.Color = B1GlobalHelper.GetItemNameColor(itemGrade);
		_popupCharInfoIendity.PopupItemEnchantIdentity.EnchantItemSlot.UpdateUI(_curSelectedEnchantPopupDestItem, uint.MaxValue, false, false, false, false);

		// The power description message comes from the item's own link id, so the middle title row
		// differs by item.
		uint str_id = _curSelectedEnchantPopupDestItem.GetPowerDescLinkId();
		string system_msg = B1DataNodeHelper.GetSystemMessage(str_id);
		int equip_item_total_power = _curSelectedEnchantPopupDestItem.GetEquipmentItemTotalPowerByCurrentLevel();
		
		bool maxEnchantState = _curSelectedEnchantPopupDestItem.IsMaxEnchantState();
		// At max enchant the "next" level stays at the current one, so the table lookup below
		// reads the current level's row. For example, level 9 of a non-maxed item gives 10, while
		// a maxed item at 15 stays at 15.
		int nextEnchantLevel = (maxEnchantState == true)? curEnchantLev : curEnchantLev + 1;
		
		// At max enchant the next column shows only three arrows, since no further level exists.
		// The title block is built the same way in both branches.
		if (maxEnchantState == true)
		{
			string totalTitle = B1DataNodeHelper.GetSystemMessage(325);
			string enchantTitle = B1DataNodeHelper.GetSystemMessage(1241);

			//Title
			_popupCharInfoIendity.PopupItemEnchantIdentity.ItemEnchantTitleLabel.Text = B1StringHelper.StrBuilder.Append(enchantTitle).Append("\n\n").
				Append(system_msg).
				Append("\n\n").
				Append(totalTitle).
				ToString();

			// The percent shown is the current infinity score increase. It is appended after total
			// power, giving the rows: level, power, percent.
			int equip_item_enchant_exp_point = _curSelectedEnchantPopupDestItem.GetItemEnchantLevelInfinityScoreIncPercent();

			//Current
			string curEnchantText = B1StringHelper.StrBuilder.
				Append("+").
				Append(curEnchantLev).
				Append("\n\n").
				Append(equip_item_total_power).
				Append("\n\n").
				Append(equip_item_enchant_exp_point).
				Append("%").
				ToString();
			_popupCharInfoIendity.PopupItemEnchantIdentity.ItemEnchantCurrentLabel.Text = curEnchantText;

			//Next
			string nextEnchantText = B1StringHelper.StrBuilder.
				Append("[sprite Icon_Arrow_Right] \n\n").
				Append("[sprite Icon_Arrow_Right] \n\n").
				Append("[sprite Icon_Arrow_Right] ").
				ToString();
			_popupCharInfoIendity.PopupItemEnchantIdentity.ItemEnchantNextLabel.Text = nextEnchantText;
		}
		else
		{
			string totalTitle = B1DataNodeHelper.GetSystemMessage(325);
			string enchantTitle = B1DataNodeHelper.GetSystemMessage(1241);

			//Title
			_popupCharInfoIendity.PopupItemEnchantIdentity.ItemEnchantTitleLabel.Text = B1StringHelper.StrBuilder.Append(enchantTitle).Append("\n\n").
				Append(system_msg).
				Append("\n\n").
				Append(totalTitle).
				ToString();

			// Only the non-max branch needs next-level figures: total power at the next enchant
			// level and the score percent for nextEnchantLevel.
			int equip_item_total_power_by_next_enchant_level = _curSelectedEnchantPopupDestItem.GetEquipmentItemTotalPowerByNextEnchantLevel();
			int equip_item_enchant_exp_point_cur = _curSelectedEnchantPopupDestItem.GetItemEnchantLevelInfinityScoreIncPercent();
			int equip_item_enchant_exp_point_next = _curSelectedEnchantPopupDestItem.GetNextItemEnchantLevelInfinityScoreIncPercent(nextEnchantLevel);

			//Current
			string curEnchantText = B1StringHelper.StrBuilder.
				Append("+").
				Append(curEnchantLev).
				Append("\n\n").
				Append(equip_item_total_power).
				Append("\n\n").
				Append(equip_item_enchant_exp_point_cur).
				Append("%").
				ToString();
			_popupCharInfoIendity.PopupItemEnchantIdentity.ItemEnchantCurrentLabel.Text = curEnchantText;

			//Next
			string nextEnchantText = B1StringHelper.StrBuilder.
				Append("[sprite Icon_Arrow_Right]+").
				Append(nextEnchantLevel).
				Append("\n\n[sprite Icon_Arrow_Right]").
				Append(equip_item_total_power_by_next_enchant_level).
				Append("\n\n[sprite Icon_Arrow_Right]").
				Append(equip_item_enchant_exp_point_next).
				Append("%").
				ToString();
			_popupCharInfoIendity.PopupItemEnchantIdentity.ItemEnchantNextLabel.Text = nextEnchantText;
		}

		// Resource Item
		var itemEnchantTableEnchantNode = B1DataNodeHelper.GetItemEnchantTableEnchantNode(_curSelectedEnchantPopupDestItem.GetEnchantLinkId());
		var itemEnchantTableIndexNode = B1DataNodeHelper.GetItemEnchantTableIndexNode(itemEnchantTableEnchantNode, nextEnchantLevel);

		// At max enchant the price label shows 0 without reading the table.
		int itemEnchantPrice = 0;
		if (maxEnchantState == true)
		{
			_popupCharInfoIendity.PopupItemEnchantIdentity.EnchantPriceLabel.Text = "0";
		}
		else
		{
			itemEnchantPrice = B1DataNodeHelper.GetItemEnchantTableEnchantPrice(itemEnchantTableIndexNode);
			_popupCharInfoIendity.PopupItemEnchantIdentity.EnchantPriceLabel.Text = itemEnchantPrice.ToString();
		}

		// There is one resource slot per configured parent panel. The slot prefab is added on the
		// panel's first use, and later refreshes take the panel's first child, so repeated redraws
		// do not stack slots.
		for (int i = 0; i < _popupCharInfoIendity.PopupItemEnchantIdentity.ResourceItemSlotControlList.Length; ++i)
		{
			dfControl itemSlotParentPanel = _popupCharInfoIendity.PopupItemEnchantIdentity.ResourceItemSlotControlList[i];
			B1UIEnchantResourceItemSlotIdentity resourceItemSlotIdentity = null;

			if (itemSlotParentPanel.Controls.Count <= 0)
			{
				dfControl itemsControl = itemSlotParentPanel.AddPrefab(_popupCharInfoIendity.PopupItemEnchantIdentity.ResourceItemSlotObject);
				resourceItemSlotIdentity = itemsControl.GetComponent<B1UIEnchantResourceItemSlotIdentity>();
				resourceItemSlotIdentity.transform.position = itemSlotParentPanel.transform.position;
			}
			else
			{
				resourceItemSlotIdentity = itemSlotParentPanel.Controls[0].GetComponent<B1UIEnchantResourceItemSlotIdentity>();
			}

			// A required count of zero or less for column i hides that slot. A row that needs
			// fewer resources than there are panels therefore leaves the extra panels hidden.
			int itemCount = B1DataNodeHelper.GetItemEnchantTableResourceItemCount(itemEnchantTableIndexNode, i);
			if (itemCount > 0)
			{
				resourceItemSlotIdentity.Panel.IsVisible = true;
				uint resourceItemTableId = B1DataNodeHelper.GetItemEnchantTableResourceItemTableId(itemEnchantTableIndexNode, i);
				// The owned amount comes from the stackable inventory item. If the player holds
				// none, grade and rarity are read from the item table and the owned count is shown
				// as 0.
				B1ItemData curTotalItemData = MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(resourceItemTableId);
				if (curTotalItemData != null)
				{
					int curTotalItemCount = curTotalItemData.GetStackCount();
					resourceItemSlotIdentity.UpdateUI(resourceItemTableId, curTotalItemData.GetGrade(), curTotalItemData.GetRarity(), curTotalItemCount, itemCount);
				}
				else
				{
					var itemNode = B1DataNodeHelper.GetItemNode(resourceItemTableId);
					int itemGrade2 = B1DataNodeHelper.GetItemTableGrade(itemNode);
					int itemRarity = B1DataNodeHelper.GetItemTableRarity(itemNode);
					resourceItemSlotIdentity.UpdateUI(resourceItemTableId, itemGrade2, itemRarity, 0, itemCount);
				}
			}
			else
			{
				resourceItemSlotIdentity.Panel.IsVisible = false;
			}
		}
	}

	/// <summary>
	/// Stores the auto flag in a field because RequestItemEnchant reads the field, not a parameter.
	/// This lets a network-error retry resend the same mode.
	/// </summary>
	public void	OnClickItemEnchant(bool autoEnchant)
	{
		if (_curSelectedEnchantPopupDestItem == null)
			return;

		_lastAutoItemEnchant = autoEnchant;
		RequestItemEnchant();
	}

	public B1CharacterData	GetCurrentCharacter()
	{
		return _curCharData;
	}

	public void		SetCurrentCharacter(B1CharacterData charData)
	{
		_curCharData = charData;
	}

	/// <summary>
	/// Blocks popup input, then sends the enchant request for the selected item. On failure the
	/// block is lifted at once and a notice opens. On success it stays until ItemEnchantResultDelay
	/// runs after the effect is placed.
	/// </summary>
	public void RequestItemEnchant()
	{
		B1LobbyManager.Instance.PopupEventBlock(true);

		MonoSingleton<B1GameClient>.Instance.TryItemEnchant(_curSelectedEnchantPopupDestItem, _lastAutoItemEnchant, (B1GameResultCode result) => {
			if (result == B1GameResultCode.Success)
			{				
				// Only an equipped item changes the character's stats, so only then is the
				// character marked for a status recalculation.
				if (_curCharData.IsEquipedItem(_curSelectedEnchantPopupDestItem))
				{
					_curCharData.SetNeedUpdateStatus(true);
				}

				// The effect is instantiated once from the lobby's template and kept in a field.
				// Later plays reuse it, and it is deactivated rather than destroyed.
				if(_enchantEffectObject1 == null)
				{
					var enchantEffect = B1LobbyManager.Instance._Enchant_Effect;
					if(enchantEffect != null)
					{	
						_enchantEffectObject1 = (GameObject)UnityEngine.Object.Instantiate(B1LobbyManager.Instance._Enchant_Effect);
					}
				}

				if(_enchantEffectObject1 != null)
				{
					dfGUIManager manager = _popupCharInfoIendity.PopupItemEnchantIdentity.EnchantItemSlot.Icon.GetManager();

					// The effect is placed at the world point under the centre of the enchanted
					// item's slot icon.
					Vector3 pos = (Vector3)manager.GUICenterToWorldPoint(_popupCharInfoIendity.PopupItemEnchantIdentity.EnchantItemSlot.Icon);
					_enchantEffectObject1.transform.position = pos;
					_enchantEffectObject1.SetActive(true);
					
					// The wait defaults to 1 second when there is no SkeletonAnimation. Otherwise
					// it is the length of the skeleton data's first animation divided by
					// timeScale, so a 2 s animation at timeScale 2 waits 1 s.
					float duration = 1.0f;

					Spine.Unity.SkeletonAnimation skeleton = B1ObjectHelper.GetSafeComponent<Spine.Unity.SkeletonAnimation>(_enchantEffectObject1);
					if (skeleton != null)
					{
						skeleton.state.SetAnimation(0, skeleton.AnimationName, false);
						duration = (skeleton.skeletonDataAsset.GetSkeletonData(false).Animations.Items[0]).Duration / skeleton.timeScale;
					}

					MonoSingleton<B1SoundManager>.Instance.PlaySound("ItemEnchant");

					// The coroutine is started on the lobby manager, not on this popup.
					B1LobbyManager.Instance.StartCoroutine(ItemEnchantResultDelay(duration));
				}
			}
			else if (result == B1GameResultCode.NetworkError)
			{
				B1LobbyManager.Instance.PopupEventBlock(false);

				// A network error passes RequestItemEnchant as the notice callback, which allows a
				// retry with the stored auto flag. Other results pass no callback.
				B1LobbyManager.Instance.OpenPopupNotice(result, RequestItemEnchant, null);
			}
			else
			{
				B1LobbyManager.Instance.PopupEventBlock(false);

				B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
			}
		});
	}
	
	/// <summary>
	/// After the effect's duration, lifts the input block and hides the effect. It then updates the
	/// lobby character's status and the lobby UI, marks the inventory, item info, character and
	/// detail panels dirty and redraws them. Finally it redraws the enchant popup for the new level
	/// and updates quest progress.
	/// </summary>
	public IEnumerator ItemEnchantResultDelay(float delay)
	{
		yield return new WaitForSeconds(delay);

		B1LobbyManager.Instance.PopupEventBlock(false);

		if(_enchantEffectObject1 != null)
		{
			_enchantEffectObject1.SetActive(false);
		}

		if (B1LobbyManager.Instance.SelectedCharacter != null)
		{
			B1ObjectHelper.GetSafeComponent<B1LobbyPlayer>(B1LobbyManager.Instance.SelectedCharacter).UpdateStatus(true);
		}

		B1LobbyManager.Instance.UpdateUILobby();

		SetNeedUpdateUIInventory(true);
		SetNeedUpdateUIPopupItemInfo(true);

		SetNeedUpdateUIChar(true);
		SetNeedUpdateUIDetailInfo(true);

		UpdateUI();
		
		// The flag must be set right before the call, because UpdateUIItemEnchantPopup returns
		// early without it.
		SetNeedUpdateUIItemEnchantPopup(true);
		UpdateUIItemEnchantPopup();

		UpdateQuestProgress();

		// Leaves the lobby character hidden after the refresh. CloseItemEnchantPopup is where it
		// is activated again.
		B1LobbyManager.Instance.SelectedCharacter.SetActive(false);
	}
#endregion

#region ItemEnchant_GotoItemEarning
	/// <summary>
	/// Stores the table id in a field so the delayed open can read it after the one-frame wait. On
	/// the first call the popup prefab is loaded, hidden, fitted to the resolution, added to the
	/// top popup screen at the origin and registered by name. Later calls reuse the registered
	/// popup.
	/// </summary>
	public void SelectItemEnchantPopupResourceItemSlot(uint resourceItemTableId)
	{
		_lastSelectedEnchantResourceItemTableId = resourceItemTableId;

		if(B1LobbyManager.Instance.GetPanel("Popup_ItemEarningList") == null)
		{
			var guiManager = B1LobbyManager.Instance.GetPopupTopGUIManager().GetComponent<dfGUIManager>();

			GameObject itemEarningListPrefab = Resources.Load("Prefabs/Popup_ItemEarningList") as GameObject;
			dfControl itemEarningListControl = itemEarningListPrefab.GetComponent<dfControl>();
			// Visibility is set on the prefab before it is added, so the added copy starts hidden
			// until OpenPopup shows it.
			itemEarningListControl.IsVisible = false;

			guiManager.ResolutionPerform(itemEarningListControl);

			itemEarningListControl = B1LobbyManager.Instance.GetPopupTopGameScreenPanel().AddPrefab(itemEarningListPrefab);
			itemEarningListControl.RelativePosition = Vector3.zero;

			B1LobbyManager.Instance.AddPopupPanel("Popup_ItemEarningList", itemEarningListControl as dfPanel);

			B1LobbyManager.Instance.StartCoroutine(DelayOpenItemEarning()); //Control을 Awake로 초기화하는 내부로직이 돌때까지 대기
		}
		else
		{
			B1PopupItemEarningList popup = (B1PopupItemEarningList)B1LobbyManager.Instance.GetPopup("Popup_ItemEarningList");

			popup.SetItemTableId(resourceItemTableId, false);

			B1LobbyManager.Instance.OpenPopup("Popup_ItemEarningList", false);
		}
	}

	/// <summary>
	/// Treats 0 as "no request". It resets the id after opening, so a later run does not reopen the
	/// list for an old id.
	/// </summary>
	IEnumerator DelayOpenItemEarning()
	{
		yield return null;	//Control을 Awake로 초기화하는 내부로직이 돌때까지 대기

		if (_lastSelectedEnchantResourceItemTableId > 0)
		{
			B1PopupItemEarningList popup = (B1PopupItemEarningList)B1LobbyManager.Instance.GetPopup("Popup_ItemEarningList");
			popup.SetItemTableId(_lastSelectedEnchantResourceItemTableId, false);

			B1LobbyManager.Instance.OpenPopup("Popup_ItemEarningList", false);

			_lastSelectedEnchantResourceItemTableId = 0;
		}
	}
#endregion

#region CharEnchant

	/// <summary>
	/// The dirty flag for the character enchant popup. UpdateUICharEnchantPopup reads it and clears
	/// it.
	/// </summary>
	public bool		GetNeedUpdateUICharEnchantPopup()
	{
		return _needUpdateUICharEnchantPopup;
	}

	public void		SetNeedUpdateUICharEnchantPopup(bool needUpdateUICharEnchantPopup)
	{
		_needUpdateUICharEnchantPopup = needUpdateUICharEnchantPopup;
	}

	/// <summary>
	/// Opens only when a lobby character is selected and below its max enchant level. At or above
	/// max it shows an OK-only notice and returns.
	/// </summary>
	public void		OnClickOpenCharEnchantPopup()
	{
		if (B1LobbyManager.Instance.SelectedCharacter == null)
			return;

		var char_data = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(B1LobbyManager.Instance.SelectedCharacterID);

		int curEnchantLev = char_data.GetEnchantLevel();
		int maxEnchantLev = char_data.GetMaxEnchantLevel();

		if(curEnchantLev >= maxEnchantLev)
		{
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(B1DataNodeHelper.GetSystemMessage(7807), B1DataNodeHelper.GetSystemMessage(7808), B1DataNodeHelper.GetSystemMessage(103), null);	//최대치를 넘을 수 없습니다.
			return;
		}

		OpenCharEnchantPopup();
	}

	/// <summary>
	/// On first use, loads the popup prefab, hides it, fits it to the resolution, adds it to this
	/// panel at the origin with size 640 by 1060, and caches its identity. The fill is then delayed
	/// one frame. Later opens fill it at once.
	/// </summary>
	protected void	OpenCharEnchantPopup()
	{
		if (_popupCharInfoIendity.PopupCharEnchantIdentity == null)
		{
			var guiManager = B1LobbyManager.Instance.GetPopupGUIManager().GetComponent<dfGUIManager>();

			GameObject popupEnchantPrefab = Resources.Load("Prefabs/Popup_CharEnchant") as GameObject;
			dfControl popupEnchantControl = popupEnchantPrefab.GetComponent<dfControl>();
			popupEnchantControl.IsVisible = false;
			guiManager.ResolutionPerform(popupEnchantControl);
			var control = _popupCharInfoIendity.Panel.AddPrefab(popupEnchantPrefab, Vector3.zero, 640f, 1060f);
			_popupCharInfoIendity.PopupCharEnchantIdentity = control.GetComponent<B1UIPopupCharEnchantIdentity>();

			//Control을 Awake로 초기화하는 내부로직이 돌때까지 대기
			B1LobbyManager.Instance.StartCoroutine(OpenCharEnchantPopupInternalCoroutine());
		}
		else
		{
			OpenCharEnchantPopupInternal();
		}
	}

	IEnumerator OpenCharEnchantPopupInternalCoroutine()
	{
		yield return null;	//Control을 Awake로 초기화하는 내부로직이 돌때까지 대기

		OpenCharEnchantPopupInternal();
	}
		
	void	OpenCharEnchantPopupInternal()
	{
		// The hero model is placed at the world point of CharPos's centre, given by the 0.5 and
		// 0.5 fractions.
		Vector3 heroPos = (Vector3)_popupCharInfoIendity.PopupCharEnchantIdentity.CharPos.GetManager().GUIToWorldPoint(_popupCharInfoIendity.PopupCharEnchantIdentity.CharPos, 0.5f, 0.5f);

		B1LobbyUIHelper.SetHeroPosition(heroPos, _popupCharInfoIendity.PopupCharEnchantIdentity.CharPos, B1LobbyManager.Instance.SelectedCharacterID, "GUIPopupOverlap", "Walk");

		// The resource selection starts empty each time the popup is filled.
		_CharEnchantResourceItemList.Clear();

		_curSelectedEnchantCharacterData = MonoSingleton<B1GameClient>.Instance.CharInven.GetCharacter(B1LobbyManager.Instance.SelectedCharacterID);

		// Switches the bottom area to the inventory in the char-enchant state, then redraws the
		// inventory and bottom before showing the popup and forcing its first redraw.
		SetBottomCategory(BottomCategory.BC_Inventory);
		SetInvenState(InvenState.IS_CharEnchant);

		UpdateUIInventory();
		UpdateUIBottom();

		_popupCharInfoIendity.PopupCharEnchantIdentity.gameObject.SetActive(true);
		_popupCharInfoIendity.PopupCharEnchantIdentity.PopupPanel.IsVisible = true;

		SetNeedUpdateUICharEnchantPopup(true);
		UpdateUICharEnchantPopup();
	}

	/// <summary>
	/// Clears the selected character. If the popup is active, it hides the popup, unselects each
	/// chosen resource item so their slots drop the mark, empties the list, returns to the normal
	/// state and redraws the character panel.
	/// </summary>
	public void	CloseCharEnchantPopup()
	{
		if (_popupCharInfoIendity.PopupCharEnchantIdentity == null)
			return;

		_curSelectedEnchantCharacterData = null;

		if (_popupCharInfoIendity.PopupCharEnchantIdentity.gameObject.activeSelf)
		{
			_popupCharInfoIendity.PopupCharEnchantIdentity.gameObject.SetActive(false);

			for (int i = 0; i < _CharEnchantResourceItemList.Count; ++i)
			{
				_CharEnchantResourceItemList[i].SetSelected(false);
			}

			_CharEnchantResourceItemList.Clear();

			SetInvenState(InvenState.IS_Normal);
			
			SetNeedUpdateUIChar(true);
			UpdateUI();
		}
	}

	/// <summary>
	/// Redraws the character enchant popup from the chosen resources. It sums GetPower1 into
	/// success exp and GetPower2 into great-success chance, then clamps the chance to 0..100. For
	/// example, items (30, 40) and (50, 70) give 80 exp and 110, clamped to 100.
	/// </summary>
	public void		UpdateUICharEnchantPopup()
	{
		if (!GetNeedUpdateUICharEnchantPopup())
			return;

		SetNeedUpdateUICharEnchantPopup(false);

		//////////////////////////////////////////////////////////////////////////
		int sucecssExp = 0;
		int	greateSuccessExp = 0;
		
		// The loop runs over the slot panels but reads only indices inside the resource list, so
		// items beyond the panel count add nothing.
		for (int i = 0; i < _popupCharInfoIendity.PopupCharEnchantIdentity.EnchantResourceItemSlotPanelList.Length; ++i)
		{
			if (i < _CharEnchantResourceItemList.Count)
			{
				B1ItemData invenData = _CharEnchantResourceItemList[i];
				int itemExp	= invenData.GetPower1();
				int itemExpPer = invenData.GetPower2();
				
				sucecssExp += itemExp;
				greateSuccessExp += itemExpPer;
			}
		}

		greateSuccessExp = Mathf.Clamp(greateSuccessExp, 0, 100);

		//////////////////////////////////////////////////////////////////////////
		int MaxEnchantLevel = _curSelectedEnchantCharacterData.GetMaxEnchantLevel();
		int prevEnchantLevel = _curSelectedEnchantCharacterData.GetEnchantLevel();
		int nextEnchantLevel = 0;
		int nextExpValue = 0;
		int maxExpValue = 0;
		bool isMaxEnchantedState = false;
		float expPercent1 = 0.0f;
		float expPercent2 = 0.0f;
		float expPercent3 = 0.0f;

		// Passes the summed exp and chance and gets back through out parameters the predicted
		// level, the values for the bar label and the three bar fills.
		_curSelectedEnchantCharacterData.CalcNextEnchantInfo(sucecssExp, greateSuccessExp, out isMaxEnchantedState, out nextEnchantLevel,
			out nextExpValue, out maxExpValue, out expPercent1, out expPercent2, out expPercent3);

		// With no exp selected the label shows only current/max. Otherwise it shows current/max,
		// an arrow, then predicted/max, for example "3/10 -> 5/10".
		if (sucecssExp > 0)
		{
			string curEnchantText = B1StringHelper.StrBuilder.
				Append(prevEnchantLevel).
				Append("/").
				Append(MaxEnchantLevel).
				Append("   [sprite Icon_Arrow_Right]  ").
				Append(nextEnchantLevel).
				Append("/").
				Append(MaxEnchantLevel).
				ToString();
			_popupCharInfoIendity.PopupCharEnchantIdentity.EnchantLevelNextLabel.Text = curEnchantText;
		}
		else
		{
			string prevCurrentValueStr = B1StringHelper.StrBuilder.
				Append(prevEnchantLevel).
				Append("/").
				Append(MaxEnchantLevel).
				ToString();
			_popupCharInfoIendity.PopupCharEnchantIdentity.EnchantLevelNextLabel.Text = prevCurrentValueStr;
		}

		// The check uses the character's actual state, so a maxed character shows a full bar and
		// "MAX" whatever is selected.
		if (_curSelectedEnchantCharacterData.IsMaxEnchanted())
		{
			_popupCharInfoIendity.PopupCharEnchantIdentity.EnchantExpBarCurrent.Value = 1.0f;
			_popupCharInfoIendity.PopupCharEnchantIdentity.EnchantExpBarNext.Value = 0.0f;
			_popupCharInfoIendity.PopupCharEnchantIdentity.EnchantExpBarGreateSuccess.Value = 0.0f;
			_popupCharInfoIendity.PopupCharEnchantIdentity.EnchantExpBarLabel.Text = "MAX";
		}
		else
		{
			_popupCharInfoIendity.PopupCharEnchantIdentity.EnchantExpBarCurrent.Value = expPercent1;
			_popupCharInfoIendity.PopupCharEnchantIdentity.EnchantExpBarNext.Value = expPercent2;
			_popupCharInfoIendity.PopupCharEnchantIdentity.EnchantExpBarGreateSuccess.Value = expPercent3;

			string expValueStr = B1StringHelper.StrBuilder.Append(nextExpValue).Append("/").Append(maxExpValue).ToString();
			_popupCharInfoIendity.PopupCharEnchantIdentity.EnchantExpBarLabel.Text = expValueStr;
		}

		StringBuilder statTitleStr = B1StringHelper.StrBuilder2;
		StringBuilder statDescStr = B1StringHelper.StrBuilder3;

		// At a 100% great-success chance the gained exp shown is the floor of 1.5 times the sum,
		// so 85 shows as 127.
		if (greateSuccessExp >= 100)
		{
			string msg = B1DataNodeHelper.GetSystemMessage(1204);	// 대성공 시 경험치 1.5배!
			statTitleStr = statTitleStr.Append(msg).Append("\n\n");
			
			statDescStr = statDescStr.Append(Mathf.FloorToInt(sucecssExp * 1.5f)).Append("\n\n");
		}
		else
		{
			string msg = B1DataNodeHelper.GetSystemMessage(1205);
			statTitleStr = statTitleStr.Append(msg).Append("\n\n");

			statDescStr = statDescStr.Append(sucecssExp).Append("\n\n");
		}

		// Adds three stat rows with titles from three messages. When the predicted level is above
		// the current one, each row shows the current and next power-up percent from the evolve
		// table for the character's grade and level. Otherwise each row shows only the current
		// percent.
		B1DataNode characterEvolveTableNode = B1DataNodeHelper.GetCharacterEvolveTable();
		string str_01 = B1DataNodeHelper.GetSystemMessage(1206);
		string str_02 = B1DataNodeHelper.GetSystemMessage(1207);
		string str_03 = B1DataNodeHelper.GetSystemMessage(1208);
		statTitleStr = statTitleStr.Append(str_01).Append("\n").Append(str_02).Append("\n").Append(str_03);
		if (nextEnchantLevel > _curSelectedEnchantCharacterData.GetEnchantLevel())
		{
			var curEvolveNode = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(characterEvolveTableNode,
				_curSelectedEnchantCharacterData.GetGrade(), _curSelectedEnchantCharacterData.GetEnchantLevel());
			var nextEvolveNode = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(characterEvolveTableNode,
				_curSelectedEnchantCharacterData.GetGrade(), nextEnchantLevel);
			int curPowerUpPercent = B1DataNodeHelper.GetCharacterEvolveTablePowerUpPercent(curEvolveNode);
			int nextPowerUpPercent = B1DataNodeHelper.GetCharacterEvolveTablePowerUpPercent(nextEvolveNode);

			statDescStr = statDescStr.Append(curPowerUpPercent).Append("%  [sprite Icon_Arrow_Right] ").Append(nextPowerUpPercent).Append("%\n");
			statDescStr = statDescStr.Append(curPowerUpPercent).Append("%  [sprite Icon_Arrow_Right] ").Append(nextPowerUpPercent).Append("%\n");
			statDescStr = statDescStr.Append(curPowerUpPercent).Append("%  [sprite Icon_Arrow_Right] ").Append(nextPowerUpPercent).Append("%");
		}
		else
		{
			var curEvolveNode = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(characterEvolveTableNode,
				_curSelectedEnchantCharacterData.GetGrade(), _curSelectedEnchantCharacterData.GetEnchantLevel());
			int curPowerUpPercent = B1DataNodeHelper.GetCharacterEvolveTablePowerUpPercent(curEvolveNode);

			statDescStr = statDescStr.Append(curPowerUpPercent).Append("%\n");
			statDescStr = statDescStr.Append(curPowerUpPercent).Append("%\n");
			statDescStr = statDescStr.Append(curPowerUpPercent).Append("%");
		}
		_popupCharInfoIendity.PopupCharEnchantIdentity.StatTitleLabel.Text = statTitleStr.ToString();
		_popupCharInfoIendity.PopupCharEnchantIdentity.StatDescLabel.Text = statDescStr.ToString();

		// The chance is shown as a label and a bar fill, so 75 becomes "75%" and 0.75.
		_popupCharInfoIendity.PopupCharEnchantIdentity.GreateSuccessPercentLabel.Text = B1StringHelper.StrBuilder.Append(greateSuccessExp).Append("%").ToString();
		_popupCharInfoIendity.PopupCharEnchantIdentity.GreateSuccessBar.Value = greateSuccessExp * 0.01f;
		
		//////////////////////////////////////////////////////////////////////////
		for (int i = 0; i < _popupCharInfoIendity.PopupCharEnchantIdentity.EnchantResourceItemIdentityList.Length; ++i)
		{
			B1UIInvenIdentity invenIdentiy = _popupCharInfoIendity.PopupCharEnchantIdentity.EnchantResourceItemIdentityList[i];

			if (invenIdentiy == null)
			{
				dfControl  pslotParentPanel = _popupCharInfoIendity.PopupCharEnchantIdentity.EnchantResourceItemSlotPanelList[i];

				if (pslotParentPanel.Controls.Count <= 0)
				{
					dfControl itemControl = pslotParentPanel.AddPrefab(_popupCharInfoIendity.PopupCharEnchantIdentity.EnchantResourceItemSlotControl.gameObject);
					invenIdentiy = itemControl.GetComponent<B1UIInvenIdentity>();
					invenIdentiy.transform.position = pslotParentPanel.transform.position;

					_popupCharInfoIendity.PopupCharEnchantIdentity.EnchantResourceItemIdentityList[i] = invenIdentiy;
				}
				else
				{
					invenIdentiy = pslotParentPanel.Controls[0].GetComponent<B1UIInvenIdentity>();
					_popupCharInfoIendity.PopupCharEnchantIdentity.EnchantResourceItemIdentityList[i] = invenIdentiy;
				}
			}

			B1ItemData invenData = null;
			if (i < _CharEnchantResourceItemList.Count)
			{
				invenData = _CharEnchantResourceItemList[i];
			}

			invenIdentiy.ParentControl.IsVisible = (invenData != null);
			
			if (invenData != null)
			{
				invenIdentiy.UpdateUI(invenData, uint.MaxValue, false, false, false, true);
			}
		}

		// The gold cost adds, for each resource item, the price from the level-0 evolve row for
		// the character's grade, at column grade-1. Two grade-3 items add the price at index 2
		// twice.
		int itemEnchantCost = 0;

		var curEvolveNode2 = B1DataNodeHelper.GetCharacterEvolveTableEvolveNode(characterEvolveTableNode,
			_curSelectedEnchantCharacterData.GetGrade(), 0);
		for (int i = 0; i < _CharEnchantResourceItemList.Count; ++i)
		{
			B1ItemData invenData = null;
			if (i < _CharEnchantResourceItemList.Count)
			{
				invenData = _CharEnchantResourceItemList[i];
			}

			if (invenData != null)
			{
				int tableGrade = invenData.GetGrade();
				int itemEnchantPrice = B1DataNodeHelper.GetCharacterEvolveTableEnchantPrice(curEvolveNode2, tableGrade - 1);

				itemEnchantCost += itemEnchantPrice;
			}
		}

		_popupCharInfoIendity.PopupCharEnchantIdentity.GoldLabel.Text = itemEnchantCost.ToString();
	}

	/// <summary>
	/// Blocks input and sends the selected character and the chosen resource list to the game
	/// client. On success it clears the list, places and plays the shared effect, then starts
	/// CharEnchantResultDelay for the animation length. On failure it lifts the block and opens a
	/// notice.
	/// </summary>
	public void		OnClickCharEnchant()
	{
		if (_curSelectedEnchantCharacterData == null)
			return;

		B1LobbyManager.Instance.PopupEventBlock(true);

		MonoSingleton<B1GameClient>.Instance.TryRequestCharEnchant(_curSelectedEnchantCharacterData, _CharEnchantResourceItemList, (B1GameResultCode result) => {
			if (result == B1GameResultCode.Success)
			{
				_CharEnchantResourceItemList.Clear();	//Success이면 갖고 있던 Resource를 모두 파기 시킨다.

				if (_enchantEffectObject1 == null)
				{
					var enchantEffect = B1LobbyManager.Instance._Enchant_Effect;
					if(enchantEffect != null)
					{	
						_enchantEffectObject1 = (GameObject)UnityEngine.Object.Instantiate(B1LobbyManager.Instance._Enchant_Effect);
					}
				}

				if(_enchantEffectObject1 != null)
				{
					dfGUIManager manager = _popupCharInfoIendity.PopupCharEnchantIdentity.GreateSuccessDescLabel.GetManager();
					// The effect sits at the great-success label's centre, moved by 0.7 of the
					// resource slot parent's height.
					Vector3 pos = (Vector3)manager.GUICenterToWorldPoint(_popupCharInfoIendity.PopupCharEnchantIdentity.GreateSuccessDescLabel, 
						new Vector2(0, _popupCharInfoIendity.PopupCharEnchantIdentity.EnchantResourceItemSlotControl.Parent.Height * 0.7f));
					_enchantEffectObject1.transform.position = pos;
					_enchantEffectObject1.SetActive(true);
					
					float duration = 1.0f;

					Spine.Unity.SkeletonAnimation skeleton = B1ObjectHelper.GetSafeComponent<Spine.Unity.SkeletonAnimation>(_enchantEffectObject1);
					if (skeleton != null)
					{
						skeleton.state.SetAnimation(0, skeleton.AnimationName, false);
						// The wait is the first animation's length divided by timeScale, as in the
						// item enchant path, with 1 second when there is no skeleton.
						duration = (skeleton.skeletonDataAsset.GetSkeletonData(false).Animations.Items[0]).Duration / skeleton.timeScale;
					}

					MonoSingleton<B1SoundManager>.Instance.PlaySound("ItemEnchant");

					B1LobbyManager.Instance.StartCoroutine(CharEnchantResultDelay(duration));
				}
			}
			else if (result == B1GameResultCode.NetworkError)
			{
				B1LobbyManager.Instance.PopupEventBlock(false);

				// A network error offers OnClickCharEnchant as the retry, which resends the
				// resource list that is still held.
				B1LobbyManager.Instance.OpenPopupNotice(result, OnClickCharEnchant, null);
			}
			else
			{
				B1LobbyManager.Instance.PopupEventBlock(false);

				B1LobbyManager.Instance.OpenPopupNotice(result, null, null);
			}
		});
	}
#endregion
}
