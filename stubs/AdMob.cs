// Stand-in for the AdMob plug-in, an ad network: it shows no ads and only keeps the banner and
// interstitial state. Not the real plug-in.
using UnityEngine;

public class AdMobPlugin : MonoBehaviour
{
	public bool bannerVisible;
	public int interstitialsShown;
	public void ShowBanner() => bannerVisible = true;
	public void HideBanner() => bannerVisible = false;
	public void ShowInterstitial() => interstitialsShown++;
}
