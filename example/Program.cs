// The start: a console host that does the game engine's part for the scripts in src/. It builds
// each scene's objects in code (Scenes), runs frames through the engine stand-in, reads commands
// from standard input and prints the screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the console loop: one frame before the first print, so that every behaviour's Awake and
/// Start have filled the screen, then one command per input line until end of input or a line that
/// trims to quit.
/// </summary>
public static class Host {

	public static void Main (string[] args) {
		Scenes.Register ();
		// The optional first argument must be one of the names that Scenes.Register gives; without
		// one, the home scene opens.
		Engine.Load (args.Length > 0 ? args[0] : "homeScene");
		Engine.Frame ();
		Print ();
		string line;
		while ((line = Console.ReadLine ()) != null && line.Trim () != "quit") {
			Run (line);
			Print ();
		}
	}

	// Each command ends with one frame, so that the screen shows what it did; `frames N` runs N.
	public static void Run (string line) {
		// Empty entries are dropped, so extra spaces are harmless; an empty line gives an empty
		// array, and word[0] then throws IndexOutOfRangeException, which prints the usage line
		// below.
		string[] word = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		int frames = 1;
		try {
			switch (word[0]) {
			case "click":
				Click (word[1]);
				break;
			case "input":
				// The value is parsed in the invariant culture, so "0.5" works in any locale;
				// Input.Hold marks the name as newly pressed only when it goes from zero to
				// nonzero.
				Input.Hold (word[1], float.Parse (word[2], CultureInfo.InvariantCulture));
				break;
			case "steer":
				(Scenes.Player ?? throw new FormatException ()).transform.position += new Vector3 (float.Parse (word[1], CultureInfo.InvariantCulture), 0, 0);
				break;
			case "frames":
				// The count replaces the default single frame; frames 0 or a negative count runs
				// none.
				frames = int.Parse (word[1]);
				break;
			default:
				throw new FormatException ();
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
			Console.WriteLine ("commands: click HANDLER, input NAME VALUE, steer DX (in the race), frames N, quit");
			// Returning here skips the frame loop, so a mistyped command leaves the game
			// untouched.
			return;
		}
		for (int i = 0; i < frames; i++) {
			Engine.Frame ();
		}
	}

	// Calls the handler that a button shown in the current scene is wired to.
	static void Click (string handler) {
		// On a list of tuples FirstOrDefault gives a tuple with a null button when nothing
		// matches. Only buttons whose whole parent chain is active count, so a button inside a
		// hidden dialog cannot be clicked. A handler wired to several buttons, such as
		// handleHomeBtn in both race menus, reaches the first one shown.
		var wired = Scenes.Buttons.FirstOrDefault (b => b.handler == handler && b.button.activeInHierarchy);
		if (wired.button == null) {
			Console.WriteLine ("no button shown for " + handler);
			return;
		}
		// The handler is looked up by name as a public method on the script's type and is invoked
		// with no arguments.
		wired.script.GetType ().GetMethod (handler).Invoke (wired.script, null);
	}

	public static void Print () {
		// The header names the current scene and marks a stopped clock, the state that pause and
		// game over leave.
		Console.WriteLine ("== " + Engine.Scene + (Time.timeScale == 0 ? " (time stopped)" : ""));
		// Only root objects start a branch; Print (o, indent) reaches children by recursion, so no
		// object is printed twice.
		foreach (GameObject o in Engine.Objects.Where (o => o.transform.parent == null)) {
			Print (o, "  ");
		}
	}

	/// <summary>
	/// An inactive object is skipped together with its whole subtree, which matches
	/// activeInHierarchy.
	/// </summary>
	static void Print (GameObject o, string indent) {
		if (!o.active) {
			return;
		}
		string line = indent + o.name;
		// A button with two handlers, such as nitrousBtn with its down and up handlers, lists
		// both.
		string[] handlers = Scenes.Buttons.Where (b => b.button == o).Select (b => b.handler).ToArray ();
		if (handlers.Length > 0) {
			line += " [click " + string.Join (", ", handlers) + "]";
		}
		if (o.GetComponent<Text> () != null) {
			line += ": " + o.GetComponent<Text> ().text;
		}
		if (o.GetComponent<Slider> () != null) {
			line += ": " + o.GetComponent<Slider> ().value.ToString ("0.000", CultureInfo.InvariantCulture);
		}
		if (o.GetComponent<Rigidbody> () != null) {
			line += " at " + o.transform.position + ", velocity " + o.GetComponent<Rigidbody> ().velocity;
		}
		// Only rotations that differ from identity are printed. For example, Euler (4, 0, 0) has w
		// = cos 2° ≈ 0.99939, so it shows.
		if (o.transform.rotation.w < 0.99999f) {
			line += ", rotation " + o.transform.rotation;
		}
		Console.WriteLine (line);
		// Children are found by scanning every object, so siblings print in creation order.
		foreach (GameObject child in Engine.Objects.Where (c => c.transform.parent == o.transform)) {
			Print (child, indent + "  ");
		}
	}
}

// The scenes, built in code as the engine would load them: each object is named after the field
// it fills, and the scripts' public fields are wired as a scene would wire them.
public static class Scenes {

