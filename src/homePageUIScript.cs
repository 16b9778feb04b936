/*
 * Runs the home menu: on start it calls the two ad classes, counts app opens in PlayerPrefs and
 * shows the rate popup on every eighth open. The buttons load scenes, open store pages or toggle
 * the rate and info panels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class homePageUIScript : MonoBehaviour {

	public GameObject myInfoScreen;
	public GameObject myRatePopup;

	// Use this for initialization
	void Start () {
		AdmobVNTIS_Interstitial._showInterstitialImmediately ();
		AdmobVNTIS._showBanner ();
		// A missing key reads as 0, so the first open stores 1.
		int currentAppOpen = PlayerPrefs.GetInt ("myAppOpenCount");
		currentAppOpen += 1;
		PlayerPrefs.SetInt ("myAppOpenCount", currentAppOpen);

		if (currentAppOpen % 8 == 0 && currentAppOpen > 0) {
			myRatePopup.SetActive(true);
			
		}

			}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void handlePlayButton(){
		print("adhjskl");
		Application.LoadLevel ("playScene");
	}

	public void handleGarageBtn(){
		print("adhjsk123123l");
		Application.LoadLevel ("carSelectScene");
	}

	public void handleRateBtn(){
		print("adhjsk123123l");
		// Setting the count to -1000 keeps the popup hidden until the count climbs back above
		// zero; the next popup comes at a count of 8, after 1008 more opens.
		PlayerPrefs.SetInt ("myAppOpenCount", -1000);
		myRatePopup.SetActive (false);
		Application.OpenURL("market://details?id=com.LorvaFen.crazyMonsterTruck");




	}

	public void handleLaterButton(){
		myRatePopup.SetActive (false);
	}

	public void handleMoreBtn(){
		print("adhjsk123123l");
		Application.OpenURL ("market://search?q=pub:LorvaFen");
	}

	public void handleInfoBtn(){
		myInfoScreen.SetActive (true);
	}

	public void handleInfoScreen(){
		myInfoScreen.SetActive (false);
	}

}
