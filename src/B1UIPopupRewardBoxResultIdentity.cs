using UnityEngine;

public class B1UIPopupRewardBoxResultIdentity : MonoBehaviour
{
	// The single result slot (one item drawn)
	public dfControl GachaBoxSlotPanel;
	public GameObject GachaBoxSlotObject;
	public B1SimpleTweenComponent GachaBoxBacklightTween;

	// The slot panels of a multiple draw, each holding item slots
	public dfControl[] GachaBoxSlotPanelList;

	public dfControl OkBtn;
	public dfControl GachaOKBtn;
	public dfControl AgainGachaBtn;
	public dfControl PricePanel;
	public dfSprite PriceTypeIcon;
	public dfLabel PriceLabel;

	public void OnClickOK()
	{
		B1PopupRewardBoxResult popupRewardBoxResult = B1LobbyManager.Instance.GetPopup("Popup_RewardBoxResult") as B1PopupRewardBoxResult;
		popupRewardBoxResult.OnClickOK();
	}

	public void OnClickAgainGachaOK()
	{
		B1PopupRewardBoxResult popupRewardBoxResult = B1LobbyManager.Instance.GetPopup("Popup_RewardBoxResult") as B1PopupRewardBoxResult;
		popupRewardBoxResult.OnClickAgainGachaOK();
	}
}
