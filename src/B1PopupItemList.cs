/*
 * Drives a reward and purchase popup that lists entries in a virtualized scroll panel and shows
 * either a single OK button or an OK and cancel pair. Enter binds the panel's identity component
 * once, resets the scroll panel and clears every stored callback, so the Set methods must be
 * called after Enter. Each filler clears and refills itemListSlotBakingList, applies one slot mode
 * call to the template tile and the existing controls, scrolls to the top and virtualizes the
 * list. The click handlers close the popup, may open a level-up notice, and then run the matching
 * one-shot callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class B1PopupItemList : B1PopupBase
{
	public B1PopupItemList(string name) : base(name)
	{
	}

	/// <summary>
	/// Bound lazily in Enter and kept afterwards. Most setters return early while it is null, but
	/// the three SetRewardViewInfo overloads that delegate to SetItemList use it afterwards without
	/// a check.
	/// </summary>
	private B1UIPopupItemListIdentity _identity;

	public delegate void Callback();

	/// <summary>
	/// Run and then cleared by OnClickOkOnly. It is set by the list, array and item-data reward
	/// overloads and by SetRewardListFromQuest.
	/// </summary>
	private Callback _callbackOkOnly;
	/// <summary>
	/// Run by OnClickOk. Only SetRewardListFromShop stores it.
	/// </summary>
	private Callback _callbackOk;
	private Callback _callbackCancel;

	/// <summary>
	/// Shared backing list handed to Virtualize. Its pairs mean different things depending on the
	/// caller: (item table id, count) in the item list setters, but (shop table id, item index) or
	/// (quest table id, child index) in SetRewardListFromShop. Each filler pairs it with a
	/// different slot mode call.
	/// </summary>
	private List< KeyValuePair< uint, int > > itemListSlotBakingList = new List< KeyValuePair< uint, int > >();


	public override void Enter()
	{
		if (_identity == null)
		{
			var p = B1LobbyManager.Instance.GetPanel(PopupName);
			_identity = B1ObjectHelper.GetSafeComponent<B1UIPopupItemListIdentity>(p);
		}

		// Runs on every Enter, so a setter called afterwards starts from a reset panel. The
		// callbacks are cleared too, which means any callback passed before Enter is lost.
		_identity.InvenScrollPanel.Reset();

		_callbackOk = null;
		_callbackCancel = null;
		_callbackOkOnly = null;
	}

	public override void Leave()
	{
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
	}

	public override void Update()
	{
	}


	//보상 아이템,갯수, 네모버튼 1개
	public void SetRewardViewInfo(uint itemTableId, int itemCount)
	{
		if (_identity == null)
		{
			return;
		}

		itemListSlotBakingList.Clear();	
		itemListSlotBakingList.Add(new KeyValuePair<uint, int>(itemTableId, itemCount));

		// The slot mode call is applied first to the template tile (VirtualScrollingTile) and then
		// to every control already in the panel, before Virtualize receives the refilled list.
		B1UIPopupItemListSlotIdentity tile = B1ObjectHelper.GetSafeComponent<B1UIPopupItemListSlotIdentity>(_identity.InvenScrollPanel.VirtualScrollingTile);

		tile.SetItemTableIdAndCountBase();

		var vScrollData = _identity.InvenScrollPanel.GetVirtualScrollData<KeyValuePair<uint, int>>();
		if (vScrollData != null)
		{
			for (int i = 0; i < vScrollData.Tiles.Count; ++i)
			{
				B1UIPopupItemListSlotIdentity player = vScrollData.Tiles[i] as B1UIPopupItemListSlotIdentity;
				tile.SetItemTableIdAndCountBase();
			}
		}

		for (int i = 0; i < _identity.InvenScrollPanel.Controls.Count; i++)
		{
			tile = _identity.InvenScrollPanel.Controls[i].GetComponent<B1UIPopupItemListSlotIdentity>();
			tile.SetItemTableIdAndCountBase();
		}

		// Every filler keeps this order: ScrollToTop first, then Virtualize with the new backing
		// list.
		_identity.InvenScrollPanel.ScrollToTop();
		_identity.InvenScrollPanel.Virtualize<KeyValuePair<uint, int>> (itemListSlotBakingList);

		_identity.OkOnlyBtn.IsVisible = true;
	
		_identity.OkBtn.IsVisible = false;
		_identity.OkCancelBtn.IsVisible = false;		
	}

	//보상 아이템,갯수, 네모버튼 1개
	public void SetRewardViewInfo(List< uint > itemTableIdList, List< int > itemCountList ,Callback callbackOK = null)
	{
		SetItemList (itemTableIdList, itemCountList);

		_identity.OkOnlyBtn.IsVisible = true;


		_identity.OkBtn.IsVisible = false;
		_identity.OkCancelBtn.IsVisible = false;
		
		_callbackOkOnly = callbackOK;
	}

	//보상 아이템,갯수, 네모버튼 1개
	public void SetRewardViewInfo(uint[] itemTableIdList, int[] itemCountList,Callback callbackOK = null)
	{
		SetItemList (itemTableIdList, itemCountList);
		
		_identity.OkOnlyBtn.IsVisible = true;		

		_identity.OkBtn.IsVisible = false;
		_identity.OkCancelBtn.IsVisible = false;
		
		_callbackOkOnly = callbackOK;
	}

	/// <summary>
	/// Takes each item's table id from GetTableId together with its paired count. Like the other
	/// delegating overloads, it needs a bound _identity.
	/// </summary>
	public void SetRewardViewInfo(List<KeyValuePair<B1ItemData,int>> itemList,Callback callbackOK = null)
	{
		SetItemList (itemList);
		
		_identity.OkOnlyBtn.IsVisible = true;
		_identity.OkBtn.IsVisible = false;
		_identity.OkCancelBtn.IsVisible = false;
		
		_callbackOkOnly = callbackOK;
	}

	private void SetItemList(List<KeyValuePair<B1ItemData,int>> itemList)
	{
		if (_identity == null)
		{
			return;
		}

		itemListSlotBakingList.Clear();
		// Only the table id of each B1ItemData is kept, so the slots receive the same (id, count)
		// pairs as the id and count overloads.
		for (int i = 0; i < itemList.Count; ++i)
		{
			itemListSlotBakingList.Add(new KeyValuePair<uint, int>(itemList[i].Key.GetTableId(), itemList[i].Value));
		}
			
		B1UIPopupItemListSlotIdentity tile = B1ObjectHelper.GetSafeComponent<B1UIPopupItemListSlotIdentity>(_identity.InvenScrollPanel.VirtualScrollingTile);
		
		tile.SetItemTableIdAndCountBase();
		
		var vScrollData = _identity.InvenScrollPanel.GetVirtualScrollData<KeyValuePair<uint, int>>();
		if (vScrollData != null)
		{
			for (int i = 0; i < vScrollData.Tiles.Count; ++i)
			{
				B1UIPopupItemListSlotIdentity player = vScrollData.Tiles[i] as B1UIPopupItemListSlotIdentity;
				tile.SetItemTableIdAndCountBase();
			}
		}
		
		for (int i = 0; i < _identity.InvenScrollPanel.Controls.Count; i++)
		{
			tile = _identity.InvenScrollPanel.Controls[i].GetComponent<B1UIPopupItemListSlotIdentity>();
			tile.SetItemTableIdAndCountBase();
		}
		
		_identity.InvenScrollPanel.ScrollToTop();
		_identity.InvenScrollPanel.Virtualize<KeyValuePair<uint, int>>(itemListSlotBakingList);
	}

	private void SetItemList(uint[] itemTableIdList, int[] itemCountList)
	{
		if (_identity == null)
		{
			return;
		}

		itemListSlotBakingList.Clear();	
		// Pairs ids and counts by position; for example, ids {101, 102} with counts {5, 1} give
		// (101, 5) and (102, 1). The count array must be at least as long as the id array, or
		// indexing throws, and any extra counts are ignored.
		for (int i = 0; i < itemTableIdList.Length; ++i)
		{
			itemListSlotBakingList.Add(new KeyValuePair<uint, int>(itemTableIdList[i], itemCountList[i]));
		}
		
		B1UIPopupItemListSlotIdentity tile = B1ObjectHelper.GetSafeComponent<B1UIPopupItemListSlotIdentity>(_identity.InvenScrollPanel.VirtualScrollingTile);
		
		tile.SetItemTableIdAndCountBase();
		
		var vScrollData = _identity.InvenScrollPanel.GetVirtualScrollData<KeyValuePair<uint, int>>();
		if (vScrollData != null)
		{
			for (int i = 0; i < vScrollData.Tiles.Count; ++i)
			{
				B1UIPopupItemListSlotIdentity player = vScrollData.Tiles[i] as B1UIPopupItemListSlotIdentity;
				tile.SetItemTableIdAndCountBase();
			}
		}
		
		for (int i = 0; i < _identity.InvenScrollPanel.Controls.Count; i++)
		{
			tile = _identity.InvenScrollPanel.Controls[i].GetComponent<B1UIPopupItemListSlotIdentity>();
			tile.SetItemTableIdAndCountBase();
		}
		
		_identity.InvenScrollPanel.ScrollToTop();
		_identity.InvenScrollPanel.Virtualize<KeyValuePair<uint, int>>(itemListSlotBakingList);
	}


	/// <summary>
	/// Both text setters ignore the call until Enter has bound _identity.
	/// </summary>
	public void SetHeaderText(string text)
	{
		if (_identity == null)
		{
			return;
		}

		_identity.HeaderLabel.Text = text;
	}

	public void SetDescText(string text)
	{
		if (_identity == null)
		{
			return;
		}

		_identity.DescLabel.Text = text;
	}


	/// <summary>
	/// Closes the popup first. If the player's level-changed flag is set, it clears the flag and
	/// opens the notice popup with the level-up text, so the notice opens at most once per change.
	/// The callback runs last and is then cleared, which makes it one-shot.
	/// </summary>
	public void OnClickOkOnly()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		B1LobbyManager.Instance.ClosePopup("Popup_ItemList", false);
		{
			if (MonoSingleton<B1GameClient>.Instance.Player.GetPlayerLevelChanged())
			{
				MonoSingleton<B1GameClient>.Instance.Player.SetPlayerLevelChanged(false);

				B1LobbyManager.Instance.OpenPopup("Popup_Notice", false);
				B1PopupNotice noticePopup = B1LobbyManager.Instance.GetPopup("Popup_Notice") as B1PopupNotice;
				noticePopup.SetPlayerLevelUpDesc();
			}
		}
		if (_callbackOkOnly != null)
		{
			_callbackOkOnly();
			_callbackOkOnly = null;
		}
	}





	/// <summary>
	/// Only closes the popup. Stored callbacks stay until the next Enter or setter replaces them.
	/// </summary>
	public void OnClickCancel()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		B1LobbyManager.Instance.ClosePopup("Popup_ItemList", false);
	}





	/// <summary>
	/// Follows the same sequence as OnClickOkOnly but uses _callbackOk, which is cleared whether or
	/// not it was set.
	/// </summary>
	public void OnClickOk()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		B1LobbyManager.Instance.ClosePopup("Popup_ItemList", false);
		{
			if (MonoSingleton<B1GameClient>.Instance.Player.GetPlayerLevelChanged())
			{
				MonoSingleton<B1GameClient>.Instance.Player.SetPlayerLevelChanged(false);
				
				B1LobbyManager.Instance.OpenPopup("Popup_Notice", false);
				B1PopupNotice noticePopup = B1LobbyManager.Instance.GetPopup("Popup_Notice") as B1PopupNotice;
				noticePopup.SetPlayerLevelUpDesc();
			}
		}
		if (_callbackOk != null)
		{
			_callbackOk();
		}
		_callbackOk = null;
	}

	private void SetItemList(List<uint> itemTableIdList, List<int> itemCountList)
	{
		if (_identity == null)
		{
			return;
		}

		itemListSlotBakingList.Clear();	
		// Uses the same positional pairing as the array overload. The values are copied into the
		// backing list, so the caller's lists can be reused once this returns.
		for (int i = 0; i < itemTableIdList.Count; ++i)
		{
			itemListSlotBakingList.Add(new KeyValuePair<uint, int>(itemTableIdList[i], itemCountList[i]));
		}
		
		B1UIPopupItemListSlotIdentity tile = B1ObjectHelper.GetSafeComponent<B1UIPopupItemListSlotIdentity>(_identity.InvenScrollPanel.VirtualScrollingTile);
		
		tile.SetItemTableIdAndCountBase();
		
		var vScrollData = _identity.InvenScrollPanel.GetVirtualScrollData<KeyValuePair<uint, int>>();
		if (vScrollData != null)
		{
			for (int i = 0; i < vScrollData.Tiles.Count; ++i)
			{
				B1UIPopupItemListSlotIdentity player = vScrollData.Tiles[i] as B1UIPopupItemListSlotIdentity;
				tile.SetItemTableIdAndCountBase();
			}
		}
		
		for (int i = 0; i < _identity.InvenScrollPanel.Controls.Count; i++)
		{
			tile = _identity.InvenScrollPanel.Controls[i].GetComponent<B1UIPopupItemListSlotIdentity>();
			tile.SetItemTableIdAndCountBase();
		}
		
		_identity.InvenScrollPanel.ScrollToTop();
		_identity.InvenScrollPanel.Virtualize<KeyValuePair<uint, int>>(itemListSlotBakingList);
	}

	/// <summary>
	/// Fills the list from a shop entry's detail view and sets up the buy buttons. It returns with
	/// nothing changed, and callbackOK not stored, when _identity is unbound, when the id is 0 or
	/// uint.MaxValue, when the shop node is missing or when the detail view flag is off.
	/// </summary>
	public void SetRewardListFromShop(uint shopTableId, Callback callbackOK)
	{
		if (_identity == null)
		{
			return;
		}

		if (shopTableId == UInt32.MaxValue  || shopTableId == 0)
		{
			return;
		}


		B1DataNode shopNode = B1DataNodeHelper.GetShopNode(shopTableId);

		if (shopNode == null)
		{
			return;
		}

		bool isDetailView = B1DataNodeHelper.GetShopTableIsDetailView(shopNode);
		if (isDetailView == false)
		{
			return;
		}




		bool isRewardListFromShop = B1DataNodeHelper.GetShopTableDetailViewRewardListFromShop(shopNode);
		// Lists either the shop's own item list or the rewards of the quest the shop activates.
		if (isRewardListFromShop)
		{
			uint[] shopItemTableIdArr = B1DataNodeHelper.GetShopTableItemIDList(shopNode);
			int[] shopItemCountArr = B1DataNodeHelper.GetShopTableItemCountList(shopNode);

			
			itemListSlotBakingList.Clear();	


			// Entries hold the shop table id and a running index rather than an item id and count.
			// For example, a shop with three item ids yields (shopId, 0), (shopId, 1) and (shopId,
			// 2).
			for (int i = 0; i < shopItemTableIdArr.Length; ++i)
			{
				itemListSlotBakingList.Add(new KeyValuePair<uint, int>(shopTableId, i));
			}
			
			B1UIPopupItemListSlotIdentity tile = B1ObjectHelper.GetSafeComponent<B1UIPopupItemListSlotIdentity>(_identity.InvenScrollPanel.VirtualScrollingTile);
			
			tile.SetShopItemListBase();
			
			var vScrollData = _identity.InvenScrollPanel.GetVirtualScrollData<KeyValuePair<uint, int>>();
			if (vScrollData != null)
			{
				for (int i = 0; i < vScrollData.Tiles.Count; ++i)
				{
					B1UIPopupItemListSlotIdentity player = vScrollData.Tiles[i] as B1UIPopupItemListSlotIdentity;
					tile.SetShopItemListBase();
				}
			}
			
			for (int i = 0; i < _identity.InvenScrollPanel.Controls.Count; i++)
			{
				tile = _identity.InvenScrollPanel.Controls[i].GetComponent<B1UIPopupItemListSlotIdentity>();
				tile.SetShopItemListBase();
			}
			
			_identity.InvenScrollPanel.ScrollToTop();
			_identity.InvenScrollPanel.Virtualize<KeyValuePair<uint, int>>(itemListSlotBakingList);
		}
		else
		{
			// A quest id of 0 or uint.MaxValue ends the method before the list is cleared or the
			// callback is stored.
			uint questTaleId =  B1DataNodeHelper.GetShopTableActiveQuestTableId(shopNode);
			
			if (questTaleId == uint.MaxValue || questTaleId == 0)
			{
				return;
			}
			
			B1DataNode questNode = B1DataNodeHelper.GetQuestTableQuestNode(questTaleId);
			
			itemListSlotBakingList.Clear();
			
			B1DataNode questGroupNode = null;
			
			// Adds one entry per child node of the quest node, each keyed by the quest id; for
			// example, four children give indices 0 to 3.
			for (int i = 0; i < questNode.GetChildNodeCount(); ++i)
			{
				itemListSlotBakingList.Add(new KeyValuePair<uint, int>(questTaleId, i));
			}

			B1UIPopupItemListSlotIdentity tile = B1ObjectHelper.GetSafeComponent<B1UIPopupItemListSlotIdentity>(_identity.InvenScrollPanel.VirtualScrollingTile);
			
			tile.SetQuestRewardBase();
			
			var vScrollData = _identity.InvenScrollPanel.GetVirtualScrollData<KeyValuePair<uint, int>>();
			if (vScrollData != null)
			{
				for (int i = 0; i < vScrollData.Tiles.Count; ++i)
				{
					B1UIPopupItemListSlotIdentity player = vScrollData.Tiles[i] as B1UIPopupItemListSlotIdentity;
					tile.SetQuestRewardBase();
				}
			}
			
			for (int i = 0; i < _identity.InvenScrollPanel.Controls.Count; i++)
			{
				tile = _identity.InvenScrollPanel.Controls[i].GetComponent<B1UIPopupItemListSlotIdentity>();
				tile.SetQuestRewardBase();
			}
			
			_identity.InvenScrollPanel.ScrollToTop();
			_identity.InvenScrollPanel.Virtualize<KeyValuePair<uint, int>>(itemListSlotBakingList);
		}

		// Stored before the limit checks, so it is kept even when the buttons switch to OK-only,
		// whose handler runs _callbackOkOnly instead.
		_callbackOk = callbackOK;
		string headerText = B1DataNodeHelper.GetShopTableDetailViewTitleDesc(shopNode);
		string descText = B1DataNodeHelper.GetShopTableDetailViewDesc(shopNode);
		
		_identity.HeaderLabel.Text = headerText;
		_identity.DescLabel.Text = descText;

		int cashPrice = (int)B1DataNodeHelper.GetUIntAttribute(shopNode, "Price");
		string priceType = B1DataNodeHelper.GetStringAttribute(shopNode, "PriceType");
		
		// buyCount feeds only the OnlyOne check; the LimitCount branch reads the count again.
		int buyCount = MonoSingleton<B1GameClient>.Instance.Shop.GetBuyCount(shopTableId);
		string limitType = B1DataNodeHelper.GetShopBuyLimitType(shopTableId);
		
		// Set when the purchase limit is reached, which swaps the OK and cancel pair for the
		// single OK button.
		bool changeBtn = false;
		
		// For example, OnlyOne with one purchase made, or LimitCount with 3 bought of 3 allowed,
		// both set changeBtn. Only OnlyOne and DayRefresh also put the limit text on OkBtnLabel.
		// Any other limit type leaves the purchase buttons shown.
		if (limitType.Equals("OnlyOne"))
		{
			if (buyCount >= 1)
			{
				changeBtn = true;
				string notPurchaseableStr = B1DataNodeHelper.GetShopTableBuyLimitExcessDesc(shopNode); //구매불가
				_identity.OkBtnLabel.Text = notPurchaseableStr;
			}
		}
		else if (limitType.Equals("DayRefresh"))
		{
			// A true result from IsRemainDayRefresh blocks the purchase in the same way as a used
			// OnlyOne entry.
			bool isRemainRefresh = MonoSingleton<B1GameClient>.Instance.Shop.IsRemainDayRefresh(shopTableId);
			if (isRemainRefresh)
			{
				changeBtn = true;
				string notPurchaseableStr = B1DataNodeHelper.GetShopTableBuyLimitExcessDesc(shopNode); //구매불가
				_identity.OkBtnLabel.Text = notPurchaseableStr;
			}
		}
		else if (limitType.Equals("LimitCount"))
		{
			int purchaseCount = MonoSingleton<B1GameClient>.Instance.Shop.GetBuyCount(shopTableId);
			int purchaseableCount = B1DataNodeHelper.GetShopBuyLimitCount(shopNode);
			
			if (purchaseCount >= purchaseableCount)
			{
				changeBtn = true;
			}
		}
		

		
		
		if (changeBtn)
		{
			_identity.OkOnlyBtn.IsVisible = true;		
			_identity.OkBtn.IsVisible = false;
			_identity.OkCancelBtn.IsVisible = false;
		}
		else
		{
			_identity.OkOnlyBtn.IsVisible = false;
			_identity.OkBtn.IsVisible = true;
			_identity.OkCancelBtn.IsVisible = true;
			
			// The OK label shows the price. For Cash, the label and price go to PriceString with
			// the cashpoint key; for Currency, the label shows the store price string for the
			// shop's product code. Other price types leave the label as it was.
			if (string.Equals("Cash", priceType))
			{
				string titlePriceStr = B1GlobalHelper.PriceString(_identity.OkBtnLabel, cashPrice, "cashpoint");
			}
			else if (string.Equals("Currency", priceType))
			{
				string defaultProductShopCode = B1DataNodeHelper.GetShopProductCode(shopTableId);
				string priceStr = MonoSingleton<B1UIAPManager>.Instance.GetPriceString(defaultProductShopCode);
				_identity.OkBtnLabel.Text = priceStr;			
			}
		}
	}
	
	/// <summary>
	/// Shows what a shop entry hands over directly, with only the OK button and no callback stored.
	/// The item-list branch is chosen by GetShopTableIsRewardFromItemList and, unlike
	/// SetRewardListFromShop, needs no detail view flag.
	/// </summary>
	public void SetRewardListFromShopImmediatelyTakeGoods(uint shopTableId)
	{
		if (_identity == null)
		{
			return;
		}
		
		if (shopTableId == UInt32.MaxValue  || shopTableId == 0)
		{
			return;
		}
		
		
		B1DataNode shopNode = B1DataNodeHelper.GetShopNode(shopTableId);
		
		if (shopNode == null)
		{
			return;
		}
		
		bool isRewardListFromShop = B1DataNodeHelper.GetShopTableIsRewardFromItemList(shopNode);
		if (isRewardListFromShop)
		{
			uint[] shopItemTableIdArr = B1DataNodeHelper.GetShopTableItemIDList(shopNode);
			int[] shopItemCountArr = B1DataNodeHelper.GetShopTableItemCountList(shopNode);
			
			
			itemListSlotBakingList.Clear();	
			
			
			for (int i = 0; i < shopItemTableIdArr.Length; ++i)
			{
				itemListSlotBakingList.Add(new KeyValuePair<uint, int>(shopTableId, i));
			}
			
			B1UIPopupItemListSlotIdentity tile = B1ObjectHelper.GetSafeComponent<B1UIPopupItemListSlotIdentity>(_identity.InvenScrollPanel.VirtualScrollingTile);
			
			tile.SetShopItemListBase();
			
			var vScrollData = _identity.InvenScrollPanel.GetVirtualScrollData<KeyValuePair<uint, int>>();
			if (vScrollData != null)
			{
				for (int i = 0; i < vScrollData.Tiles.Count; ++i)
				{
					B1UIPopupItemListSlotIdentity player = vScrollData.Tiles[i] as B1UIPopupItemListSlotIdentity;
					tile.SetShopItemListBase();
				}
			}
			
			for (int i = 0; i < _identity.InvenScrollPanel.Controls.Count; i++)
			{
				tile = _identity.InvenScrollPanel.Controls[i].GetComponent<B1UIPopupItemListSlotIdentity>();
				tile.SetShopItemListBase();
			}
			
			_identity.InvenScrollPanel.ScrollToTop();
			_identity.InvenScrollPanel.Virtualize<KeyValuePair<uint, int>>(itemListSlotBakingList);
		}
		else
		{
			// Otherwise at most one entry is built from the goods type: Cash, Shield or Gold picks
			// the matching item table id and pairs it with the take-goods count, so Gold with 500
			// gives (gold item id, 500). Any other type leaves the list empty, and the panel is
			// virtualized with no entries.
			itemListSlotBakingList.Clear();
			
			string takeGoodsType = B1DataNodeHelper.GetShopTakeGoodsType(shopTableId);
			int takeGoodsCount = B1DataNodeHelper.GetShopTakeGoodsCount(shopTableId);
			
			if (takeGoodsType.Equals("Cash"))
			{
				uint shopCashItemTableId =  B1DataNodeHelper.GetShopTableCashItemTableId(shopNode);
				itemListSlotBakingList.Add(new KeyValuePair<uint, int>( shopCashItemTableId, takeGoodsCount));
			}
			else if (takeGoodsType.Equals("Shield"))
			{
				uint shopShieldItemTableId =  B1DataNodeHelper.GetShopTableShieldItemTableId(shopNode);
				itemListSlotBakingList.Add(new KeyValuePair<uint, int>( shopShieldItemTableId, takeGoodsCount));
			}
			else if (takeGoodsType.Equals("Gold"))
			{
				uint shopGoldItemTableId =  B1DataNodeHelper.GetShopTableGoldItemTableId(shopNode);
				itemListSlotBakingList.Add(new KeyValuePair<uint, int>( shopGoldItemTableId, takeGoodsCount));
			}
			
			
			B1UIPopupItemListSlotIdentity tile = B1ObjectHelper.GetSafeComponent<B1UIPopupItemListSlotIdentity>(_identity.InvenScrollPanel.VirtualScrollingTile);
			
			tile.SetItemTableIdAndCountBase();
			
			var vScrollData = _identity.InvenScrollPanel.GetVirtualScrollData<KeyValuePair<uint, int>>();
			if (vScrollData != null)
			{
				for (int i = 0; i < vScrollData.Tiles.Count; ++i)
				{
					B1UIPopupItemListSlotIdentity player = vScrollData.Tiles[i] as B1UIPopupItemListSlotIdentity;
					tile.SetItemTableIdAndCountBase();
				}
			}
			
			for (int i = 0; i < _identity.InvenScrollPanel.Controls.Count; i++)
			{
				tile = _identity.InvenScrollPanel.Controls[i].GetComponent<B1UIPopupItemListSlotIdentity>();
				tile.SetItemTableIdAndCountBase();
			}
			
			_identity.InvenScrollPanel.ScrollToTop();
			_identity.InvenScrollPanel.Virtualize<KeyValuePair<uint, int>>(itemListSlotBakingList);
		}
		
		string headerText = B1DataNodeHelper.GetShopTableDetailViewTitleDesc(shopNode);
		// The description formats system message 802 with the shop's name message as its only
		// argument.
		string descText = B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(802u)
		                                              , new string[]{B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetShopNameLinkID(shopTableId))});
		
		_identity.HeaderLabel.Text = headerText;
		_identity.DescLabel.Text = descText;
		
		int price = (int)B1DataNodeHelper.GetUIntAttribute(shopNode, "Price");
		string priceType = B1DataNodeHelper.GetStringAttribute(shopNode, "PriceType");		
		_identity.OkOnlyBtn.IsVisible = true;
		
		_identity.OkBtn.IsVisible = false;
		_identity.OkCancelBtn.IsVisible = false;
	}	

	/// <summary>
	/// Lists the rewards of a quest group and shows only the OK button. Only uint.MaxValue is
	/// rejected as an id, and a failed GetQuestInfo lookup also returns before anything changes.
	/// </summary>
	public void SetRewardListFromQuest(uint questTableId, Callback callbackOKOnly = null)
	{
		if (_identity == null)
		{
			return;
		}

		if (questTableId == uint.MaxValue)
		{
			return;
		}

		int questProgress = 0, questGroupIndex = 0;
		if (!MonoSingleton<B1GameClient>.Instance.Quest.GetQuestInfo(questTableId, out questProgress, out questGroupIndex))
			return;

		// The group read is one behind the reported progress, clamped at zero: progress 3 reads
		// group 2, while both 1 and 0 read group 0.
		questProgress = System.Math.Max(questProgress-1, 0);
		B1DataNode questGroupNode = B1DataNodeHelper.GetQuestTableQuestGroupNode(questTableId, questProgress);
		// The header and description set here are replaced further down by the group's reward
		// title and reward description.
		string title = B1DataNodeHelper.GetSystemMessage(B1DataNodeHelper.GetUIntAttribute(questGroupNode, "TitleLinkID"));
		string curQuestStr = B1DataNodeHelper.GetSystemMessage(725u);
		string desc = B1StringHelper.StrBuilder.Append(curQuestStr).Append(" : ").Append(title).ToString();
		_identity.HeaderLabel.Text = title;
		_identity.DescLabel.Text = desc;

		int rewardExp = B1DataNodeHelper.GetIntAttribute(questGroupNode, "PlayerExpReward");
		int rewardGold = B1DataNodeHelper.GetIntAttribute(questGroupNode, "GoldReward");
		int rewardCash = B1DataNodeHelper.GetIntAttribute(questGroupNode, "CashReward");
		int rewardShield = B1DataNodeHelper.GetIntAttribute(questGroupNode, "ShieldReward");
        int rewardAutoTicket = B1DataNodeHelper.GetIntAttribute(questGroupNode, "AutoClearTicketReward");

        // Shared static scratch lists, cleared before use. SetItemList copies their values, so
        // they are free for reuse once it returns.
        List<uint> itemTableIdList = B1GlobalStaticValue.TempUIntList;
        List<int> itemCountList = B1GlobalStaticValue.TempIntList;
        itemTableIdList.Clear();
        itemCountList.Clear();
        // Rewards are added in a fixed order (exp, gold, cash, shield, ticket) and only when
        // positive. For example, exp 50, gold 0 and cash 10 give (exp item id, 50) followed by
        // (cash item id, 10).
        if (rewardExp > 0)
        {
            uint playerItemTableId = B1DataNodeHelper.GetQuestTablePlayerExpItemTableID(questGroupNode);
            itemTableIdList.Add(playerItemTableId);
            itemCountList.Add(rewardExp);
        }

        if (rewardGold > 0)
        {
            uint goldItemTableId = B1DataNodeHelper.GetQuestTableGoldItemTableId(questGroupNode);
            itemTableIdList.Add(goldItemTableId);
            itemCountList.Add(rewardGold);
        }

        //cash!
        if (rewardCash > 0)
        {
            uint cashItemTableId = B1DataNodeHelper.GetQuestTableCashItemTableId(questGroupNode);
            itemTableIdList.Add(cashItemTableId);
            itemCountList.Add(rewardCash);
        }

        if (rewardShield > 0)
        {
            uint shieldItemTableId = B1DataNodeHelper.GetQuestTableShieldItemTableId(questGroupNode);
            itemTableIdList.Add(shieldItemTableId);
            itemCountList.Add(rewardShield);
        }

        if (rewardAutoTicket > 0)
        {
            uint ticketItemTableId = B1DataNodeHelper.GetAdventureModeTableAutoClearTicketItemTableId(questGroupNode);
            itemTableIdList.Add(ticketItemTableId);
            itemCountList.Add(rewardAutoTicket);
        }

        SetItemList(itemTableIdList, itemCountList);

		string headerText = B1DataNodeHelper.GetQuestTableRewardTitle(questGroupNode);
		string descText = B1DataNodeHelper.GetQuestTableRewardDesc(questGroupNode);

        SetHeaderText(headerText);
		SetDescText(descText);

		{
			_identity.OkOnlyBtn.IsVisible = true;		

			_identity.OkBtn.IsVisible = false;
			_identity.OkCancelBtn.IsVisible = false;
		}

		// Overwrites any earlier OK-only callback, and sets it to null when no callback is passed.
		_callbackOkOnly = callbackOKOnly;
	}
}
