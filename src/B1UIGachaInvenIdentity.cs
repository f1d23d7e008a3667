/// <summary>
/// 뽑기 리스트 인벤토리 UI
/// </summary>
public class B1UIGachaInvenIdentity : UnityEngine.MonoBehaviour
{
    public dfControl Name;
    public dfControl IconImg;
    public dfControl CountPlus;
    public dfControl EventMark;
    public dfControl Price;
    public dfControl Background;

    /// <summary>
    /// These are plain backing fields with pass-through properties. Their meaning comes from
    /// whoever assigns them, since nothing here reads them.
    /// </summary>
    private uint id;
    public uint ID
    {
        get { return id; }
        set { id = value; }
    }

    private bool isPremium;
    public bool IsPremium
    {
        get { return isPremium; }
        set { isPremium = value; }
    }

    /// <summary>
    /// Stored as a signed int, with no range checks in this class.
    /// </summary>
    private int gachaPrice;
    public int GachaPrice
    {
        get { return gachaPrice; }
        set { gachaPrice = value; }
    }
}
