/*
 * Runs the shop lobby screen: it lists the visible shop entries for the active tab and sends a
 * chosen entry down the matching purchase flow. Enter binds the UI identity component from this
 * lobby's panel, selects the package tab and starts the in-app purchase manager if it has never
 * been tried. Each tab handler makes exactly one focus marker visible and calls UpdateUI, which
 * reads that marker's index, queries the shop table for that TabIndex and passes the IDs to a
 * virtualized panel. SlotSelected stores the chosen ID in SelectedShopTableId, which later
 * callbacks read, and branches on PriceType into store purchases, rewarded video ads or a server
 * buy request.
 */
using UnityEngine;

public class B1LobbyShop : B1LobbyBase
{
	/// <summary>
	/// Stays null until Enter resolves it; UpdateUI and every tab handler return early while it is
	/// null.
	/// </summary>
	B1UILobbyShopIdentity _identity = null;

	/// <summary>
	/// These indices match positions in _identity.TabFocusList and the TabIndex attribute of the
	/// shop table, because UpdateUI uses the visible marker's position directly as the query key.
	/// </summary>
	public const int TabIndex_Package = 0;
	public const int TabIndex_Cash = 1;
	public const int TabIndex_Gold = 2;
	public const int TabIndex_Shield = 3;
	public const int TabIndex_Ads = 4;

	/// <summary>
	/// uint.MaxValue means nothing has been selected yet. The purchase callbacks and
	/// DoRequestShopBuy read whatever value this field holds when they run, not the value it held
	/// when the request started.
	/// </summary>
	public uint SelectedShopTableId = uint.MaxValue;

	dfControl _selectedGacha = null;

	GameObject _tryToGachaEffect = null;

	/// <summary>
	/// Reused for every refresh: UpdateUI clears and refills it, then hands this same instance to
	/// the panel's Virtualize.
	/// </summary>
	System.Collections.Generic.List<uint> _tableIdList = new System.Collections.Generic.List<uint>();
	

    #region LobbyFounction
    public B1LobbyShop(string name) : base(name)
	{
	}
	
	public override void Enter()
	{
        // Resolved only on the first Enter, from the panel registered under this lobby's name.
        if(null == _identity)
		{
            _identity = B1ObjectHelper.GetSafeComponent<B1UILobbyShopIdentity>( B1LobbyManager.Instance.GetPanel(LobbyName) );
		}

        // 초기탭을 패키지 탭으로 선택
        OnClickPackageTab();

        // OnClickPackageTab above has already refreshed the list when _identity exists, so this
        // call runs the same query for the same tab again.
        UpdateUI();

        // The purchase manager is initialized only while InitializeTryCount is 0, so entering the
        // shop again does not restart it.
        if(MonoSingleton<B1UIAPManager>.Instance.InitializeTryCount == 0)
        {
            MonoSingleton<B1UIAPManager>.Instance.Initialize();
        }
	}
	
	public override void Leave()
	{
	}
	
	public override void Pause(bool invisible = false)
	{
	}
	
	public override void Resume()
	{
	}
	
	public override void Update()
	{
	}
	
	public override void UpdateUI()
	{
        // 다시 보일때 리프레시해준다!

        if(null == _identity)
        {
            return;
        }

        // 현재 비지블한 애를 찾는다
        int currentTabIndex = 0;

        // Takes the first visible focus marker. If none is visible, currentTabIndex stays 0 and
        // the package entries are listed. Example: markers [hidden, visible, hidden, hidden] give
        // index 1, the cash tab.
        for(int i = 0; i < _identity.TabFocusList.Length; ++i)
        {
            if(_identity.TabFocusList[i].IsVisible)
            {
                currentTabIndex = i;
                break;
            }
        }

        _tableIdList.Clear();

        // Builds a query such as ShopTable.Shop[@TabIndex=2] for the gold tab, which selects every
        // Shop node whose TabIndex attribute equals the current index.
        var nodeList = B1DataNodeHelper.GetNodes(B1StringHelper.StrBuilder.Append("ShopTable.Shop[@TabIndex=").Append(currentTabIndex).Append("]").ToString());

        for(int i = 0; i < nodeList.Count; ++i)
        {
            B1DataNode shopDataNode = nodeList[i];

            bool visible = B1DataNodeHelper.GetBoolAttribute(shopDataNode, "Visible");

            // Rows with a false Visible attribute are dropped here, so they never become slots.
            if(visible == false)
            {
                continue;
            }

            uint id = B1DataNodeHelper.GetUIntAttribute(shopDataNode, "ID");
            _tableIdList.Add(id);
        }

        // The scroll resets only when there is something to show; an empty list is still passed to
        // Virtualize, which receives zero items.
        if(_tableIdList.Count > 0)
        {
            _identity.Panel.ScrollToTop();
        }

        _identity.Panel.Virtualize<uint>(_tableIdList);
	}
    #endregion

