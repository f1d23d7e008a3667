/// <summary>
/// 뽑기 시 뜨는 팝업들
/// </summary>
public class B1UIGachaIdentity : UnityEngine.MonoBehaviour, IDFVirtualScrollingTile
{
    public dfLabel DescLabel;
    public dfSprite PriceTypeIcon;
    public dfLabel PriceLabel;
    public dfButton BuyBtn;
    public dfSprite Notice;
    
    public long _curFreeGachaRemainTimeSec;
    private float _elapsedTime = 0;
    private bool _needUpdateUI;

    bool _currentFree = false;
    /// <summary>
    /// Stays uint.MaxValue until UpdateUI runs, and OnClickBuy forwards whatever value is stored.
    /// </summary>
    uint _gachaTableId = uint.MaxValue;

    public bool GetCurrentFree() { return _currentFree; }
    public uint GetGachaTableId() { return _gachaTableId; }

    public int VirtualScrollItemIndex { get; set; }
    /// <summary>
    /// Looks the dfControl component up on every call instead of caching it.
    /// </summary>
    public dfControl GetDfPanel() { return GetComponent<dfControl>(); }
    /// <summary>
    /// Called by the virtual scroll list when this tile is bound to a data item. The item must be a
    /// boxed uint gacha table id, or the unboxing cast throws.
    /// </summary>
    public void OnScrollPanelItemVirtualize(object backingListItem)
    {
        UpdateUI((uint)backingListItem);
    }

    public void UpdateUI (uint tableID)
    {
        _gachaTableId = tableID;
        B1DataNode gachaTable = B1DataNodeHelper.GetGachaTableNode(tableID);
        DescLabel.Text = B1DataNodeHelper.GetGachaTableTitle(gachaTable);
        PriceLabel.Text = B1DataNodeHelper.GetGachaTablePrice(gachaTable).ToString();
        int priceType = B1DataNodeHelper.GetGachaTablePriceType(gachaTable);
        // A cash-point price shows the key icon, a gold price shows the gold icon, and any other
        // price type clears the sprite name.
        PriceTypeIcon.SpriteName = priceType == (int)PriceType.CashPoint ? "icon_key" : priceType == (int)PriceType.Gold ? "icon_gold" : "";
    }

    public void OnClickBuy()
    {
        // The buy request goes through the lobby registered as "Gacha", carrying the stored table
        // id.
        B1LobbyGacha lobbyGacha = B1LobbyManager.Instance.GetLobby("Gacha") as B1LobbyGacha;
        lobbyGacha.OnClickBuy(_gachaTableId);
    }

    public void Update()
    {
        
    }
}
