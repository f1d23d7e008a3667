/// <summary>
/// 뽑기 시 뜨는 확률팝업 무기 카드 슬롯
/// </summary>
public class B1UIGachaSelectWeaponIdentity : UnityEngine.MonoBehaviour
{
    public dfControl Name;
    public dfControl IconImg;

    private uint id;
    public uint ID
    {
        get { return id; }
        set { id = value; }
    }
}
