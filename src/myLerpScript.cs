/*
 * Tilts the car body toward the steering direction from each frame's sideways movement, and
 * handles crashes into enemies. OnCollisionEnter takes one health point from speedManager per
 * enemy hit. Once health drops below zero, it stops time, opens the game-over menu and adds the
 * run's coins to the saved total. Update finds the body to tilt on first use. While the car stays
 * low, it eases that rotation toward a tilt, brake or straight pose, comparing x against the value
 * stored on the previous frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class myLerpScript : MonoBehaviour {

		public Transform myCarPos;
		GameObject myLerpObj;
		public Transform myRightRot;
		public Transform myLeftRot;
		public Transform myStraightRot;
		public Transform myBrakePos;
		
		public Text myScoreText;
		public Text myCoinsText;
		public Text myCOTText;
		public Text myRewardText;
		public Text myTotalCoins;

		private float turnSpeed = 8.0f;  // How fast the object will turn to the desired rotation
		
		private float myXPosTrack;
		public static int myCount;
		public GameObject gameOverMenu;

		private GameObject[] myBodyToRotate;

		// Use this for initialization
		void Start () {
				myXPosTrack = myCarPos.position.x;
		}
	
	void OnCollisionEnter(Collision myCollision){
				if (myCollision.gameObject.tag == "enemySpawned" || myCollision.gameObject.tag == "enemyCOTCounted") {
						speedManager.myHealth -= 1;

						if (speedManager.myHealth < 0) {
				AdmobVNTIS._showBanner ();
								AdmobVNTIS_Interstitial._showInterstitialImmediately();
								Time.timeScale = 0;
								gameOverMenu.SetActive (true);
								myScoreText.GetComponent<Text> ().text = "Score : " + speedManager.myScore;
								// Score rounds up to whole coins per hundred: a score of 250 gives
								// ceil(2.5) = 3 coins, and each close overtake adds 10.
								myCoinsText.GetComponent<Text> ().text = "Coins : " + Mathf.CeilToInt (speedManager.myScore / 100) + " (Score/100)";
								myCOTText.GetComponent<Text> ().text = "Close Over Take : " + enemyGenerator.myCloseCallCount;
								myRewardText.GetComponent<Text> ().text = "Reward : " + (enemyGenerator.myCloseCallCount * 10) + " (COT*10)";
								// Coins are added to the saved total at the fatal crash; time then
								// stays stopped (resume keeps it so), so no further hit adds them.
								PlayerPrefs.SetInt ("myCoins", PlayerPrefs.GetInt ("myCoins") + Mathf.CeilToInt (speedManager.myScore / 100) + (enemyGenerator.myCloseCallCount * 10));
								myTotalCoins.GetComponent<Text> ().text = "Total Coins : " + PlayerPrefs.GetInt ("myCoins");
						}
						// Retagging stops the same enemy from matching the tag check again and
						// costing a second health point.
						myCollision.gameObject.tag = "enemyCollided";
				}
		}
	
		// Update is called once per frame
		void Update () {

		if (myLerpObj == null) {
						myBodyToRotate = GameObject.FindGameObjectsWithTag ("carBodyToRotate");
						myLerpObj = myBodyToRotate [0];
				}

				if (myCarPos.position.y < 2.0f) {

						float deltaX = myCarPos.position.x - myXPosTrack;
		
						// Here we're creating a Vector3 that has our desired rotation
			float myRotateY= Mathf.Clamp(30.0f * deltaX ,-5.0f,5.0f);
			myRotateY=Mathf.CeilToInt(myRotateY);
						float myRotateZ= Mathf.Clamp(-60.0f * deltaX ,-10.0f,10.0f);
			myRotateZ=Mathf.CeilToInt(myRotateZ);

			myLerpObj.transform.rotation = 
				Quaternion.Lerp (myLerpObj.transform.rotation, Quaternion.Euler(new Vector3(0,myRotateY,myRotateZ)), Time.deltaTime * turnSpeed);

						// Braking, or near-straight movement within ±0.07, then pulls the body
						// further toward a fixed pose in the same frame.
						if (speedManager.isBrakePressed) {
								myLerpObj.transform.rotation = 
										Quaternion.Slerp (myLerpObj.transform.rotation, 
												myBrakePos.rotation, Time.deltaTime * turnSpeed);
						} else {
								
								if (deltaX <= 0.07 && deltaX >= -0.07) {
										
										myLerpObj.transform.rotation = 
												Quaternion.Slerp (myLerpObj.transform.rotation, 
														myStraightRot.rotation, Time.deltaTime * turnSpeed);
								}
						}

						
				} else {
						myCarPos.rotation = Quaternion.identity;
						myLerpObj.transform.rotation = 
								Quaternion.Slerp (myLerpObj.transform.rotation, 
										myStraightRot.rotation, Time.deltaTime * turnSpeed);
				}
		
				myXPosTrack = myCarPos.position.x;
		}

}
