using UnityEngine;

/// <summary>
/// The skill tab of the character info popup: the skill list and the skill point counter.
/// </summary>
public class B1UIPopupCharInfoSkillIdentity : MonoBehaviour
{
	public dfControl Panel;
	public dfScrollPanel ScrollPanel;

	public dfControl SkillPointPlusIcon;
	public dfLabel SkillPointLabel;
	public dfLabel SkillPointDescLabel;

	public dfControl SkillDetailDescPanel;

	public void CloseSkillDetailDesc()
	{
		SkillDetailDescPanel.IsVisible = false;
	}

	// SkillPointPlusIcon opens the skill point recharge (ads or cash).
	public void OnClickSkillPoint()
	{
		B1PopupCharInfo popupCharInfo = B1LobbyManager.Instance.GetPopup("Popup_CharInfo") as B1PopupCharInfo;
		popupCharInfo.OnClickSkillPoint();
	}
}
