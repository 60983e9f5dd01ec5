/*
 * On start, switches the shared AdmobAd instance out of test mode and preloads an interstitial ad.
 */
using UnityEngine;

[System.Serializable]
public class AdMobLauncher : MonoBehaviour{

	public string androidAdmobID;
	public string iOSAdmobID;

	public void Start () {
	    AdmobAd.Instance().SetTestMode(false);
        AdmobAd.Instance().LoadInterstitialAd();
	}
	
	public void Update () {
	
	}
}
