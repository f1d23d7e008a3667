/// <summary>
/// Lets the player type a coupon code, checks it with a remote coupon service and grants what the
/// coupon table links to the returned code. OnClickOK rejects short codes. RequestCouponCheck
/// blocks popup input and shows loading until the service answers, then TakeCouponReward resolves
/// the code. A coupon points either at a shop entry, granted unless its buy limit is reached, or at
/// items and currencies added to the player and shown in the item list popup, after which the game
/// is saved and the use recorded.
/// </summary>
public class B1PopupCoupon : B1PopupBase
{
    /// <summary>
    /// When nonzero, UpdateUI puts this system message into the description label on each Enter;
    /// zero leaves the label as it is.
    /// </summary>
    public uint				systemMessageID;
    public B1UIPopupCouponIdentity _identity;

    private string			_lastCouponNumber;

    public B1PopupCoupon(string name) : base(name)
	{
	}

    public override void Enter()
    {
		if(_identity == null)
		{
			dfControl obj = B1LobbyManager.Instance.GetPanel(PopupName);
			_identity = B1ObjectHelper.GetSafeComponent<B1UIPopupCouponIdentity>(obj);
		}
		
		UpdateUI();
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

    public override void UpdateUI()
    {
		if(_identity == null)
		{
			return;
		}

		if(systemMessageID == 0)
		{
			return;
		}

		string message			= B1DataNodeHelper.GetSystemMessage(systemMessageID);
		_identity.DescLabel.Text = message;
	}

    public override void Update()
    {
    }

	public void OnClickOK()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		
		if(_identity == null)
		{
			return;
		}

		// The typed code is kept in a field because RequestCouponCheck, including its
		// network-error retry, reads it from here.
		_lastCouponNumber			= _identity.CouponLabel.Text;

		// A three-character code such as "AB1" is refused here with a notice and never sent to the
		// service.
		if(_lastCouponNumber.Length < 4)
		{
			string noticeTitle		= B1DataNodeHelper.GetSystemMessage(812);
			string noticeMessage	= B1DataNodeHelper.GetSystemMessage(9306);
			string noticeOk			= B1DataNodeHelper.GetSystemMessage(103);
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(noticeTitle, noticeMessage, noticeOk);

			return;
		}
		
		RequestCouponCheck();
	}

	public void OnClickCancel()
	{
		MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");
		
		B1LobbyManager.Instance.ClosePopup(PopupName);
	}

	private void TakeCouponReward(string couponCode)
	{
		bool bSaveResult			= false;

		// An unknown code shows a notice with the code appended and returns before the input label
		// is cleared.
		B1DataNode couponNode		= B1DataNodeHelper.GetCouponTableCouponNode(couponCode);
		if(couponNode == null)
		{
			string noticeTitle		= B1DataNodeHelper.GetSystemMessage(812);
			string noticeMessage	= B1DataNodeHelper.GetSystemMessage(9307);
			noticeMessage			+= "\n(" + couponCode + ")";
			string noticeOk			= B1DataNodeHelper.GetSystemMessage(103);
			B1LobbyManager.Instance.OpenPopupNoticeOkOnly(noticeTitle, noticeMessage, noticeOk);
			return;			
		}
		
		uint shopTableId		= B1DataNodeHelper.GetCouponTableShopTableId(couponNode);
		// shop
		if(shopTableId > 0 && shopTableId != uint.MaxValue)
		{
			// check buy count
			string buyLimitType			= B1DataNodeHelper.GetShopBuyLimitType(shopTableId);
			bool buyLimit				= false;
			// Any limit type not matched below also leaves the coupon unlimited.
			if(!buyLimitType.Equals("Infinity"))
			{
				int buyCount			= MonoSingleton<B1GameClient>.Instance.Shop.GetBuyCount(shopTableId);
				if(buyLimitType.Equals("OnlyOne"))
				{
					if(buyCount >= 1)
					{
						buyLimit		= true;
					}
				}
				else if(buyLimitType.Equals("DayRefresh"))
				{
					bool result			= MonoSingleton<B1GameClient>.Instance.Shop.IsRemainDayRefresh(shopTableId);
					if(result)
					{
						buyLimit		= true;
					}
				}
				else if(buyLimitType.Equals("LimitCount"))
				{
					B1DataNode shopNode	= B1DataNodeHelper.GetShopNode(shopTableId);
					int buyLimitCount	= B1DataNodeHelper.GetShopBuyLimitCount(shopNode);
					// With a limit count of 3 and 3 earlier purchases, 3 >= 3 blocks the grant.
					if(buyCount >= buyLimitCount)
					{
						buyLimit		= true;
					}
				}
			}
			
			if(buyLimit)
			{
				string noticeTitle		= B1DataNodeHelper.GetSystemMessage(812);
				string noticeMessage	= "이미 획득한 상품입니다.";
				string noticeOk			= B1DataNodeHelper.GetSystemMessage(103);
				B1LobbyManager.Instance.OpenPopupNoticeOkOnly(noticeTitle, noticeMessage, noticeOk);
			}
			else
			{
				MonoSingleton<B1UIAPManager>.Instance.TakeShopGoods(shopTableId);
			}
			
			// The save and the use record below run on this path whether or not the buy limit
			// stopped the grant.
			bSaveResult			= true;
		}
		// item list
		else
		{
			uint[] itemTableIdList		= B1DataNodeHelper.GetCouponTableItemTableIdList(couponNode);
			int[] itemCountList			= B1DataNodeHelper.GetCouponTableItemCountList(couponNode);
			
			B1DataNode playerInfoTable		= B1DataNodeHelper.GetPlayerInfoTable();
			uint goldItemTableId			= B1DataNodeHelper.GetPlayerInfoTableGoldItemTableId(playerInfoTable);
			uint shieldItemTableId			= B1DataNodeHelper.GetPlayerInfoTableShieldItemTableId(playerInfoTable);
			uint cashItemTableId			= B1DataNodeHelper.GetPlayerInfoTableCashItemTableId(playerInfoTable);
			
			// itemCountList is read with the same index, so it needs at least as many entries as
			// itemTableIdList.
			for (int i = 0; i < itemTableIdList.Length; ++i)
			{
				uint itemTableId	= itemTableIdList[i];
				int itemCount		= itemCountList[i];
				
				// Gold, shield and cash IDs come from the player info table and go straight into
				// the player's balances instead of the inventory.
				if(itemTableId == goldItemTableId)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseGold(itemCount);
				}
				else if(itemTableId == shieldItemTableId)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseShield(itemCount);
				}
				else if(itemTableId == cashItemTableId)
				{
					MonoSingleton<B1GameClient>.Instance.Player.IncreaseCash(itemCount);
				}
				else
				{
					B1ItemData item			= null;
					
					// A stackable item joins an existing stack with the same table ID when there
					// is one; otherwise a new item is made and added to the inventory.
					bool bStackable			= B1DataNodeHelper.GetItemStackEnable(itemTableId);
					if(bStackable)
					{
						item				= MonoSingleton<B1GameClient>.Instance.ItemInven.GetStackableItemByTableId(itemTableId);
					}
					if(item == null)
					{
						item				= new B1ItemData(itemTableId, MonoSingleton<B1GameClient>.Instance.GameData.GetFixedRandomData());
						
						MonoSingleton<B1GameClient>.Instance.ItemInven.AddItem(item, true);
					}
					
					// Only stackable items take the count, so a non-stackable entry with count 5
					// still yields one new item.
					if(item.GetStackEnable())
						item.IncreaseStackCount(itemCount);
				}
			}
			
