using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// In-race input and pause handling; pause, home, replay and resume are driven by UI button
/// callbacks.
/// </summary>
public class playSceneUIManagerScript : MonoBehaviour {

	public GameObject mainPauseMenu;
	int myFrameCount;
	// Use this for initialization
	void Start () {
		myFrameCount=0;
	}
	
	// Update is called once per frame
	void Update () {

		// Counts frames so the banner is hidden exactly once, on the fifth frame after the scene
		// starts.
		myFrameCount = myFrameCount + 1;
		if (myFrameCount == 5) {
			AdmobVNTIS._hideBanner ();
		}

		// Pausing stops physics and Update-driven gameplay by setting timeScale to 0; only resume
		// (before game over), home or replay set it back to 1.
		if(Input.GetKeyDown(KeyCode.Escape)){
			AdmobVNTIS._showBanner ();
			Time.timeScale=0;AdmobVNTIS_Interstitial._showInterstitialImmediately();
			mainPauseMenu.SetActive (true);
		}
	}
	
	public void handleNitrousDown(){
		speedManager.isNitrousPressed=true;
	}
	public void handleNitrousUp(){
		speedManager.isNitrousPressed=false;
	}
	public void handleBrakeDown(){
		speedManager.isBrakePressed=true;
	}
	public void handleBrakeUp(){
		speedManager.isBrakePressed=false;
	}
	public void handleCameraChanger(){
		// The index only ever grows here and is never wrapped, so readers of cameraIndex must
		// reduce it themselves.
		int myCurrentCamera=PlayerPrefs.GetInt("cameraIndex");
		myCurrentCamera++;
		PlayerPrefs.SetInt("cameraIndex",myCurrentCamera);
		PlayerPrefs.Save();
	}

	public void handlePauseBtn(){
		AdmobVNTIS._showBanner ();
		Time.timeScale=0;AdmobVNTIS_Interstitial._showInterstitialImmediately();
		mainPauseMenu.SetActive (true);
	}
	public void handleHomeBtn(){
		// timeScale is static and survives a scene load, so it must be reset before loading or the
		// next scene starts frozen.
		Time.timeScale=1;
		Application.LoadLevel("homeScene");
	}
	public void handleReplayBtnBtn(){
		Time.timeScale=1;
		Application.LoadLevel("playScene");
	}
	public void handleResumeBtnBtn(){
		AdmobVNTIS._hideBanner();
		if(speedManager.myHealth>=0){
			Time.timeScale=1;
		}
		mainPauseMenu.SetActive (false);
	}
}