    #region CallBack
    void BuyCrystal()
	{
		B1LobbyManager.Instance.EventBlock( true );
		B1LobbyManager.Instance.LoadingActive( true );
	}

	void CallbackEndProcessBuy( string msg )
	{
        B1LobbyManager.Instance.EventBlock(false);
        B1LobbyManager.Instance.BlindActive(false);
        B1LobbyManager.Instance.LoadingActive(false);
	}
    #endregion

    /// <summary>
    /// Entry point for a tapped slot. PriceType decides the flow: Currency leads to a store
    /// purchase, Ads_Video plays a rewarded video, Ads_Offerwall_TNK does nothing, and any other
    /// value asks for confirmation and then calls DoRequestShopBuy.
    /// </summary>
    public void SlotSelected(uint shopTableId) 
    {
        SelectedShopTableId = shopTableId;
        
        B1DataNode shopDataNode = B1DataNodeHelper.GetShopNode(SelectedShopTableId);

        string priceType = B1DataNodeHelper.GetStringAttribute(shopDataNode, "PriceType");
        string kind = B1DataNodeHelper.GetStringAttribute(shopDataNode, "Kind");

        if(priceType == "Currency")
        {
            // Infinity skips every local limit check. The limited types checked below are OnlyOne,
            // DayRefresh and LimitCount; any other value leaves isExcess false and goes straight
            // to purchase.
            string buyLimitType = B1DataNodeHelper.GetShopBuyLimitType(SelectedShopTableId);

            // 패키지류는 구매 횟수제한
            if(buyLimitType.Equals("Infinity") == false)
            {
                // Detail-view rows skip the local limit check. The item-list popup opens first,
                // and its confirm callback starts the purchase.
                bool isDetailView = B1DataNodeHelper.GetShopTableIsDetailView(shopDataNode);

                // 패키지는 상세보기가 True
                if(isDetailView)
                {
                    var popupItemList = B1LobbyManager.Instance.GetPopup("Popup_ItemList") as B1PopupItemList;
                    B1LobbyManager.Instance.OpenPopup("Popup_ItemList", false);
                
                    popupItemList.SetRewardListFromShop(SelectedShopTableId, () =>
                    {
                        // In cheat-purchase mode, TakeShopGoods grants the goods directly instead
                        // of opening a store transaction; the other Currency branches make the
                        // same choice.
                        if(MonoSingleton<B1GameClient>.Instance.IsCheatPurchase())
                        {
                            MonoSingleton<B1UIAPManager>.Instance.TakeShopGoods(SelectedShopTableId);
                        }
                        else
                        {
                            MonoSingleton<B1UIAPManager>.Instance.InitiatePurchase(SelectedShopTableId);
                        }
                    });
                }
                else
                {
                    // The local buy count decides whether to block the purchase before any store
                    // call. Example: LimitCount with 3 recorded purchases and a limit of 3 sets
                    // isExcess, since 3 >= 3.
                    int buyCount = MonoSingleton<B1GameClient>.Instance.Shop.GetBuyCount(SelectedShopTableId);

                    bool isExcess = false;

                    // 이젠 팝업메세지를 보여준다
                    if(buyLimitType.Equals("OnlyOne"))
                    {
                        // OnlyOne blocks once any purchase is recorded.
                        if(buyCount >= 1)
                        {
                            isExcess = true;
                        }
                    }
                    else if(buyLimitType.Equals("DayRefresh"))
                    {
                        // DayRefresh blocks while the shop state reports that the daily refresh
                        // period is still running.
                        bool isRemainDayRefresh = MonoSingleton<B1GameClient>.Instance.Shop.IsRemainDayRefresh(SelectedShopTableId);
                        if(isRemainDayRefresh)
                        {
                            isExcess = true;
                        }
                    }
                    else if(buyLimitType.Equals("LimitCount"))
                    {
                        int currentBuyCount = MonoSingleton<B1GameClient>.Instance.Shop.GetBuyCount(SelectedShopTableId);
                        int maxBuyCount = B1DataNodeHelper.GetShopBuyLimitCount(shopDataNode);

                        if(currentBuyCount >= maxBuyCount)
                        {
                            isExcess = true;
                        }
                    }

                    if(isExcess)
                    {
                        // The title and the button text both use system message 812.
                        string title = B1DataNodeHelper.GetSystemMessage(812u);
                        string desc = B1DataNodeHelper.GetShopTableBuyLimitExcessDesc(shopDataNode);
                        string okBtnText = B1DataNodeHelper.GetSystemMessage(812u);

                        // 정보 알림
                        B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, okBtnText);
                    }
                    else
                    {
                        if(MonoSingleton<B1GameClient>.Instance.IsCheatPurchase())
                        {
                            MonoSingleton<B1UIAPManager>.Instance.TakeShopGoods(SelectedShopTableId);
                        }
                        else
                        {
                            MonoSingleton<B1UIAPManager>.Instance.InitiatePurchase(SelectedShopTableId);
                        }
                    }
                }
            }
            else
            {
                // In normal mode, Infinity rows open the Shop notice, whose confirm callback
                // DoInAppPurchase reads SelectedShopTableId at confirm time.
                if(MonoSingleton<B1GameClient>.Instance.IsCheatPurchase())
                {
                    MonoSingleton<B1UIAPManager>.Instance.TakeShopGoods(SelectedShopTableId);
                }
                else
                {
                    // 인앱 결제 팝업 띄우기!
                    B1LobbyManager.Instance.OpenPopupNotice("Shop", DoInAppPurchase);
                }
            }
        }
        else if(priceType == "Ads_Video")
        {
            // Shield rewards are refused before any ad plays once the current shield count has
            // reached the recharge maximum.
            string takeGoodsType = B1DataNodeHelper.GetShopTakeGoodsType(SelectedShopTableId);

            // UI 자체도 이런 팝업이 잘 안나오는게 좋은데...
            if( (takeGoodsType == "Shield") && 
                (MonoSingleton<B1GameClient>.Instance.Player.GetShield() >= MonoSingleton<B1GameClient>.Instance.Player.GetShieldRechargeMaxCount()) )
            {
                //티켓 가득참
                string title = B1DataNodeHelper.GetSystemMessage(812u);
                string desc = B1DataNodeHelper.GetSystemMessage(1224u);
                string okBtnText = B1DataNodeHelper.GetSystemMessage(812u);

                B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, okBtnText);
            }
            else
            {
                // A positive remaining cooldown ends the method with no popup and no ad.
                int remainCoolTime = MonoSingleton<B1GameClient>.Instance.Shop.GetRemainCoolTimeSecsAdsVideo(SelectedShopTableId);

                // 남은 시간이 있다면 실행 안함
                if(remainCoolTime > 0)
                {
                    return;
                }

                // The loading indicator and the popup input block stay on until the ad result
                // callback turns both off, whatever the result.
                B1LobbyManager.Instance.LoadingActive(true);

                B1LobbyManager.Instance.PopupEventBlock(true);

                // The callback captures takeGoodsType and shopDataNode from this call but reads
                // SelectedShopTableId when it runs.
                MonoSingleton<B1AdsManager>.Instance.Show(result =>
                {
                    B1LobbyManager.Instance.LoadingActive(false);
                    B1LobbyManager.Instance.PopupEventBlock(false);

                    // 광고 실행 처리
			        switch (result)
			        {
				        case B1AdsManager.ShowResult.Finished:
                            B1DebugHelper.Log("Video completed. User rewarded ");

                            // 보상 지급!
                            int takeGoodsCount = B1DataNodeHelper.GetShopTakeGoodsCount(SelectedShopTableId);

                            // Stays 0 for GoldBuff and for any unlisted goods type, and a value of
                            // 0 skips the reward popup further down.
                            uint itemTableId = 0;

                            if(takeGoodsType == "Gold")
                            {
                                itemTableId = B1GlobalStaticValue.GoldItemTableId;
                                // Gold replaces the table's goods count with the player's ad gold
                                // amount, and that amount is also what the reward popup shows.
                                takeGoodsCount = MonoSingleton<B1GameClient>.Instance.Player.GetAdsGoldCount();
                                MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(takeGoodsCount);
                                MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("Shop_Gold", takeGoodsCount);
                            }
                            else if(takeGoodsType == "Shield")
                            {
                                itemTableId = B1GlobalStaticValue.ShieldItemTableId;
                                MonoSingleton<B1GameClient>.Instance.Player.IncreaseShield(takeGoodsCount);
                                MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("Shop_Shield", takeGoodsCount);
                            }
                            else if(takeGoodsType == "Cash")
                            {
                                itemTableId = B1GlobalStaticValue.CashItemTableId;
                                MonoSingleton<B1GameClient>.Instance.Player.IncreaseCash(takeGoodsCount);
                                MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("Shop_Cash", takeGoodsCount);
                            }
                            else if(takeGoodsType == "GoldBuff")
                            {
                                itemTableId = 0;

                                // GoldBuff applies a timed buff using the row's buff duration in
                                // seconds; here takeGoodsCount only goes to the analytics record.
                                int buffTimeSec = B1DataNodeHelper.GetShopTableBuffTimeSec(shopDataNode);
                                MonoSingleton<B1GameClient>.Instance.Player.SetGoldBuffTimeApply(buffTimeSec);
                                MonoSingleton<B1AnalyticsManager>.Instance.RecordAdsView("Shop_GoldBuff", takeGoodsCount);
                            }

                            // The ad supply is consumed and the game saved for every finished
                            // video, whichever goods branch ran above.
                            MonoSingleton<B1GameClient>.Instance.Shop.ConsumeAdsVideoSupply(SelectedShopTableId);
                            MonoSingleton<B1GameClient>.Instance.Save();

                            // 획득 보상 표기!
                            if(itemTableId > 0)
                            {
                                B1LobbyManager.Instance.OpenPopup("Popup_ItemList", false);
					    
                                var popupItemList = B1LobbyManager.Instance.GetPopup("Popup_ItemList") as B1PopupItemList;
                                // The reward popup reuses shared temporary lists. Clearing them
                                // first leaves exactly one item ID and one matching count.
                                var popupList = B1GlobalStaticValue.TempUIntList;
                                var popupCountList = B1GlobalStaticValue.TempIntList;
                                popupList.Clear();
                                popupCountList.Clear();
					    
                                popupList.Add(itemTableId);
                                popupCountList.Add(takeGoodsCount);
                        
                                popupItemList.SetRewardViewInfo(popupList, popupCountList);

                                string headerText = B1DataNodeHelper.GetSystemMessage(623u);
                                string descText = B1DataNodeHelper.GetSystemMessage(624u);

                                popupItemList.SetHeaderText(headerText);
                                popupItemList.SetDescText(descText);
                            }
					        break;
				        // Skipped and failed videos are only logged: no reward is granted, no
				        // supply is consumed and nothing is saved.
				        case B1AdsManager.ShowResult.Skipped:
					        B1DebugHelper.LogWarning("Video was skipped.");
					        break;
				        case B1AdsManager.ShowResult.Failed:
					        B1DebugHelper.LogError("Video failed to show.");
					        break;
			        }
                }, false);
            }
        }
        else if(priceType == "Ads_Offerwall_TNK")
        {
        }
        else
        {
            // Any PriceType not matched above is treated as an in-game purchase, confirmed through
            // the Shop notice popup before DoRequestShopBuy runs.
            B1LobbyManager.Instance.OpenPopupNotice("Shop", DoRequestShopBuy);
        }
    }

    /// <summary>
    /// Runs after a store purchase completes and refreshes the list for the current tab.
    /// </summary>
    public void OnInAppPurchaseFinished()
    { 
        UpdateUI();
    }

    /// <summary>
    /// Serves as the confirm callback of the Infinity Currency notice; it starts a store purchase
    /// for the entry selected at the moment of confirming.
    /// </summary>
    public void DoInAppPurchase()
    {
        MonoSingleton<B1UIAPManager>.Instance.InitiatePurchase(SelectedShopTableId);
    }



    #region TAB_BUTTONMETHOD
    /// <summary>
    /// Each tab handler shows only the focus marker at its own index and hides the rest, and
    /// UpdateUI reads that marker to choose which rows to list.
    /// </summary>
    public void OnClickPackageTab()
    {
        if(null == _identity)
        {
            return;
        }

        for(int i = 0; i < _identity.TabFocusList.Length; ++i)
        {
            _identity.TabFocusList[i].IsVisible = ( i == TabIndex_Package);
        } 

        UpdateUI();
    }

    public void OnClickTabCristal()
    {
        if(null == _identity)
        {
            return;
        }

        for(int i = 0; i < _identity.TabFocusList.Length; ++i)
        {
            _identity.TabFocusList[i].IsVisible = ( i == TabIndex_Cash);
        } 

        UpdateUI();
    }

    public void OnClickTabGold()
    {
        if(null == _identity)
        {
            return;
        }

        for(int i = 0; i < _identity.TabFocusList.Length; ++i)
        {
            _identity.TabFocusList[i].IsVisible = ( i == TabIndex_Gold);
        } 

        UpdateUI();
    }

    public void OnClickTabShield()
    {
        if(null == _identity)
        {
            return;
        }

        for(int i = 0; i < _identity.TabFocusList.Length; ++i)
        {
            _identity.TabFocusList[i].IsVisible = ( i == TabIndex_Shield );
        } 

        UpdateUI();
    }
    #endregion

    /// <summary>
    /// Turns on the event block, loading indicator and popup block, then asks the game client to
    /// buy SelectedShopTableId. The callback turns all three off before acting on the result code.
    /// </summary>
    public void DoRequestShopBuy()
    {
        B1LobbyManager.Instance.EventBlock(true);
        B1LobbyManager.Instance.LoadingActive(true);
        B1LobbyManager.Instance.PopupEventBlock(true);

        MonoSingleton<B1GameClient>.Instance.TryShopBuy(SelectedShopTableId, (result) =>
        {
            B1LobbyManager.Instance.EventBlock(false);
            B1LobbyManager.Instance.LoadingActive(false);
            B1LobbyManager.Instance.PopupEventBlock(false);

            if(result == B1GameResultCode.Success)
            {
                // On success, the list is refreshed, quest progress is marked, and a notice is
                // shown that formats message 802 with the item's name message; the purchase is
                // then recorded for analytics.
                UpdateUI();

                // 퀘스트 진행도 업데이트
                UpdateQuestProgress();

                string title = B1DataNodeHelper.GetSystemMessage(702u);
                string descTable = B1DataNodeHelper.GetSystemMessage(802u);
                
                // The shop row's name link ID is cast to uint and used as the system message ID of
                // the item name inserted into the description.
                uint nameMessageID = (uint)B1DataNodeHelper.GetShopNameLinkID(SelectedShopTableId);
                string itemDesc = B1DataNodeHelper.GetSystemMessage(nameMessageID);

                string desc = B1GlobalHelper.HandleFormat(descTable, itemDesc);
                string okText = B1DataNodeHelper.GetSystemMessage(103u);
                
                B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, okText);

                // 분석
                MonoSingleton<B1AnalyticsManager>.Instance.RecordShopBuy(SelectedShopTableId);

                return;
            }
            else if(result == B1GameResultCode.Shop_BuyCountLimmited)
            {
                // For a buy-count-limit reply, the limit notice appears only when the local counts
                // also show the limit reached. Otherwise, and for Infinity rows, the callback ends
                // without a popup.
                B1DataNode shopDataNode = B1DataNodeHelper.GetShopNode(SelectedShopTableId);

                string buyLimitType = B1DataNodeHelper.GetShopBuyLimitType(SelectedShopTableId);

                // 패키지류는 구매 횟수제한
                if(buyLimitType.Equals("Infinity") == false)
                {
                    int buyCount = MonoSingleton<B1GameClient>.Instance.Shop.GetBuyCount(SelectedShopTableId);

                    // 이젠 팝업메세지를 보여준다
                    if(buyLimitType.Equals("OnlyOne"))
                    {
                        if(buyCount >= 1)
                        {
                            string title = B1DataNodeHelper.GetSystemMessage(812u);
                            string desc = B1DataNodeHelper.GetShopTableBuyLimitExcessDesc(shopDataNode);
                            string okBtnText = B1DataNodeHelper.GetSystemMessage(812u);

                            B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, okBtnText);

                            return;
                        }
                    }
                    else if(buyLimitType.Equals("DayRefresh"))
                    {
                        bool isRemainDayRefresh = MonoSingleton<B1GameClient>.Instance.Shop.IsRemainDayRefresh(SelectedShopTableId);
                        if(isRemainDayRefresh)
                        {
                            string title = B1DataNodeHelper.GetSystemMessage(812u);
                            string desc = B1DataNodeHelper.GetShopTableBuyLimitExcessDesc(shopDataNode);
                            string okBtnText = B1DataNodeHelper.GetSystemMessage(812u);

                            B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, okBtnText);

                            return;
                        }
                    }
                    else if(buyLimitType.Equals("LimitCount"))
                    {
                        int currentBuyCount = MonoSingleton<B1GameClient>.Instance.Shop.GetBuyCount(SelectedShopTableId);
                        int maxBuyCount = B1DataNodeHelper.GetShopBuyLimitCount(shopDataNode);

                        if(currentBuyCount >= maxBuyCount)
                        {
                            string title = B1DataNodeHelper.GetSystemMessage(812u);
                            string desc = B1DataNodeHelper.GetShopTableBuyLimitExcessDesc(shopDataNode);
                            string okBtnText = B1DataNodeHelper.GetSystemMessage(812u);

                            B1LobbyManager.Instance.OpenPopupNoticeOkOnly(title, desc, okBtnText);
                            return;
                        }
                    }
                }
            }
            else if(result == B1GameResultCode.NetworkError)
            {
                // 네트워크 오류인 경우는 상점 패킷을 다시 요청하지록 한다
                B1LobbyManager.Instance.OpenPopupNotice(result, DoRequestShopBuy);
                return;
            }
            else
            {
                // Result codes other than NetworkError get a plain notice with no retry. The
                // NetworkError notice just above instead uses DoRequestShopBuy as its callback, so
                // the request is sent again for the current selection.
                B1LobbyManager.Instance.OpenPopupNotice(result);
                return;
            }
        });
    }

    /// <summary>
    /// Refreshes the lobby UI and marks the Quest lobby so it rebuilds its UI later; it runs after
    /// each successful shop buy.
    /// </summary>
    public void UpdateQuestProgress()
    {
        // 퀘스트 진행도 업데이트
        B1LobbyManager.Instance.UpdateUILobby();

        B1LobbyQuest lobbyQuest = B1LobbyManager.Instance.GetLobby("Quest") as B1LobbyQuest;
        lobbyQuest.SetNeedUpdateUI(true);
    }
}
