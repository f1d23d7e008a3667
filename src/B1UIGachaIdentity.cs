/// <summary>
/// 뽑기 시 뜨는 팝업들
/// </summary>
public class B1UIGachaIdentity : UnityEngine.MonoBehaviour
{
    public dfLabel DescLabel;
    public dfSprite PriceTypeIcon;
    public dfLabel PriceLabel;
    public dfButton BuyBtn;
    public dfSprite Notice;
    
    /// <summary>
    /// Remaining time in seconds until the next free draw.
    /// </summary>
    public long _curFreeGachaRemainTimeSec;
    private float _elapsedTime = 0;
    private bool _needUpdateUI;

    bool _currentFree = false;
    /// <summary>
    /// uint.MaxValue means no gacha entry has been set.
    /// </summary>
    uint _gachaTableId = uint.MaxValue;

    public bool GetCurrentFree() { return _currentFree; }
    public uint GetGachaTableId() { return _gachaTableId; }

    public void UpdateUI (uint tableID)
    {
        
    }

    public void Update()
    {
        
    }
}
