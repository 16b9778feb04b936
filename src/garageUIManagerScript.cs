/*
 * Handles the garage buttons: browsing cars by moving garageScript.myIndex, buying and selecting a
 * car, and three per-car upgrades. Coins and car data sit in static fields of garageScript and are
 * persisted through PlayerPrefs, with per-car keys suffixed by the car index. Each upgrade takes
 * two steps: its Upgrade button opens a confirmation panel and computes the price from the stored
 * level, and its Yes button charges that price and raises the level, so Yes relies on the matching
 * Upgrade button having run first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class garageUIManagerScript : MonoBehaviour {


	//engineUpgrade
	public GameObject myEngineUpgradeConf;
	public Text myEnginePriceText;
	/// <summary>
	/// Set by handleUpgradeEngineBtn and charged by handleEngineYesBtn; the nitro and health prices
	/// work the same way.
	/// </summary>
	int myEnginePrice;
	public Text myEngineInfoText;

	//nitroUpgrade
	public GameObject myNitroUpgradeConf;
	public Text myNitroPriceText;
	int myNitroPrice;
	public Text myNitroInfoText;

	//healthUpgrade
	public GameObject myHealthUpgradeConf;
	public Text myHealthPriceText;
	int myHealthPrice;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void handleNextButton(){
		garageScript.myIndex++;
	}

	public void handlePrevButton(){
		garageScript.myIndex--;
	}

	public void handleBuyButton(){
		// Buying writes a purchased flag of 1 for the current index, deducts the price and saves
		// the coins; with too few coins nothing happens.
		if(garageScript.myAvailableCoins >= garageScript.myCarCurrentPrice){
			PlayerPrefs.SetInt("isCarPurchased"+garageScript.myIndex,1);		
			garageScript.myAvailableCoins -= garageScript.myCarCurrentPrice;
			PlayerPrefs.SetInt("myCoins",garageScript.myAvailableCoins);
			PlayerPrefs.Save();
		}
		
	}
				   
	/// <summary>
	/// Stores the current index and its speed values under these keys.
	/// </summary>
	public void handleSelectButton(){
		PlayerPrefs.SetInt ("mySelectedCar", garageScript.myIndex);
		PlayerPrefs.SetFloat ("myCurrentmaxSpeed", garageScript.myCurrentMaxSpeed);
		PlayerPrefs.SetFloat ("myCurrentMaxNitroSpeed", garageScript.myCurrentMaxNitroSpeed);
		PlayerPrefs.Save ();
	}

	public void handleHomeButton(){
		PlayerPrefs.Save ();
		Application.LoadLevel ("homeScene");
	}


	/// <summary>
	/// A missing level key reads as 0. Price grows linearly: level 0 costs 650, level 2 costs 650 +
	/// 1300 = 1950; the shown gain is 5% plus 5% per level.
	/// </summary>
	public void handleUpgradeEngineBtn(){
		myEngineUpgradeConf.SetActive (true);
		int currentLevel = PlayerPrefs.GetInt ("engineLevel" + garageScript.myIndex);
		myEnginePrice =650+650*currentLevel;
		myEnginePriceText.GetComponent<Text> ().text = string.Empty + myEnginePrice;
		int currentPercent = 5+5*currentLevel;
		myEngineInfoText.GetComponent<Text> ().text = "+ " + currentPercent +" % Acceleration";
	}

	public void handleEngineYesBtn(){

		// The level is read again rather than cached; if coins fall short the panel stays open and
		// nothing changes.
		if (garageScript.myAvailableCoins >= myEnginePrice) {
			int currentLevel = PlayerPrefs.GetInt ("engineLevel" + garageScript.myIndex);
			currentLevel += 1;
			garageScript.myAvailableCoins -= myEnginePrice;
			PlayerPrefs.SetInt("myCoins",garageScript.myAvailableCoins);
			PlayerPrefs.SetInt ("engineLevel" + garageScript.myIndex, currentLevel);
			PlayerPrefs.Save ();
			myEngineUpgradeConf.SetActive (false);
		}

	}

	public void handleEngineNoBtn(){
		myEngineUpgradeConf.SetActive (false);
	}

	public void handleUpgradeNitroBtn(){
		myNitroUpgradeConf.SetActive (true);
		int currentLevel = PlayerPrefs.GetInt ("nitroLevel" + garageScript.myIndex);
		// Example: at nitro level 1 the price is 1100 and the shown gain is 15%.
		myNitroPrice =550+550*currentLevel;
		myNitroPriceText.GetComponent<Text> ().text = string.Empty + myNitroPrice;
		int currentPercent = 10+5*currentLevel;
		myNitroInfoText.GetComponent<Text> ().text = "+ " + currentPercent +" % Acceleration";
	}
	
	public void handleNitroYesBtn(){
		if (garageScript.myAvailableCoins >= myNitroPrice) {
			int currentLevel = PlayerPrefs.GetInt ("nitroLevel" + garageScript.myIndex);
			garageScript.myAvailableCoins -= myNitroPrice;
			PlayerPrefs.SetInt("myCoins",garageScript.myAvailableCoins);
			currentLevel += 1;
			PlayerPrefs.SetInt ("nitroLevel" + garageScript.myIndex, currentLevel);
			PlayerPrefs.Save ();
			myNitroUpgradeConf.SetActive (false);
		}
	}
	
	public void handleNitroNoBtn(){
		myNitroUpgradeConf.SetActive (false);
	}

	public void handleUpgradeHealthBtn(){
		myHealthUpgradeConf.SetActive (true);
		int currentLevel = PlayerPrefs.GetInt ("healthLevel" + garageScript.myIndex);
		// Example: at health level 1 the price is 2500; no info text is set for health.
		myHealthPrice =1250+1250*currentLevel;
		myHealthPriceText.GetComponent<Text> ().text = string.Empty + myHealthPrice;
	}
	
	public void handleHealthYesBtn(){
		if (garageScript.myAvailableCoins >= myHealthPrice) {
			int currentLevel = PlayerPrefs.GetInt ("healthLevel" + garageScript.myIndex);
			garageScript.myAvailableCoins -= myHealthPrice;
			PlayerPrefs.SetInt("myCoins",garageScript.myAvailableCoins);
			currentLevel += 1;
			PlayerPrefs.SetInt ("healthLevel" + garageScript.myIndex, currentLevel);
			PlayerPrefs.Save ();
			myHealthUpgradeConf.SetActive (false);
		}
	}
	
	public void handleHealthNoBtn(){
		myHealthUpgradeConf.SetActive (false);
	}





}
