/*
 * Draws one shop item tile in a virtually scrolled shop list. UpdateUI reads the shop table node
 * for the id and sets the icon. It then writes the price and title according to the buy-limit type
 * (Infinity, OnlyOne, DayRefresh or LimitCount) and the price type. Last, it sets the description
 * and the sale badge. Update refreshes the rewarded-video countdown about once a second, and
 * OnClickBuy hands the stored id to the shop lobby.
 */
using System.Linq;

public class B1UIShopInvenIdentity : UnityEngine.MonoBehaviour, IDFVirtualScrollingTile
{
    private dfControl panel;
    public dfControl IconImg;
    public dfControl Title;
    public dfLabel Price;
    public dfLabel Desc;
    public dfControl SaleBG;
    public dfLabel SaleLabel;
    
    /// <summary>
    /// Read from the table as a uint and cast to int unchecked, so values above int.MaxValue become
    /// negative. Only Cash prices display it here.
    /// </summary>
    public int _price = 0;
    /// <summary>
    /// Null until the first UpdateUI, and Update compares it with "Ads_Video" every frame.
    /// </summary>
    public string _priceType;
    public int _count = 0;
    /// <summary>
    /// The last price text UpdateUI wrote for a rewarded-video tile, either the ready name or a
    /// clock countdown. When the cooldown has expired, Update compares it with the label.
    /// </summary>
    private string _lastPriceName;
    /// <summary>
    /// The cooldown in seconds as read by UpdateUI. Only UpdateUI assigns it, so Update compares
    /// each new reading against this first value.
    /// </summary>
    private int _lastAdsVideoRemainCoolTime;
    /// <summary>
    /// Collects frame time so the cooldown check runs roughly once a second.
    /// </summary>
    private float _accumTimeSec = 0;
    /// <summary>
    /// uint.MaxValue marks an unbound tile, and UpdateUI refuses that id.
    /// </summary>
    public uint _tableId = uint.MaxValue;

    void Awake()
    {
        // Caches the tile's own dfControl so GetDfPanel can return it to the scroll list.
        panel = B1ObjectHelper.GetSafeComponent<dfControl>(this);
    }

    public dfControl GetDfPanel()
    {
        return panel;
    }

    public int VirtualScrollItemIndex { get; set; }
    public void OnScrollPanelItemVirtualize(object backingListItem)
    {
        // The list item must be a boxed uint shop table id.
        this.UpdateUI((uint)backingListItem);
    }

