// Plain stand-in for the ad service (not named) that the game wraps for banners and interstitials:
// nothing is shown; the banner stays hidden at the bottom with a height of 0.
using UnityEngine;

public class B1AdMobManager : MonoSingleton<B1AdMobManager>
{
	public bool IsBannerPosTop()
	{
		return false;
	}

	public float GetBannerViewHeight()
	{
		return 0f;
	}

	public void ShowBannerAd()
	{
		Debug.Log("Ad: banner stays hidden (stand-in)");
	}

	public void HideBannerAd()
	{
	}

	public void RequestInterstitialAd()
	{
	}

	public void ShowInterstitialAd()
	{
		Debug.Log("Ad: interstitial not shown (stand-in)");
	}
}
