/*
 * Runs a car garage screen. Start seeds first-run save data and loads the selected car and coin
 * count. Update redraws everything each frame from PlayerPrefs and the static myIndex: it wraps
 * myIndex into range, shows only that car on a spinning holder, and prints its speed and nitro
 * speed with upgrades applied. It also switches between buy controls for an unowned car and select
 * and upgrade controls for an owned one. Since all of it is recomputed per frame, any change to
 * myIndex, coins or saved levels shows on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class garageScript : MonoBehaviour {

	public GameObject myRotateObj;

	public GameObject myMenuBtn,myNextBtn,myPrevBtn,myBuyBtn,mySelectBtn,myPriceText,myCoinsText,myPriceTextDummy,myCoinsTextDummy;
	public int[] myPriceArr;
	public static int myAvailableCoins=0;

	public GameObject[] myCars;

	public static int myIndex;
	public static float myCurrentMaxSpeed,myCurrentMaxNitroSpeed;
	public static int myCarCurrentPrice;
	public GameObject upgradeEngineBtn,upgradeNitroBtn,upgradeHealthBtn;
	public int[] mySpeedArr;
	public Text myMaxSpeed,myMaxSpeed1;
	public Text myMaxNOSSpeed,myMaxNOSSpeed1;
	public int[] myEngineLevelSpeedUpgrade;
	public int[] myNitroLevelSpeedUpgrade;

	// Use this for initialization
	void Start () {

		// GetInt gives 0 for a missing key, so a fresh install lands here once: car 0 is marked
		// bought and selected, and coins start at 0.
		if(PlayerPrefs.GetInt("isFirstTime")==0){
			PlayerPrefs.SetInt("isFirstTime",11);
			PlayerPrefs.SetInt("myIndex",0);
			myIndex=0;
			PlayerPrefs.SetInt("mySelectedCar",0);
			PlayerPrefs.SetInt("isCarPurchased"+myIndex,1);
			PlayerPrefs.SetInt("myCoins",0);
			PlayerPrefs.Save();
		}
		PlayerPrefs.Save();
		// The browsed car starts as the saved selected car, not as the last car viewed.
		myIndex=PlayerPrefs.GetInt("mySelectedCar");
		myAvailableCoins=PlayerPrefs.GetInt("myCoins");
		myCoinsText.GetComponent<Text>().text="$ "+myAvailableCoins;
	}
	
	// Update is called once per frame
		
	void Update () {

		if(Input.GetKey(KeyCode.Escape)){
			Application.LoadLevel("homeScene");
		}

		// Out-of-range indexes wrap: one past the last car goes to 0, and -1 goes to the last car.
		if (myIndex > myCars.Length-1)
						myIndex = 0;

				if (myIndex < 0)
						myIndex = myCars.Length-1;

		// The shown speed is the base value times 3.6 plus the engine level's percentage; base 50
		// with a 10 percent upgrade gives 180 + 18 = 198 Km/h.
		float myMaxCarSpeed=mySpeedArr[myIndex]*3.6f;
		myMaxCarSpeed=myMaxCarSpeed+(myMaxCarSpeed*myEngineLevelSpeedUpgrade[PlayerPrefs.GetInt("engineLevel"+myIndex)])/100;
		myMaxSpeed.GetComponent<Text>().text="Max Speed : "+myMaxCarSpeed+" Km/h";
		myMaxSpeed1.GetComponent<Text>().text="Max Speed : "+myMaxCarSpeed+" Km/h";

		float myMaxNitroCarSpeed=myMaxCarSpeed+(myMaxCarSpeed*myNitroLevelSpeedUpgrade[PlayerPrefs.GetInt("nitroLevel"+myIndex)])/100f;
		myMaxNOSSpeed.GetComponent<Text>().text="Max NOS Speed : "+myMaxNitroCarSpeed+" Km/h";
		myMaxNOSSpeed1.GetComponent<Text>().text="Max NOS Speed : "+myMaxNitroCarSpeed+" Km/h";

		// myPriceArr and mySpeedArr must be at least as long as myCars, and the
		// upgrade arrays need entries for levels 0 to 5.
		myCarCurrentPrice=	myPriceArr[myIndex];
		myCoinsText.GetComponent<Text>().text="$ "+myAvailableCoins;
		myPriceText.GetComponent<Text>().text="price : "+myPriceArr[myIndex];
		myPriceTextDummy.GetComponent<Text>().text=myPriceText.GetComponent<Text>().text;
		myCoinsTextDummy.GetComponent<Text>().text=myCoinsText.GetComponent<Text>().text;

				for (int i=0; i<myCars.Length; i++) {
						myCars [i].SetActive (false);
				}
		
				myCars [myIndex].SetActive (true);

		myRotateObj.transform.Rotate(0,2,0);

		if (PlayerPrefs.GetInt ("isCarPurchased" + myIndex) == 1) {
			// Unlike the display, these statics skip the 3.6 factor and use integer arithmetic for
			// the engine step: base 50 with 10 percent gives 50 + 500/100 = 55.
			myCurrentMaxSpeed= mySpeedArr[myIndex]+(mySpeedArr[myIndex]*myEngineLevelSpeedUpgrade[PlayerPrefs.GetInt("engineLevel"+myIndex)])/100;
			myCurrentMaxNitroSpeed=myCurrentMaxSpeed+(myCurrentMaxSpeed*myNitroLevelSpeedUpgrade[PlayerPrefs.GetInt("nitroLevel"+myIndex)])/100f;
			
			mySelectBtn.SetActive (true);
			myBuyBtn.SetActive (false);
			myPriceText.SetActive(false);
			myPriceTextDummy.SetActive(false);

			if(PlayerPrefs.GetInt("engineLevel"+myIndex)<5){
				upgradeEngineBtn.SetActive(true);
			}else{
				upgradeEngineBtn.SetActive(false);
			}
			if(PlayerPrefs.GetInt("nitroLevel"+myIndex)<5){
				upgradeNitroBtn.SetActive(true);
			}else{
				upgradeNitroBtn.SetActive(false);
			}
			if(PlayerPrefs.GetInt("healthLevel"+myIndex)<5){
				upgradeHealthBtn.SetActive(true);
			}else{
				upgradeHealthBtn.SetActive(false);
			}
		} else {
			myBuyBtn.SetActive (true);
			mySelectBtn.SetActive (false);
			myPriceText.SetActive(true);
			myPriceTextDummy.SetActive(true);
			
			upgradeEngineBtn.SetActive(false);
			upgradeNitroBtn.SetActive(false);
			upgradeHealthBtn.SetActive(false);
		}

		if (myIndex == PlayerPrefs.GetInt ("mySelectedCar")) {
			mySelectBtn.SetActive (false);
		}

	
	}
}