	/// <summary>
	/// Each entry pairs a button object with the script and handler name that a click calls. A
	/// button appears once per handler. Scene empties the list before each build.
	/// </summary>
	public static readonly List<(GameObject button, MonoBehaviour script, string handler)> Buttons = new List<(GameObject, MonoBehaviour, string)> ();
	/// <summary>
	/// The race car, which steer moves; it is null in every other scene.
	/// </summary>
	public static GameObject Player;

	public static void Register () {
		Engine.Register ("homeScene", Scene (Home));
		Engine.Register ("carSelectScene", Scene (Garage));
		Engine.Register ("playScene", Scene (Race));
		Engine.Register ("ball", Scene (() => BallSetUp (true)));
		Engine.Register ("ballNoCamera", Scene (() => BallSetUp (false)));
	}

	/// <summary>
	/// Wraps each builder so that the buttons and the player of the previous scene are dropped
	/// before the new one is built. Engine.Load has already cleared the objects by then.
	/// </summary>
	static Action Scene (Action build) => () => {
		Buttons.Clear ();
		Player = null;
		build ();
	};

	/// <summary>
	/// The GameObject constructor adds the object to Engine.Objects. A null parent makes it a root.
	/// </summary>
	static GameObject Make (string name, GameObject parent = null, bool active = true) {
		GameObject o = new GameObject (name) { active = active };
		o.transform.parent = parent?.transform;
		return o;
	}

	static Text Label (string name, GameObject parent = null) => Make (name, parent).AddComponent<Text> ();

	/// <summary>
	/// A button carries no component: clicks go only through the Buttons list, by handler name.
	/// </summary>
	static GameObject Button (string name, MonoBehaviour script, GameObject parent, params string[] handlers) {
		GameObject button = Make (name, parent);
		foreach (string handler in handlers) {
			Buttons.Add ((button, script, handler));
		}
		return button;
	}

	/// <summary>
	/// The object is named after the script type and holds one instance of it.
	/// </summary>
	static T Script<T> () where T : Component, new() => Make (typeof (T).Name).AddComponent<T> ();

	static void Home () {
		homePageUIScript home = Script<homePageUIScript> ();
		home.myInfoScreen = Make ("myInfoScreen", null, false);
		home.myRatePopup = Make ("myRatePopup", null, false);
		Button ("playButton", home, null, "handlePlayButton");
		Button ("garageButton", home, null, "handleGarageBtn");
		Button ("moreButton", home, null, "handleMoreBtn");
		Button ("infoButton", home, null, "handleInfoBtn");
		// The close, rate and later buttons are children of dialogs that start hidden, so they can
		// be clicked only while their dialog shows.
		Button ("closeButton", home, home.myInfoScreen, "handleInfoScreen");
		Button ("rateButton", home, home.myRatePopup, "handleRateBtn");
		Button ("laterButton", home, home.myRatePopup, "handleLaterButton");
	}

