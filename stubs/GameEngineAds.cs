// Stand-in for the ad service: no ads are served here. A banner shows while bannerShown is set (by
// the example or a test); interstitials are counted.
using UnityEngine;

public class GameEngineAds : MonoBehaviour
{
	public bool bannerShown;
	public Rect bannerRect;
	public int interstitialsShown;

	public bool GetCurrentBannerDimensions(out Rect rect)
	{
		rect = bannerRect;
		return bannerShown;
	}

	public void ShowInterstitial()
	{
		interstitialsShown++;
	}
}
