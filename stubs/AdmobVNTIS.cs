// Stand-in for the ad plug-in (AdmobVNTIS, AdmobVNTIS_Interstitial): no network and no ads; each
// call writes one line saying what would be shown or hidden.
using UnityEngine;

public class AdmobVNTIS {

	public static void _showBanner () => Engine.Log ("ad: banner shown");
	public static void _hideBanner () => Engine.Log ("ad: banner hidden");
}

public class AdmobVNTIS_Interstitial {

	public static void _showInterstitialImmediately () => Engine.Log ("ad: interstitial shown");
}
