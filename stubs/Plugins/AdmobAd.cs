// Stand-in for the AdMob ad plug-in (not its code): there is no ad network here; it prints what it
// was asked.
using UnityEngine;

public class AdmobAd
{
	static AdmobAd instance;

	public static AdmobAd Instance()
	{
		if (instance == null)
			instance = new AdmobAd();
		return instance;
	}

	public void SetTestMode(bool testMode) { Debug.Log("Ads: test mode " + testMode); }

	public void LoadInterstitialAd() { Debug.Log("Ads: interstitial ad loaded"); }
}