	static void Garage () {
		garageScript garage = Script<garageScript> ();
		garageUIManagerScript ui = Script<garageUIManagerScript> ();
		garage.myRotateObj = Make ("myRotateObj");
		// The cars are parented to myRotateObj, so hiding or showing them is per child.
		garage.myCars = new[] { Make ("car0", garage.myRotateObj), Make ("car1", garage.myRotateObj), Make ("car2", garage.myRotateObj) };
		// Indexed by car number: car 0 costs 0 and drives 50, the default that the tests read as
		// 180 km/h.
		garage.myPriceArr = new[] { 0, 1500, 4000 };
		garage.mySpeedArr = new[] { 50, 60, 70 };
		// Percent per level 0 to 5, as the upgrade dialogs announce them.
		garage.myEngineLevelSpeedUpgrade = new[] { 0, 5, 10, 15, 20, 25 };
		garage.myNitroLevelSpeedUpgrade = new[] { 5, 10, 15, 20, 25, 30 };
		garage.myMenuBtn = Button ("myMenuBtn", ui, null, "handleHomeButton");
		garage.myPrevBtn = Button ("myPrevBtn", ui, null, "handlePrevButton");
		garage.myNextBtn = Button ("myNextBtn", ui, null, "handleNextButton");
		garage.myBuyBtn = Button ("myBuyBtn", ui, null, "handleBuyButton");
		garage.mySelectBtn = Button ("mySelectBtn", ui, null, "handleSelectButton");
		garage.myPriceText = Label ("myPriceText").gameObject;
		garage.myPriceTextDummy = Label ("myPriceTextDummy").gameObject;
		garage.myCoinsText = Label ("myCoinsText").gameObject;
		garage.myCoinsTextDummy = Label ("myCoinsTextDummy").gameObject;
		garage.myMaxSpeed = Label ("myMaxSpeed");
		garage.myMaxSpeed1 = Label ("myMaxSpeed1");
		garage.myMaxNOSSpeed = Label ("myMaxNOSSpeed");
		garage.myMaxNOSSpeed1 = Label ("myMaxNOSSpeed1");
		garage.upgradeEngineBtn = Button ("upgradeEngineBtn", ui, null, "handleUpgradeEngineBtn");
		garage.upgradeNitroBtn = Button ("upgradeNitroBtn", ui, null, "handleUpgradeNitroBtn");
		garage.upgradeHealthBtn = Button ("upgradeHealthBtn", ui, null, "handleUpgradeHealthBtn");
		ui.myEngineUpgradeConf = Dialog (ui, "Engine");
		ui.myEnginePriceText = Label ("myEnginePriceText", ui.myEngineUpgradeConf);
		ui.myEngineInfoText = Label ("myEngineInfoText", ui.myEngineUpgradeConf);
		ui.myNitroUpgradeConf = Dialog (ui, "Nitro");
		ui.myNitroPriceText = Label ("myNitroPriceText", ui.myNitroUpgradeConf);
		ui.myNitroInfoText = Label ("myNitroInfoText", ui.myNitroUpgradeConf);
		ui.myHealthUpgradeConf = Dialog (ui, "Health");
		ui.myHealthPriceText = Label ("myHealthPriceText", ui.myHealthUpgradeConf);
	}

	// An upgrade confirmation, hidden until its upgrade button opens it.
	static GameObject Dialog (garageUIManagerScript ui, string upgrade) {
		// Names are built from the upgrade. For example, "Engine" gives the dialog
		// myEngineUpgradeConf and the handlers handleEngineYesBtn and handleEngineNoBtn.
		GameObject dialog = Make ("my" + upgrade + "UpgradeConf", null, false);
		Button ("yesButton", ui, dialog, "handle" + upgrade + "YesBtn");
		Button ("noButton", ui, dialog, "handle" + upgrade + "NoBtn");
		return dialog;
	}

