/// <summary>
/// Holds a header label, three reward controls and an opening sound name.
/// </summary>
public class B1UIPopupRewardIdentity : UnityEngine.MonoBehaviour
{
    public dfLabel HeaderLabel;
    public dfControl Reward1Control;
    public dfControl Reward2Control;
    public dfControl Reward3Control;
    public string PopupOpenSoundName;
}
