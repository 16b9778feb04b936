/*
 * Drives the example host's scenes under xUnit, command by command, and checks screen texts,
 * PlayerPrefs values, script statics and object positions. The Play base class resets the shared
 * state for each test, captures console output and registers the scenes. Its helpers open a scene
 * with one frame, run host commands, find objects by name and parent, and stage races with rivals
 * placed by hand. Jobs walks through whole features, and Rules pins the numbers behind prices,
 * speeds, scores and timings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts share static state (PlayerPrefs, Time.timeScale, their own statics).
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts from empty PlayerPrefs and drives the example's scenes as the start does.
public abstract class Play {

	/// <summary>
	/// Receives everything that Engine.Log and the host print, because the constructor points
	/// Console at it.
	/// </summary>
	protected readonly StringWriter output = new StringWriter ();

	/// <summary>
	/// xUnit builds a new instance for each test, so this reset runs before every test.
	/// Time.timeScale is restored because pause and game over leave it at 0. Releasing the inputs
	/// with value 0 marks no press.
	/// </summary>
	protected Play () {
		PlayerPrefs.DeleteAll ();
		Time.timeScale = 1;
		foreach (string name in new[] { "Escape", "Horizontal", "Vertical", "Jump" }) {
			Input.Hold (name, 0);
		}
		Console.SetOut (output);
		Scenes.Register ();
	}

	/// <summary>
	/// One frame, as Main runs, so that Awake and Start have set up the scene before any assertion.
	/// </summary>
	protected static void Open (string scene) {
		Engine.Load (scene);
		Engine.Frame ();
	}

	/// <summary>
	/// Each command ends with its own frame or frames, exactly as typed at the console.
	/// </summary>
	protected static void Run (params string[] commands) {
		foreach (string command in commands) {
			Host.Run (command);
		}
	}

	/// <summary>
	/// Names repeat across parents, for example myScoreText at the root and under gameOverMenu, so
	/// parent picks one; null means a root object. First throws when nothing matches.
	/// </summary>
	protected static GameObject Find (string name, string parent = null) =>
		Engine.Objects.First (o => o.name == name && o.transform.parent?.gameObject.name == parent);
	protected static string Text (string name, string parent = null) => Find (name, parent).GetComponent<Text> ().text;
	protected static bool Shown (string name, string parent = null) => Find (name, parent).activeInHierarchy;
	protected static float Gauge => Find ("myNosSlider").GetComponent<Slider> ().value;
	/// <summary>
	/// Prefabs are kept out of Engine.Objects, so this matches only spawned copies.
	/// </summary>
	protected static IEnumerable<GameObject> Rivals => Engine.Objects.Where (o => o.name.StartsWith ("rivalCar"));

	// A garage past its first launch, car 0 owned, with these coins.
	protected static void Garage (int coins) {
		PlayerPrefs.SetInt ("isFirstTime", 11);
		PlayerPrefs.SetInt ("isCarPurchased0", 1);
		PlayerPrefs.SetInt ("myCoins", coins);
	}

	// A race with the player's car off the lanes, so that no rival hits it.
	protected static void Race () {
		Open ("playScene");
		// x 20 is at least 15.5 from every lane, far beyond the box half-width of 2, so no rival
		// can collide with the car.
		Find ("myCar").transform.position = new Vector3 (20, 1, 0);
	}

	// A race with at least count rivals spawned, all parked far ahead and apart.
	protected static GameObject[] Traffic (int count) {
		Race ();
		// Tries at most 100 times ten frames; if too few rivals came, fewer are returned.
		for (int i = 0; i < 100 && Rivals.Count () < count; i++) {
			Run ("frames 10");
		}
		GameObject[] rivals = Rivals.ToArray ();
		for (int k = 0; k < rivals.Length; k++) {
			// Parks the rivals at x 100, 110, 120 and so on, 1000 ahead: at least 10 apart on x,
			// so none touch each other or the car.
			rivals[k].transform.position = new Vector3 (100 + 10 * k, 1.8f, Find ("myCar").transform.position.z + 1000);
		}
		return rivals;
	}

	// Puts a rival beside the player's car, moving with it, dx sideways and dz ahead.
	protected static void Beside (GameObject rival, float dx, float dz) {
		GameObject car = Find ("myCar");
		// y 1.8 against the car's 1 is inside the box height of 2; copying the car's velocity
		// keeps the gap during the frame.
		rival.transform.position = new Vector3 (car.transform.position.x + dx, 1.8f, car.transform.position.z + dz);
		rival.GetComponent<Rigidbody> ().velocity = car.GetComponent<Rigidbody> ().velocity;
	}
}

public class Jobs : Play {

	[Fact]
	public void HomeScreenOpensWithAdsAndCountsTheOpen () {
		Open ("homeScene");
		Assert.Contains ("ad: banner shown", output.ToString ());
		Assert.Contains ("ad: interstitial shown", output.ToString ());
		// From empty prefs, one open gives a count of 1.
		Assert.Equal (1, PlayerPrefs.GetInt ("myAppOpenCount"));
		Assert.False (Shown ("myRatePopup"));
	}

	[Fact]
	public void RateLaterMoreAndInfo () {
		PlayerPrefs.SetInt ("myAppOpenCount", 7);
		Open ("homeScene");
		Run ("click handleLaterButton");
		Assert.False (Shown ("myRatePopup"));
		// Set again because the previous open raised the count.
		PlayerPrefs.SetInt ("myAppOpenCount", 7);
		Open ("homeScene");
		Run ("click handleRateBtn", "click handleMoreBtn");
		Assert.False (Shown ("myRatePopup"));
		Assert.Equal (-1000, PlayerPrefs.GetInt ("myAppOpenCount"));
		Assert.Contains ("OpenURL market://details?id=", output.ToString ());
		Assert.Contains ("OpenURL market://search?q=pub:", output.ToString ());
		Run ("click handleInfoBtn");
		Assert.True (Shown ("myInfoScreen"));
		Run ("click handleInfoScreen");
		Assert.False (Shown ("myInfoScreen"));
	}

	[Fact]
	public void HomeLeadsToRaceAndGarage () {
		Open ("homeScene");
		Run ("click handlePlayButton");
		Assert.Equal ("playScene", Engine.Scene);
		Open ("homeScene");
		Run ("click handleGarageBtn");
		Assert.Equal ("carSelectScene", Engine.Scene);
	}

	[Fact]
	public void GarageBrowsesOneCarAtATimeAndWrapsAtBothEnds () {
		Open ("carSelectScene");
		Assert.Equal (1, PlayerPrefs.GetInt ("isCarPurchased0"));
		Assert.Equal ("$ 0", Text ("myCoinsText"));
		// 50 m/s × 3.6 = 180 km/h; with nitro level 0 at 5 %, 180 × 1.05 = 189.
		Assert.Equal ("Max Speed : 180 Km/h", Text ("myMaxSpeed"));
		Assert.Equal ("Max NOS Speed : 189 Km/h", Text ("myMaxNOSSpeed"));
		Assert.False (Shown ("myBuyBtn") || Shown ("mySelectBtn"));
		Assert.True (Shown ("upgradeEngineBtn"));
		Run ("click handlePrevButton");
		// Prev from car 0 wraps to car 2, which costs 4000 and is not owned, so Buy shows and
		// Upgrade hides.
		Assert.Equal (new[] { "car2" }, Engine.Objects.Where (o => o.name.StartsWith ("car") && o.active).Select (o => o.name));
		Assert.Equal ("price : 4000", Text ("myPriceText"));
		Assert.True (Shown ("myBuyBtn"));
		Assert.False (Shown ("upgradeEngineBtn"));
		Run ("click handleNextButton");
		Assert.True (Shown ("car0", "myRotateObj"));
		Run ("click handleHomeButton");
		Assert.Equal ("homeScene", Engine.Scene);
		Open ("carSelectScene");
		Run ("input Escape 1");
		Assert.Equal ("homeScene", Engine.Scene);
	}

	[Fact]
	public void GarageBuysACarOnlyWithEnoughCoins () {
		Garage (2000);
		Open ("carSelectScene");
		// Car 1 costs 1500: 2000 − 1500 leaves 500, which the file also holds. Car 2 then costs
		// 4000 > 500, so it stays unbought.
		Run ("click handleNextButton", "click handleBuyButton");
		Assert.Equal (1, PlayerPrefs.GetInt ("isCarPurchased1"));
		Assert.Equal (500, PlayerPrefs.GetInt ("myCoins"));
		Assert.Contains ("myCoins\tint\t500", File.ReadAllText ("PlayerPrefs.txt"));
		Run ("click handleNextButton", "click handleBuyButton");
		Assert.Equal (0, PlayerPrefs.GetInt ("isCarPurchased2"));
		Assert.Equal ("$ 500", Text ("myCoinsText"));
	}

	[Fact]
	public void GarageSelectsACarWhoseSpeedsTheRaceUses () {
		Garage (0);
		PlayerPrefs.SetInt ("isCarPurchased1", 1);
		Open ("carSelectScene");
		Run ("click handleNextButton", "click handleSelectButton");
		Assert.Equal (1, PlayerPrefs.GetInt ("mySelectedCar"));
		// 60 is car 1's speed; 63 = 60 × 1.05 at nitro level 0. In the race, 60 × 3.6 = 216 km/h.
		Assert.Equal (60f, PlayerPrefs.GetFloat ("myCurrentmaxSpeed"));
		Assert.Equal (63f, PlayerPrefs.GetFloat ("myCurrentMaxNitroSpeed"));
		Open ("playScene");
		Run ("frames 300");
		Assert.Equal ("Speed : 216 km/h", Text ("mySpeedText"));
		Run ("click handleNitrousDown", "frames 30");
		Assert.Equal ("Speed : 227 km/h", Text ("mySpeedText"));
	}

	[Fact]
	public void GarageUpgradesTheEngineWithEnoughCoins () {
		Garage (1000);
		Open ("carSelectScene");
		Run ("click handleUpgradeEngineBtn");
		// Level 0 to 1 costs 650: 1000 − 650 = 350. The next level costs 1300 > 350, so level and
		// coins stay and the dialog stays open.
		Assert.Equal ("650", Text ("myEnginePriceText", "myEngineUpgradeConf"));
		Assert.Equal ("+ 5 % Acceleration", Text ("myEngineInfoText", "myEngineUpgradeConf"));
		Run ("click handleEngineYesBtn");
		Assert.Equal (1, PlayerPrefs.GetInt ("engineLevel0"));
		Assert.Equal (350, PlayerPrefs.GetInt ("myCoins"));
		Assert.False (Shown ("myEngineUpgradeConf"));
		Run ("click handleUpgradeEngineBtn", "click handleEngineYesBtn");
		Assert.True (Shown ("myEngineUpgradeConf"));
		Assert.Equal ("1300", Text ("myEnginePriceText", "myEngineUpgradeConf"));
		Assert.Equal (1, PlayerPrefs.GetInt ("engineLevel0"));
		Assert.Equal (350, PlayerPrefs.GetInt ("myCoins"));
		Run ("click handleEngineNoBtn");
		Assert.False (Shown ("myEngineUpgradeConf"));
	}

	[Fact]
	public void RaceDrivesScoresAndTakesNitroAndBrake () {
		Open ("playScene");
		Run ("frames 300");
		CarController car = Find ("myCar").GetComponent<CarController> ();
		Assert.Equal ("Speed : 180 km/h", Text ("mySpeedText"));
		Assert.StartsWith ("Score : ", Text ("myScoreText"));
		Assert.Equal ("Health : 1", Text ("myHealthText"));
		Run ("click handleNitrousDown", "frames 10");
		Assert.True (Gauge < 1);
		Assert.True (Shown ("myCarFlame1", "myCar"));
		Assert.Equal (50f, car.maxSpeed);
		// 156 = 120 × 1.3 while nitro is held; maxSpeed stays at 50.
		Assert.Equal (156f, car.maxTorque, 3);
		Run ("click handleNitrousUp");
		float drained = Gauge;
		Run ("frames 10");
		Assert.True (Gauge > drained);
		Assert.False (Shown ("myCarFlame1", "myCar"));
		Run ("click handleBrakeDown", "frames 200");
		Assert.Equal ("Speed : 87 km/h", Text ("mySpeedText"));
		Run ("click handleBrakeUp");
		Assert.Equal (50f, car.maxSpeed);
	}

	[Fact]
	public void TrafficComesInWavesAheadInDistinctLanes () {
		Race ();
		HashSet<GameObject> seen = new HashSet<GameObject> ();
		int waves = 0;
		// Stops after 80 waves, or after 20000 frames if fewer came. A wave is the rivals first
		// seen in one frame; each must sit 250 ahead in a lane of its own, with its tracker
		// holding that lane.
		for (int frame = 0; frame < 20000 && waves < 80; frame++) {
			Run ("frames 1");
			List<GameObject> wave = Rivals.Where (seen.Add).ToList ();
			if (wave.Count > 0) {
				waves++;
				Assert.InRange (wave.Count, 1, 3);
				Assert.Equal (wave.Count, wave.Select (r => r.transform.position.x).Distinct ().Count ());
				foreach (GameObject rival in wave) {
					Assert.Equal (Find ("myCar").transform.position.z + 250, rival.transform.position.z);
					Assert.Contains (rival.transform.position.x, new[] { -4.5f, -1.5f, 1.5f, 4.5f });
					Assert.Equal (rival.transform.position.x, rival.GetComponent<myPosTrackerScript> ().myXPosTrack);
				}
			}
		}
		Assert.Equal (80, waves);
		Assert.Equal (3, seen.Select (r => r.name).Distinct ().Count ());
	}

	[Fact]
	public void CrashesCostHealthOnceEachThenTheGameIsOver () {
		GameObject[] rivals = Traffic (2);
		// Three ahead is inside the 4.5 box length, so this is a crash.
		Beside (rivals[0], 0, 3);
		Run ("frames 1");
		Assert.Equal (0, speedManager.myHealth);
		// Twenty ahead ends the overlap, so coming back to 3 is a new contact with the same rival,
		// which costs no further health.
		Beside (rivals[0], 0, 20);
		Run ("frames 1");
		Beside (rivals[0], 0, 3);
		Run ("frames 1");
		Assert.Equal (0, speedManager.myHealth);
		Assert.Equal (1f, Time.timeScale);
		speedManager.myScore = 250.5f;
		enemyGenerator.myCloseCallCount = 2;
		PlayerPrefs.SetInt ("myCoins", 100);
		// A crash with a second rival at health 0 ends the game. Coins: 250.5 / 100 = 2.505, shown
		// as 3; reward: 2 × 10 = 20; total: 100 + 3 + 20 = 123.
		Beside (rivals[1], 0, 3);
		Run ("frames 1");
		Assert.Equal (0f, Time.timeScale);
		Assert.True (Shown ("gameOverMenu"));
		Assert.Equal ("Score : 250.5", Text ("myScoreText", "gameOverMenu"));
		Assert.Equal ("Coins : 3 (Score/100)", Text ("myCoinsText", "gameOverMenu"));
		Assert.Equal ("Close Over Take : 2", Text ("myCOTText", "gameOverMenu"));
		Assert.Equal ("Reward : 20 (COT*10)", Text ("myRewardText", "gameOverMenu"));
		Assert.Equal ("Total Coins : 123", Text ("myTotalCoins", "gameOverMenu"));
		Assert.Equal (123, PlayerPrefs.GetInt ("myCoins"));
		// Escape is released before resume; after game over the clock stays stopped anyway.
		Run ("input Escape 1", "input Escape 0", "click handleResumeBtnBtn");
		Assert.Equal (0f, Time.timeScale);
	}

	[Fact]
	public void RacePausesResumesAndLeaves () {
		Open ("playScene");
		// Open ran one frame, so the banner is hidden on the fifth frame after loading, not by the
		// fourth.
		Run ("frames 3");
		Assert.DoesNotContain ("ad: banner hidden", output.ToString ());
		Run ("frames 1");
		Assert.Contains ("ad: banner hidden", output.ToString ());
		output.GetStringBuilder ().Clear ();
		Run ("input Escape 1");
		Assert.True (Shown ("mainPauseMenu"));
		Assert.Equal (0f, Time.timeScale);
		Assert.Contains ("ad: interstitial shown", output.ToString ());
		Run ("input Escape 0", "click handleResumeBtnBtn");
		Assert.False (Shown ("mainPauseMenu"));
		Assert.Equal (1f, Time.timeScale);
		// Leaving from the pause menu restores timeScale to 1 for the next scene.
		Run ("click handlePauseBtn", "click handleHomeBtn");
		Assert.Equal ("homeScene", Engine.Scene);
		Assert.Equal (1f, Time.timeScale);
		Open ("playScene");
		Run ("click handlePauseBtn", "click handleReplayBtnBtn");
		Assert.Equal ("playScene", Engine.Scene);
		Assert.False (Shown ("mainPauseMenu"));
		Assert.Equal (1f, Time.timeScale);
		Run ("click handleCameraChanger");
		Assert.Equal (1, PlayerPrefs.GetInt ("cameraIndex"));
	}

	[Fact]
	public void BallRollsAlongTheCameraAndJumps () {
		Open ("ball");
		// With the camera's forward along +x, Vertical rolls the ball on x, and z stays 0.
		Run ("input Vertical 1", "frames 20");
		Vector3 rolled = Find ("ball").transform.position;
		Assert.True (rolled.x > 0.1f);
		Assert.Equal (0f, rolled.z, 3);
		Run ("input Vertical 0", "input Jump 1", "frames 2");
		Assert.True (Find ("ball").transform.position.y > 0.5f);
		Run ("input Jump 0", "frames 100");
		// Ball clamps y to its radius on landing, so exact equality holds.
		Assert.Equal (0.5f, Find ("ball").transform.position.y);
	}
}

public class Rules : Play {

	[Theory]
	[InlineData (7, true)]
	[InlineData (-993, false)]
	public void RatePopupOnEveryEighthPositiveOpen (int opensBefore, bool shown) {
		PlayerPrefs.SetInt ("myAppOpenCount", opensBefore);
		Open ("homeScene");
		Assert.Equal (shown, Shown ("myRatePopup"));
	}

	[Fact]
	public void GarageSpeedsAddEngineThenNitroPercent () {
		Garage (0);
		PlayerPrefs.SetInt ("engineLevel0", 2);
		PlayerPrefs.SetInt ("nitroLevel0", 1);
		Open ("carSelectScene");
		// Engine level 2 adds 10 %: 50 × 1.1 = 55 m/s = 198 km/h. Nitro level 1 adds 10 % to that:
		// 60.5 m/s = 217.8 km/h.
		Assert.Equal ("Max Speed : 198 Km/h", Text ("myMaxSpeed"));
		Assert.Equal ("Max NOS Speed : 217.8 Km/h", Text ("myMaxNOSSpeed"));
		Assert.Equal (55f, garageScript.myCurrentMaxSpeed);
		Assert.Equal (60.5f, garageScript.myCurrentMaxNitroSpeed);
	}

	[Fact]
	public void NitroAndHealthUpgradesPricePerLevelUpToFive () {
		Garage (10000);
		PlayerPrefs.SetInt ("nitroLevel0", 1);
		PlayerPrefs.SetInt ("healthLevel0", 4);
		Open ("carSelectScene");
		Run ("click handleUpgradeNitroBtn");
		// Nitro level 1 to 2 costs 1100 and announces level 2's 15 %; health level 4 to 5 costs
		// 6250. At level 5 the health button hides, and 2650 coins remain.
		Assert.Equal ("1100", Text ("myNitroPriceText", "myNitroUpgradeConf"));
		Assert.Equal ("+ 15 % Acceleration", Text ("myNitroInfoText", "myNitroUpgradeConf"));
		Run ("click handleNitroYesBtn", "click handleUpgradeHealthBtn");
		Assert.Equal ("6250", Text ("myHealthPriceText", "myHealthUpgradeConf"));
		Run ("click handleHealthYesBtn");
		Assert.Equal (2, PlayerPrefs.GetInt ("nitroLevel0"));
		Assert.Equal (5, PlayerPrefs.GetInt ("healthLevel0"));
		Assert.Equal (10000 - 1100 - 6250, PlayerPrefs.GetInt ("myCoins"));
		Assert.False (Shown ("upgradeHealthBtn"));
		Assert.True (Shown ("upgradeNitroBtn"));
	}

	// Speeds in m/s at the band edges: 100, 175 and 250 km/h, then above.
	[Theory]
	[InlineData (27.7f, 0f)]
	[InlineData (48.6f, 0.5f)]
	[InlineData (69.4f, 1f)]
	[InlineData (70f, 1.5f)]
	public void ScorePerFrameFollowsTheSpeedBands (float speed, float perFrame) {
		PlayerPrefs.SetFloat ("myCurrentmaxSpeed", speed);
		Open ("playScene");
		// The car holds the speed its own maxSpeed is set to. 27.7 m/s = 99.72 km/h, 48.6 =
		// 174.96, 69.4 = 249.84 and 70 = 252, so each falls in a different band; ten frames score
		// ten times the per-frame value.
		Find ("myCar").GetComponent<Rigidbody> ().velocity = new Vector3 (0, 0, speed);
		Run ("frames 10");
		Assert.Equal (10 * perFrame, speedManager.myScore);
	}

	[Fact]
	public void NitroGaugeAndHealthFollowTheUpgradeLevels () {
		PlayerPrefs.SetInt ("nitroLevel0", 3);
		PlayerPrefs.SetInt ("healthLevel0", 2);
		Open ("playScene");
		Run ("click handleNitrousDown", "frames 2");
		Assert.Equal (0.986f, Gauge, 5);
		Run ("click handleNitrousUp", "frames 2");
		Assert.Equal (0.98275f, Gauge, 5);
		// Health level 2 starts the race with a health of 3.
		Assert.Equal ("Health : 3", Text ("myHealthText"));
	}

	[Fact]
	public void CloseCallCountsOnceAndShowsFifteenFrames () {
		GameObject rival = Traffic (1)[0];
		// 2.5 sideways is outside the box half-width of 2, so this is a close call, not a crash.
		Beside (rival, 2.5f, 1);
		Run ("frames 1");
		Assert.Equal (1, enemyGenerator.myCloseCallCount);
		Run ("frames 14");
		Assert.Equal (1, enemyGenerator.myCloseCallCount);
		Assert.Equal ("Close Call : 1", Text ("myCloseCallText"));
		// The text showed for frames 1 to 15 and is empty on frame 16.
		Run ("frames 1");
		Assert.Equal ("", Text ("myCloseCallText"));
	}

	[Fact]
	public void CrowdingRivalsAreSpacedAndThoseFarBehindRemoved () {
		GameObject[] rivals = Traffic (3);
		foreach (int front in new[] { 0, 1 }) {
			// Both orders are tried, so speed depends on which rival is in front, not on its
			// index: the front one gets 35 and the one 5 behind gets 25.
			Beside (rivals[front], -6, 100);
			Beside (rivals[1 - front], -5, 95);
			Run ("frames 1");
			Assert.Equal (35f, rivals[front].GetComponent<CarController> ().maxSpeed);
			Assert.Equal (25f, rivals[1 - front].GetComponent<CarController> ().maxSpeed);
		}
		// 17 behind the car is removed; 15 behind is kept.
		Beside (rivals[2], 20, -17);
		Run ("frames 1");
		Assert.DoesNotContain (rivals[2], Engine.Objects);
		Beside (rivals[1], 20, -15);
		Run ("frames 1");
		Assert.Contains (rivals[1], Engine.Objects);
	}

	[Fact]
	public void BodyTiltsTowardASidewaysMoveAndEasesBack () {
		Open ("playScene");
		// One frame after a sideways move of 1, the body is tilted; thirty frames later it is back
		// to nearly identity.
		Run ("steer 1");
		Quaternion tilted = Find ("carBody", "myCar").transform.rotation;
		Assert.True (tilted.y > 0.005f && tilted.z < -0.01f);
		Run ("frames 30");
		Assert.True (Find ("carBody", "myCar").transform.rotation.w > 0.9999f);
	}

	[Fact]
	public void BallWithoutMainCameraWarnsAndUsesWorldDirections () {
		Open ("ballNoCamera");
		Assert.Contains ("no main camera", output.ToString ());
		Run ("input Vertical 1", "frames 20");
		// Without a camera, Vertical moves along world +z, and x stays 0.
		Assert.True (Find ("ball").transform.position.z > 0.1f);
		Assert.Equal (0f, Find ("ball").transform.position.x, 3);
	}
}