	static void Race () {
		GameObject car = Player = Make ("myCar");
		// x 1.5 is one of the lane positions in traffic.myArr.
		car.transform.position = new Vector3 (1.5f, 1, 0);
		car.AddComponent<Rigidbody> ();
		CarController controller = car.AddComponent<CarController> ();
		controller.maxSpeed = 50;
		controller.maxTorque = 120;
		// The body is tagged so that it can be found by tag rather than through a field.
		Make ("carBody", car).tag = "carBodyToRotate";

		myLerpScript lerp = car.AddComponent<myLerpScript> ();
		lerp.myCarPos = car.transform;
		lerp.myStraightRot = Make ("myStraightRot").transform;
		lerp.myBrakePos = Make ("myBrakePos").transform;
		lerp.myBrakePos.rotation = Quaternion.Euler (4, 0, 0);
		lerp.gameOverMenu = Make ("gameOverMenu", null, false);
		lerp.myScoreText = Label ("myScoreText", lerp.gameOverMenu);
		lerp.myCoinsText = Label ("myCoinsText", lerp.gameOverMenu);
		lerp.myCOTText = Label ("myCOTText", lerp.gameOverMenu);
		lerp.myRewardText = Label ("myRewardText", lerp.gameOverMenu);
		lerp.myTotalCoins = Label ("myTotalCoins", lerp.gameOverMenu);

		playSceneUIManagerScript ui = Script<playSceneUIManagerScript> ();
		ui.mainPauseMenu = Make ("mainPauseMenu", null, false);
		// Both menus get home and replay buttons with the same handlers; Click picks whichever is
		// shown.
		foreach (GameObject menu in new[] { ui.mainPauseMenu, lerp.gameOverMenu }) {
			Button ("homeButton", ui, menu, "handleHomeBtn");
			Button ("replayButton", ui, menu, "handleReplayBtnBtn");
		}
		Button ("resumeButton", ui, ui.mainPauseMenu, "handleResumeBtnBtn");
		Button ("pauseButton", ui, null, "handlePauseBtn");
		Button ("cameraButton", ui, null, "handleCameraChanger");

		speedManager speed = Script<speedManager> ();
		speed.myCar = car;
		// One button with two handlers stands for press and release of a held button.
		speed.nitrousBtn = Button ("nitrousBtn", ui, null, "handleNitrousDown", "handleNitrousUp");
		speed.brakeBtn = Button ("brakeBtn", ui, null, "handleBrakeDown", "handleBrakeUp");
		speed.myCarFlame1 = Make ("myCarFlame1", car, false);
		speed.myCarFlame2 = Make ("myCarFlame2", car, false);
		speed.mySpeedText = Label ("mySpeedText").gameObject;
		speed.myScoreText = Label ("myScoreText").gameObject;
		speed.myHealthText = Label ("myHealthText").gameObject;
		speed.myNosSlider = Make ("myNosSlider");
		speed.myNosSlider.AddComponent<Slider> ();

		enemyGenerator traffic = Script<enemyGenerator> ();
		traffic.myCarPos = car.transform;
		traffic.myCloseCallText = Label ("myCloseCallText");
		traffic.myArr = new[] { -4.5f, -1.5f, 1.5f, 4.5f };
		traffic.myEnemyCars = new[] { Rival ("rivalCar0"), Rival ("rivalCar1"), Rival ("rivalCar2") };
	}

	// A rival prefab: kept out of the scene until enemyGenerator instantiates it.
	static GameObject Rival (string name) {
		GameObject rival = Make (name);
		rival.tag = "enemySpawned";
		rival.AddComponent<Rigidbody> ();
		rival.AddComponent<CarController> ();
		rival.AddComponent<myPosTrackerScript> ();
		// Taken out of the scene, the prefab never updates or collides; only its instantiated
		// copies join Engine.Objects.
		Engine.Objects.Remove (rival);
		return rival;
	}

	// BallUserControl is on no scene of the game: a ball, and a main camera looking along +x.
	static void BallSetUp (bool withCamera) {
		GameObject ball = Make ("ball");
		// y 0.5 equals Ball's radius, so the ball starts resting on the ground.
		ball.transform.position = new Vector3 (0, 0.5f, 0);
		ball.AddComponent<Rigidbody> ();
		ball.AddComponent<Ball> ();
		ball.AddComponent<BallUserControl> ();
		if (withCamera) {
			GameObject camera = Make ("mainCamera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera> ();
			// A yaw of 90° turns the camera's forward to +x, so a Vertical input rolls the ball
			// along x.
			camera.transform.rotation = Quaternion.Euler (20, 90, 0);
		}
	}
}