    public void UpdateUI(uint tableId)
    {
        // Passing uint.MaxValue returns at once, leaving the tile with whatever it last showed.
        if (tableId == uint.MaxValue)
        {
            return;
        }

        //reset
        _tableId = tableId;
        
        /// BasicData세팅.
        B1DataNode shopNode = B1DataNodeHelper.GetShopNode(_tableId);

        // IconName
        string iconName = B1DataNodeHelper.GetStringAttribute(shopNode, "IconName");
        B1GlobalHelper.SetImage(IconImg, iconName);

        _price = (int)B1DataNodeHelper.GetUIntAttribute(shopNode, "Price");
        _priceType = B1DataNodeHelper.GetStringAttribute(shopNode, "PriceType");
        // The NamelinkID system message is the title text in every buy-limit branch.
        uint ItemDescKey = B1DataNodeHelper.GetUIntAttribute(shopNode, "NamelinkID"); 
        
        /// BuyLimitType별 타입 별 처리.
        string buyLimitType = B1DataNodeHelper.GetShopBuyLimitType(_tableId);

        // 무제한
        if (buyLimitType.Equals("Infinity"))
        {
            // 가격체크.
            if (string.Equals("Cash", _priceType))
            {
                // 캐쉬면 캐쉬포인트아이콘 표시중.
                B1GlobalHelper.PriceString(Price, _price, "cashpoint");
            }
            else if (string.Equals("Currency", _priceType))
            {
                // 인앱상품.
                string productCode = B1DataNodeHelper.GetShopProductCode(_tableId);
                // In-app products show the price string the purchase manager returns for the
                // product code.
                string priceString = MonoSingleton<B1UIAPManager>.Instance.GetPriceString(productCode);
                Price.Text = priceString;
            }
            else if (string.Equals("Ads_Video", _priceType))
            {
                _lastAdsVideoRemainCoolTime = MonoSingleton<B1GameClient>.Instance.Shop.GetRemainCoolTimeSecsAdsVideo(_tableId);
                // A cooldown of zero or less counts as ready and shows the PriceNameLinkID
                // message. Otherwise the label shows a clock icon and the remaining time.
                bool isExpired = (_lastAdsVideoRemainCoolTime <= 0);
                if (isExpired)
                {
                    uint priceNameLinkId = B1DataNodeHelper.GetUIntAttribute(shopNode, "PriceNameLinkID");
                    _lastPriceName = B1DataNodeHelper.GetSystemMessage(priceNameLinkId);
                    Price.Text = _lastPriceName;
                }
                else
                {
                    _lastPriceName = B1GlobalHelper.TimeString((uint)_lastAdsVideoRemainCoolTime);
                    // Kept in _lastPriceName so Update can later tell whether the label still
                    // holds this text.
                    _lastPriceName = B1StringHelper.StrBuilder.Append("[sprite Icon_Clock] ").Append(_lastPriceName).ToString();
                    Price.Text = _lastPriceName;
                }
            }
            else if (string.Equals("Ads_Offerwall_TNK", _priceType))
            {
                // PriceName
                uint priceNameLinkId = B1DataNodeHelper.GetUIntAttribute(shopNode, "PriceNameLinkID");
                string priceName = B1DataNodeHelper.GetSystemMessage(priceNameLinkId);
                Price.Text = priceName;
            }

            // Desc
            string kind = B1DataNodeHelper.GetStringAttribute(shopNode, "Kind");
            // The rewarded-video gold item fills its title through HandleFormat with the number of
            // completed ad views. Every other Infinity item uses the message unchanged.
            if (_priceType.Equals("Ads_Video") && kind.Equals("Gold"))
            {
                int completeCount = MonoSingleton<B1GameClient>.Instance.Player.GetAdsGoldCount();
                string title = B1GlobalHelper.HandleFormat(B1DataNodeHelper.GetSystemMessage(ItemDescKey), completeCount.ToString());
                B1GlobalHelper.SetText(Title, title);
            }
            else
            {
                string title = B1DataNodeHelper.GetSystemMessage(ItemDescKey);
                B1GlobalHelper.SetText(Title, title);
            }
        }

        // 충전 한정 : 1회성 구매
        else if (buyLimitType.Equals("OnlyOne"))
        {
            // 가격 + 제목
            int buyCount = MonoSingleton<B1GameClient>.Instance.Shop.GetBuyCount(_tableId);
            int buyLimitCount = B1DataNodeHelper.GetShopBuyLimitCount(shopNode);
            // Any earlier purchase, a count of 1 or more, replaces the price with the
            // limit-exceeded title.
            if (buyCount >= 1)
            {
                string buyLimitExcessTitle = B1DataNodeHelper.GetShopTableBuyLimitExcessTitle(shopNode);
                B1GlobalHelper.SetText(Price, buyLimitExcessTitle);
            }
            else
            {
                bool isDetailView = B1DataNodeHelper.GetShopTableIsDetailView(shopNode);
                // Detail-view items show a description text followed by the store price. Otherwise
                // Cash shows a cash-point price and Currency shows the store price. Any other
                // price type leaves the label with its previous text.
                if (isDetailView)
                {
                    string toDetailViewDesc = B1DataNodeHelper.GetShopTableToDetailViewDesc(shopNode);

                    string productCode = B1DataNodeHelper.GetShopProductCode(_tableId);
                    string priceString = MonoSingleton<B1UIAPManager>.Instance.GetPriceString(productCode);

                    priceString = B1StringHelper.StrBuilder.Append(toDetailViewDesc).Append(priceString).ToString();
                    Price.Text = priceString;
                }
                else if (string.Equals("Cash", _priceType))
                {
                    // 캐쉬면 캐쉬포인트아이콘 표시중.
                    B1GlobalHelper.PriceString(Price, _price, "cashpoint");
                }
                else if (string.Equals("Currency", _priceType))
                {
                    // 인앱상품.
                    string productCode = B1DataNodeHelper.GetShopProductCode(_tableId);
                    string priceString = MonoSingleton<B1UIAPManager>.Instance.GetPriceString(productCode);
                    Price.Text = priceString;
                }
            }

            int remainBuyCount = buyLimitCount - buyCount;
            string title = B1DataNodeHelper.GetSystemMessage(ItemDescKey);
            B1GlobalHelper.SetText(Title, title);
        }
        // 일일 구매 1회
        else if (buyLimitType.Equals("DayRefresh"))
        {
            // 가격 + 제목
            int buyCount = MonoSingleton<B1GameClient>.Instance.Shop.GetBuyCount(_tableId);
            int buyLimitCount = B1DataNodeHelper.GetShopBuyLimitCount(shopNode);
            bool isRemainDayRefresh = MonoSingleton<B1GameClient>.Instance.Shop.IsRemainDayRefresh(_tableId);
            // This branch decides only from IsRemainDayRefresh, not from the buy count, and true
            // shows the limit-exceeded title.
            if (isRemainDayRefresh)
            {
                string buyLimitExcessTitle = B1DataNodeHelper.GetShopTableBuyLimitExcessTitle(shopNode);
                B1GlobalHelper.SetText(Price, buyLimitExcessTitle);
            }
            else
            {
                bool isDetailView = B1DataNodeHelper.GetShopTableIsDetailView(shopNode);
                if (isDetailView)
                {
                    string toDetailViewDesc = B1DataNodeHelper.GetShopTableToDetailViewDesc(shopNode);

                    string productCode = B1DataNodeHelper.GetShopProductCode(_tableId);
                    string priceString = MonoSingleton<B1UIAPManager>.Instance.GetPriceString(productCode);

                    priceString = B1StringHelper.StrBuilder.Append(toDetailViewDesc).Append(priceString).ToString();
                    Price.Text = priceString;
                }
                else if (string.Equals("Cash", _priceType))
                {
                        // 캐쉬면 캐쉬포인트아이콘 표시중.
                    B1GlobalHelper.PriceString(Price, _price, "cashpoint");
                }
                else if (string.Equals("Currency", _priceType))
                {
                    // 인앱상품.
                    string productCode = B1DataNodeHelper.GetShopProductCode(_tableId);
                    string priceString = MonoSingleton<B1UIAPManager>.Instance.GetPriceString(productCode);
                    Price.Text = priceString;
                }
            }

            int remainBuyCount = 1;
            if (isRemainDayRefresh)
            {
                remainBuyCount = 0;
            }

            string title = B1DataNodeHelper.GetSystemMessage(ItemDescKey);
            B1GlobalHelper.SetText(Title, title);
        }
        // 월정액 제한구매
        else if (buyLimitType.Equals("LimitCount"))
        {
            int buyCount = MonoSingleton<B1GameClient>.Instance.Shop.GetBuyCount(_tableId);
            int buyLimitCount = B1DataNodeHelper.GetShopBuyLimitCount(shopNode);

            // With a limit of 3, three purchases show the limit-exceeded title and two still show
            // a price.
            if (buyCount >= buyLimitCount)
            {
                string buyLimitExcessTitle = B1DataNodeHelper.GetShopTableBuyLimitExcessTitle(shopNode);
                B1GlobalHelper.SetText(Price, buyLimitExcessTitle);
            }
            else
            {
                bool isDetailView = B1DataNodeHelper.GetShopTableIsDetailView(shopNode);
                if (isDetailView)
                {
                    string toDetailViewDesc = B1DataNodeHelper.GetShopTableToDetailViewDesc(shopNode);

                    string productCode = B1DataNodeHelper.GetShopProductCode(_tableId);
                    string priceString = MonoSingleton<B1UIAPManager>.Instance.GetPriceString(productCode);

                    priceString = B1StringHelper.StrBuilder.Append(toDetailViewDesc).Append(priceString).ToString();
                    Price.Text = priceString;
                }
                else if (string.Equals("Cash", _priceType))
                {
                    
                    // 캐쉬면 캐쉬포인트아이콘 표시중.
                    B1GlobalHelper.PriceString(Price, _price, "cashpoint");
                }
                else if (string.Equals("Currency", _priceType))
                {
                    // 인앱상품.
                    string toDetailViewDesc = B1DataNodeHelper.GetShopTableToDetailViewDesc(shopNode);
                    string productCode = B1DataNodeHelper.GetShopProductCode(_tableId);
                    string priceString = MonoSingleton<B1UIAPManager>.Instance.GetPriceString(productCode);
                    Price.Text = priceString;
                }
            }

            string title = B1DataNodeHelper.GetSystemMessage(ItemDescKey);
            int remainBuyCount = buyLimitCount - buyCount;
            // Appends the purchase progress to the title, giving for example "title [2/3]".
            title = B1StringHelper.StrBuilder.Append(title).Append(" [").Append(buyCount).Append("/").Append(buyLimitCount).Append("]").ToString();
            B1GlobalHelper.SetText(Title, title);
        }

        // DescLinkID
        uint paidOnlyDescLinkID = B1DataNodeHelper.GetUIntAttribute(shopNode, "PaidOnlyDescLinkID");
        uint descriptionID = 0;
        // The paid-only description is used only when its id is nonzero and the game is the paid
        // version; otherwise DescLinkID is used. An id of 0 leaves the description empty.
        if((paidOnlyDescLinkID > 0) && B1GameDebugOption.IsPaidVersion)
        {
            descriptionID = paidOnlyDescLinkID;
        }
        else
        {
            descriptionID = B1DataNodeHelper.GetUIntAttribute(shopNode, "DescLinkID");
        }
        string desc = string.Empty;
        if (descriptionID > 0)
        {
            desc = B1DataNodeHelper.GetSystemMessage(descriptionID);
        }
        Desc.Text = desc;

        // Sale
        uint salePercent = B1DataNodeHelper.GetUIntAttribute(shopNode, "SalePercent");
        // Zero hides the badge and keeps the old SaleLabel text behind it.
        if (salePercent > 0)
        {
            SaleBG.IsVisible = true;
            // A SalePercent of 25 gives "-25% ".
            SaleLabel.Text = B1StringHelper.StrBuilder.Append("-").Append(salePercent).Append("% ").ToString();
        }
        else
        {
            SaleBG.IsVisible = false;
        }
    }

