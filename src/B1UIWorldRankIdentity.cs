/// <summary>
/// Holds a rank row's name and score controls and its id.
/// </summary>
public class B1UIWorldRankIdentity : UnityEngine.MonoBehaviour
{
    public dfControl Name;
    public dfControl Score;

    private uint id;
    public uint ID
    {
        get { return id; }
        set { id = value; }
    }
}
