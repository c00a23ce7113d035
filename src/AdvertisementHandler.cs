using UnityEngine;

/// <summary>
/// Shows the banner and interstitials through the AdMob plug-in on the same object.
/// </summary>
public class AdvertisementHandler : MonoBehaviour {
	public static AdvertisementHandler _Instance;
	AdMobPlugin Plugin;

	void Awake () {
		_Instance = this;
		Plugin = GetComponent<AdMobPlugin> ();
	}

	void Start () {
		Plugin.ShowBanner ();
	}

	public void CloseBanner () {
		Plugin.HideBanner ();
	}

	public void ShowInterstitial () {
		Plugin.ShowInterstitial ();
	}
}