    public void Update()
    {
        // Only rewarded-video tiles tick; for other tiles, and before the first UpdateUI, nothing
        // happens.
        if (_priceType == "Ads_Video")
        {
            _accumTimeSec += UnityEngine.Time.deltaTime;
            if (_accumTimeSec < 1f)
            {
                return;
            }
            // One second is subtracted rather than resetting the counter, so leftover time carries
            // over. After a 2.5 s frame the check runs once and 1.5 s remain, so it runs again on
            // the next frame.
            _accumTimeSec -= 1;

            int curRemainCoolTimeSecsAdsVideo = MonoSingleton<B1GameClient>.Instance.Shop.GetRemainCoolTimeSecsAdsVideo(_tableId);
            // Zero or below counts as expired here, as in UpdateUI.
            bool isExpired = (curRemainCoolTimeSecsAdsVideo <= 0);

            if (isExpired)
            {
                // If UpdateUI already showed the ready name, the texts match and nothing changes.
                // After a countdown, they differ, so the ready name is written again on each later
                // tick.
                if (_lastPriceName != Price.Text)
                {
                    B1DataNode shopNode = B1DataNodeHelper.GetShopNode(_tableId);
                    uint priceNameLinkId = B1DataNodeHelper.GetUIntAttribute(shopNode, "PriceNameLinkID");
                    string priceName = B1DataNodeHelper.GetSystemMessage(priceNameLinkId);
                    Price.Text = priceName;
                }
            }
            else if (_lastAdsVideoRemainCoolTime != curRemainCoolTimeSecsAdsVideo)
            {
                string curRemainCoolTime = B1GlobalHelper.TimeString((uint)curRemainCoolTimeSecsAdsVideo);
                curRemainCoolTime = B1StringHelper.StrBuilder.Append("[sprite Icon_Clock] ").Append(curRemainCoolTime).ToString();
                Price.Text = curRemainCoolTime;
            }
        }
    }

    public void OnClickBuy()
    {
        MonoSingleton<B1SoundManager>.Instance.PlaySound("UIButton");

        // The selection goes through the lobby registered as "Shop", carrying the stored table id.
        B1LobbyShop shop = B1LobbyManager.Instance.GetLobby("Shop") as B1LobbyShop;
        shop.SlotSelected(_tableId);
    }
}