			B1LobbyManager.Instance.OpenPopup("Popup_ItemList");
			B1PopupItemList popupItemList		= B1LobbyManager.Instance.GetPopup("Popup_ItemList") as B1PopupItemList;
		
			string headerMessage		= B1DataNodeHelper.GetCouponTableItemListRewardTitle(couponNode);
			string descMessage			= B1DataNodeHelper.GetCouponTableItemListRewardDesc(couponNode);
			popupItemList.SetHeaderText(headerMessage);
			popupItemList.SetDescText(descMessage);
			popupItemList.SetRewardViewInfo(itemTableIdList, itemCountList);
			
			bSaveResult					= true;
		}
		
		if(bSaveResult)
		{
			MonoSingleton<B1GameClient>.Instance.Save();
			MonoSingleton<B1AnalyticsManager>.Instance.RecordCouponUse(couponCode);
		}
		
		// Clearing the input here empties it after a granted or limited coupon, while the
		// unknown-code return above keeps the typed text.
		_identity.CouponLabel.Text	= "";
	}
	
	private void RequestCouponCheck()
	{
		// Loading and the popup event block stay on until the service answers; each path turns
		// them off before showing any notice or reward.
		B1LobbyManager.Instance.LoadingActive(true);
		B1LobbyManager.Instance.PopupEventBlock(true);

		// cheat
		if(MonoSingleton<B1GameClient>.Instance.IsCheatCouponCode())
		{
			B1LobbyManager.Instance.PopupEventBlock(false);
			B1LobbyManager.Instance.LoadingActive(false);
			
			TakeCouponReward(_lastCouponNumber);
			return;
		}
		
		MonoSingleton<B1NanooManager>.Instance.RequsetCouponCheck("YOUR_COUPON_SERVICE_KEY", _lastCouponNumber, 
			delegate(B1Response response) {
				B1LobbyManager.Instance.PopupEventBlock(false);
				B1LobbyManager.Instance.LoadingActive(false);
			
				if(response.ResultCode == B1GameResultCode.Success)
				{
					B1NanooCouponCheckResponseBody resultData		= response.ResultData as B1NanooCouponCheckResponseBody;
					if(resultData.Result == "SUCCESS")
					{
						// The reward uses the item code from the response, not the typed code.
						TakeCouponReward(resultData.ItemCode);
					}
					else
					{
						string failMessage		= null;
						if(resultData.Result == "FAIL")
						{
							failMessage			= B1DataNodeHelper.GetSystemMessage(9301);
						}
						else if(resultData.Result == "EXIST")
						{
							failMessage			= B1DataNodeHelper.GetSystemMessage(9302);
						}
						else if(resultData.Result == "EXPIRED")
						{
							failMessage			= B1DataNodeHelper.GetSystemMessage(9303);
						}
						else if(resultData.Result == "INVITE_LIMIT")
						{
							failMessage			= B1DataNodeHelper.GetSystemMessage(9304);
						}
						else if(resultData.Result == "LIMIT")
						{
							failMessage			= B1DataNodeHelper.GetSystemMessage(9305);
						}

						// A result string outside the listed ones leaves failMessage null, so
						// nothing is shown.
						if(failMessage != null)
						{
							string failTitle	= B1DataNodeHelper.GetSystemMessage(812);
							string failOk		= B1DataNodeHelper.GetSystemMessage(103);

							B1LobbyManager.Instance.OpenPopupNoticeOkOnly(failTitle, failMessage, failOk);
						}
					}
				}
				else if(response.ResultCode == B1GameResultCode.NetworkError)
				{
					// The notice's callback runs the whole request again with the same stored
					// code, turning loading and the block back on.
					B1LobbyManager.Instance.OpenPopupNotice(response.ResultCode, delegate() {
						RequestCouponCheck();
					});
				}
				else
				{
					B1LobbyManager.Instance.OpenPopupNotice(response.ResultCode);
				}
			}
		);
	}
}
