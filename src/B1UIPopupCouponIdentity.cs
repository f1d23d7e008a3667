/*
 * Holds the coupon popup's widgets and forwards OK and Cancel clicks to the Popup_Coupon popup,
 * which is looked up on every click.
 */
using UnityEngine;

public class B1UIPopupCouponIdentity : MonoBehaviour
{
	public dfLabel DescLabel;
	public dfTextbox CouponLabel;
	public dfLabel OKLabel;
	public dfLabel CancelLabel;
	
	public void OnClickOK()
	{
		B1PopupCoupon popupCoupon = B1LobbyManager.Instance.GetPopup("Popup_Coupon") as B1PopupCoupon;
		popupCoupon.OnClickOK();
	}
	
	public void OnClickCancel()
	{
		B1PopupCoupon popupCoupon = B1LobbyManager.Instance.GetPopup("Popup_Coupon") as B1PopupCoupon;
		popupCoupon.OnClickCancel();
	}
}
