/*
 * Drives the in-race speed, score, health and nitro logic for the selected car. Start reads the
 * car's health and nitro levels from PlayerPrefs, sets the nitro drain and refill rates, and
 * records the car controller's regular speed and torque limits. Update runs only while timeScale
 * is 1, so pausing freezes it. It refills the 0 to 1000 nitro meter, scores by speed, and sets the
 * controller limits from the static nitro and brake flags, which other scripts set and read.
 */
using UnityEngine;
using UnityEngine.UI;

public class speedManager : MonoBehaviour {
	
	public GameObject nitrousBtn,brakeBtn,myCar,myCarFlame1,myCarFlame2,mySpeedText,myNosSlider,myScoreText,myHealthText;
	
	private CarController myCarController;
	private float myCarRegularSpeed;
	private float myCarRegularTorque;
	
	public static bool isNitrousPressed,isBrakePressed;
	
	public Transform myNitroPos,myBrakePos,myIdlePos;
	public static float myScore;
	
	private float mySpeed;
	
	float myNosDeductor;
	float myNosAdder;
	
	public static int myHealth;

	float myNosRemains;
	
	// Use this for initialization
	void Start () {

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		myScore = 0;
		myNosRemains = 1000;
		isNitrousPressed = false;
		isBrakePressed = false;
		
		myCarController = myCar.GetComponent<CarController> ();
		
		int mySelectedCar = PlayerPrefs.GetInt ("mySelectedCar");

		// Health is one plus the health level; with level 0, the first hit leaves 0 and the second
		// drops it below zero.
		myHealth=1+PlayerPrefs.GetInt ("healthLevel" + mySelectedCar);

		float myNitroLevel=PlayerPrefs.GetInt("nitroLevel"+mySelectedCar);
		print("myNitroLevel "+myNitroLevel);

		// Higher nitro levels drain slower and refill faster. The pair goes through PlayerPrefs,
		// so a level outside 0 to 6 keeps whatever pair was saved before.
		if(myNitroLevel==0){
			PlayerPrefs.SetFloat("myNosDeductor",10f);
			PlayerPrefs.SetFloat("myNosAdder",0.5f);
		}else if(myNitroLevel==1){
			PlayerPrefs.SetFloat("myNosDeductor",9.25f);
			PlayerPrefs.SetFloat("myNosAdder",0.9f);
		}else if(myNitroLevel==2){
			PlayerPrefs.SetFloat("myNosDeductor",8.5f);
			PlayerPrefs.SetFloat("myNosAdder",1.2f);
		}else if(myNitroLevel==3){
			PlayerPrefs.SetFloat("myNosDeductor",7.75f);
			PlayerPrefs.SetFloat("myNosAdder",1.5f);
		}else if(myNitroLevel==4){
			PlayerPrefs.SetFloat("myNosDeductor",7f);
			PlayerPrefs.SetFloat("myNosAdder",1.8f);
		}else if(myNitroLevel==5){
			PlayerPrefs.SetFloat("myNosDeductor",6.25f);
			PlayerPrefs.SetFloat("myNosAdder",2.1f);
		}else if(myNitroLevel==6){
			PlayerPrefs.SetFloat("myNosDeductor",5f);
			PlayerPrefs.SetFloat("myNosAdder",2.4f);
		}

		myNosDeductor=PlayerPrefs.GetFloat("myNosDeductor");
		myNosAdder=PlayerPrefs.GetFloat("myNosAdder");

		myCarController.maxSpeed = PlayerPrefs.GetFloat("myCurrentmaxSpeed", myCarController.maxSpeed);

		// These are captured after the saved override, so restoring from nitro or brake returns to
		// the saved speed.
		myCarRegularSpeed = myCarController.maxSpeed;
		myCarRegularTorque = myCarController.maxTorque;
	}
	
	// Update is called once per frame
	void Update () {
		
		if (Time.timeScale == 1) {
			
			myHealthText.GetComponent<Text> ().text = "Health : " + myHealth;

			myNosSlider.GetComponent<Slider>().value=myNosRemains/1000;

			myNosRemains = myNosRemains + myNosAdder;
			if(myNosRemains > 1000){
				myNosRemains = 1000;
			}

			
			// Forward velocity in m/s times 3.6 gives km/h, rounded up.
			mySpeed = Mathf.Ceil (myCar.GetComponent<Rigidbody> ().velocity.z * 36 / 10);
			
			mySpeedText.GetComponent<Text> ().text = "Speed : " + mySpeed + " km/h";
			// Score grows per frame: 0.5 above 100 km/h, 1 above 175, 1.5 above 250, and nothing
			// at 100 or below.
			if (mySpeed > 100 && mySpeed <= 175) {
				myScore = myScore + 0.5f;
				myScoreText.GetComponent<Text> ().text = "Score : " + (Mathf.Ceil (myScore));
			} else if (mySpeed > 175 && mySpeed <= 250) {
				myScore = myScore + 1;
				myScoreText.GetComponent<Text> ().text = "Score : " + (Mathf.Ceil (myScore)) + " (2X)";
			} else if (mySpeed > 250) {
				myScore = myScore + 1.5f;
				myScoreText.GetComponent<Text> ().text = "Score : " + (Mathf.Ceil (myScore)) + " (3X)";
			}
			
			
			// Each held frame costs the deductor after the adder refills; at level 0 the net
			// change is -9.5 per frame, which empties a full meter in about 106 frames.
			if (isNitrousPressed && myNosRemains > 0) {
				
				myNosRemains = myNosRemains - myNosDeductor;
				if (myNosRemains < 0)
					myNosRemains = 0;
				
				if (myNosRemains > 0) {
					
					// A regular speed of 0 (a car with no speed of its own and none saved) takes
					// the current limits as the regular ones.
					if (myCarRegularSpeed == 0) {
						myCarRegularSpeed = myCarController.maxSpeed;
						myCarRegularTorque = myCarController.maxTorque;
					}
					
					myCarController.maxSpeed = PlayerPrefs.GetFloat ("myCurrentMaxNitroSpeed", myCarRegularSpeed);
					myCarController.maxTorque = myCarRegularTorque * 1.3f;
					
					myCarFlame1.active = true;
					myCarFlame2.active = true;
				} else {
					myCarFlame1.active = false;
					myCarFlame2.active = false;
					myCarController.maxSpeed = myCarRegularSpeed;
					myCarController.maxTorque = myCarRegularTorque;
				}
			} else if (isBrakePressed) {
				myCarFlame1.active = false;
				myCarFlame2.active = false;
				myCarController.maxSpeed = 24;
			} else {
				myCarFlame1.active = false;
				myCarFlame2.active = false;
				myCarController.maxSpeed = myCarRegularSpeed;
				myCarController.maxTorque = myCarRegularTorque;
			}
		}
	}
}
