/*
 * Spawns enemy cars ahead of the player's car in up to three distinct lanes, keeps them in a list,
 * and each frame counts close calls, separates cars that bunch up in one lane and destroys cars
 * left behind. Spawning is paced by distance: Update compares the player's z with the z saved at
 * the last spawn check and calls GenerateEnemyCars once the gap exceeds a re-rolled interval. The
 * close-call total is a static field, shared by every instance, and is reset in Start.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class enemyGenerator:MonoBehaviour {

	public GameObject[] myEnemyCars;                   
	public Transform myCarPos;
	public Text myCloseCallText;

	/// <summary>
	/// Live enemy cars, in spawn order; Update removes and destroys an entry once it is more than
	/// 16 units behind the player.
	/// </summary>
	ArrayList myEnemyObjects = new ArrayList();           
	
	int myCount;
	/// <summary>
	/// Player z at the last spawn check; Update measures the distance travelled since then against
	/// myGenerationInterval.
	/// </summary>
	float lastCarPos;
	/// <summary>
	/// Lane x positions; spawning picks indexes 0 to 3, so it needs at least four entries.
	/// </summary>
	public float[] myArr;
	public static int myCloseCallCount;
	/// <summary>
	/// Frames left to show the close-call text; Update decrements it and clears the text once it
	/// reaches zero or below.
	/// </summary>
	int myCotDuration;

	/// <summary>
	/// Cumulative thresholds for a roll of 0 to 99: below 50 spawns one car (50%), 50 to 79 spawns
	/// two (30%), 80 and up spawns three (20%).
	/// </summary>
	float myOneCarLimit = 50;
	float myTwoCarsLimit = 80;
	float myThreeCarsLimit = 100;

	int myGenerationInterval = 20;



	/// <summary>
	/// Spawning is skipped while the list holds this many cars or more; Start sets 10 and Update
	/// re-rolls it to 14 to 19 every 200 frames.
	/// </summary>
	private int myMaxNumberOfEnemy = 10;

	
	void Start () {
		myMaxNumberOfEnemy = 10;
		myCount = 0;
		myCotDuration = 0;
		myCloseCallCount = 0;
		myGenerationInterval = 20;
		lastCarPos = myCarPos.position.z;
	}






	/// <summary>
	/// Each spawned car gets a random prefab, a lane x from myArr, y 1.8 and z 250 ahead of the
	/// player, its lane x copied into myPosTrackerScript.myXPosTrack, a random top speed and
	/// torque, and layer 7, and is then added to the list.
	/// </summary>
	void GenerateEnemyCars()
	{


		float myCurrentPercentage = Random.Range (0, 100);

		if (myCurrentPercentage < myOneCarLimit ) {
			GameObject myEnemyCar0 = (GameObject)Instantiate (myEnemyCars[Random.Range (0, myEnemyCars.Length)]);
			myEnemyCar0.transform.position = new Vector3 (myArr[Random.Range(0, 4)], 1.8f, myCarPos.position.z + 250);
			myEnemyCar0.GetComponent<myPosTrackerScript> ().myXPosTrack = myEnemyCar0.transform.position.x;
			// Integer Random.Range excludes its max, so a single car gets speed 25 to 49 and
			// torque 30 to 34.
			myEnemyCar0.GetComponent<CarController> ().maxSpeed = Random.Range (25, 50);
			myEnemyCar0.GetComponent<CarController> ().maxTorque = Random.Range (30, 35);
			myEnemyCar0.layer = 7;
			myEnemyObjects.Add (myEnemyCar0);
	   
		}
		else if(myCurrentPercentage < myTwoCarsLimit) {
			int myCurrent1Num = Random.Range (0, 4);

			GameObject myEnemyCar0 = (GameObject)Instantiate (myEnemyCars[Random.Range (0, myEnemyCars.Length)]);
			myEnemyCar0.transform.position = new Vector3 (myArr[myCurrent1Num], 1.8f, myCarPos.position.z + 250);
			myEnemyCar0.GetComponent<myPosTrackerScript> ().myXPosTrack = myEnemyCar0.transform.position.x;
			// Two-car groups get a faster, narrower band (speed 45 to 49) than three-car groups
			// (40 to 44).
			myEnemyCar0.GetComponent<CarController> ().maxSpeed = Random.Range (45,50);
			myEnemyCar0.GetComponent<CarController> ().maxTorque = Random.Range (33,35);
			myEnemyCar0.layer = 7;
			myEnemyObjects.Add (myEnemyCar0);

			// Re-rolls until the second lane differs from the first, so two cars never share a
			// lane.
			int myCurrent2Num = myCurrent1Num;
			while (true) {
				if (myCurrent2Num != myCurrent1Num) {
					break;
				}
				myCurrent2Num = Random.Range (0, 4);
			}
			GameObject myEnemyCar1 = (GameObject)Instantiate (myEnemyCars[Random.Range (0, myEnemyCars.Length)]);
			myEnemyCar1.transform.position = new Vector3 (myArr[myCurrent2Num], 1.8f, myCarPos.position.z + 250);
			myEnemyCar1.GetComponent<myPosTrackerScript> ().myXPosTrack = myEnemyCar1.transform.position.x;
			myEnemyCar1.GetComponent<CarController> ().maxSpeed = Random.Range (45,50);
			myEnemyCar1.GetComponent<CarController> ().maxTorque = Random.Range (33,35);
			myEnemyCar1.layer = 7;
			myEnemyObjects.Add (myEnemyCar1);
		}
		else {
			int myCurrent1Num = Random.Range (0, 4);

			GameObject myEnemyCar0 = (GameObject)Instantiate (myEnemyCars[Random.Range (0, myEnemyCars.Length)]);
			myEnemyCar0.transform.position = new Vector3 (myArr[myCurrent1Num], 1.8f, myCarPos.position.z + 250);
			myEnemyCar0.GetComponent<myPosTrackerScript> ().myXPosTrack = myEnemyCar0.transform.position.x;
			myEnemyCar0.GetComponent<CarController> ().maxSpeed = Random.Range (40,45);
			myEnemyCar0.GetComponent<CarController> ().maxTorque = Random.Range (30,32);
			myEnemyCar0.layer = 7;
			myEnemyObjects.Add (myEnemyCar0);

			int myCurrent2Num = myCurrent1Num;
			while (true) {
				if (myCurrent2Num != myCurrent1Num) {
					break;
				}
				myCurrent2Num = Random.Range (0, 4);
			}
			GameObject myEnemyCar1 = (GameObject)Instantiate (myEnemyCars[Random.Range (0, myEnemyCars.Length)]);
			myEnemyCar1.transform.position = new Vector3 (myArr[myCurrent2Num], 1.8f, myCarPos.position.z + 250);
			myEnemyCar1.GetComponent<myPosTrackerScript> ().myXPosTrack = myEnemyCar1.transform.position.x;
			myEnemyCar1.GetComponent<CarController> ().maxSpeed = Random.Range (40,45);
			myEnemyCar1.GetComponent<CarController> ().maxTorque = Random.Range (30,32);
			myEnemyCar1.layer = 7;

			myEnemyObjects.Add (myEnemyCar1);

			// The third lane must differ from both others, leaving two of the four lanes valid on
			// each roll.
			int myCurrent3Num = myCurrent1Num;
			while (true) {
				if (myCurrent3Num != myCurrent1Num && myCurrent3Num != myCurrent2Num) {
					break;
				}
				myCurrent3Num = Random.Range (0, 4);
			}



			GameObject myEnemyCar2 = (GameObject)Instantiate (myEnemyCars[Random.Range (0, myEnemyCars.Length)]);
			myEnemyCar2.transform.position = new Vector3 (myArr[myCurrent3Num], 1.8f, myCarPos.position.z + 250);
			myEnemyCar2.GetComponent<myPosTrackerScript> ().myXPosTrack = myEnemyCar2.transform.position.x;
			myEnemyCar2.GetComponent<CarController> ().maxSpeed = Random.Range (40,45);
			myEnemyCar2.GetComponent<CarController> ().maxTorque = Random.Range (30,32);
			myEnemyCar2.layer = 7;
			myEnemyObjects.Add (myEnemyCar2);
		}


	}

	// Update is called once per frame
	void Update () {
		myCount += 1;

		// Every 200 frames the counter resets and the spawn cap is re-rolled to 14 to 19.
		if (myCount % 200 == 0) {
			myCount = 0;
			myMaxNumberOfEnemy = Random.Range (14, 20);
		}



		// Example: with lastCarPos 100 and interval 20, a check fires once the player passes z
		// 120; the interval is then re-rolled to 40 to 99 and the mark moves even when the cap
		// blocked spawning.
		if (myCarPos.position.z - lastCarPos > myGenerationInterval) {

			if(myEnemyObjects.Count < myMaxNumberOfEnemy){
				GenerateEnemyCars();
			}
			myGenerationInterval = Random.Range (40,100);

			lastCarPos = myCarPos.position.z;
		}


		myCotDuration -= 1;
		if (myCotDuration <= 0) {
			myCloseCallText.GetComponent<Text> ().text = string.Empty;
		}

		for (int i = 0; i < myEnemyObjects.Count; i++) {
			GameObject myCurrentEnemy = myEnemyObjects [i] as GameObject;



			// Close call: the enemy is within 2 units of the player along z and under 2.7 along x;
			// retagging it to enemyCOTCounted makes each enemy count at most once, and the text
			// then shows for 15 frames.
			if (myCarPos.transform.position.z < myCurrentEnemy.transform.position.z + 2 ) {

				if (myCarPos.transform.position.z > myCurrentEnemy.transform.position.z - 2 ) {


					if(Mathf.Abs(myCarPos.transform.position.x - myCurrentEnemy.transform.position.x) <2.7 && myCurrentEnemy.tag == "enemySpawned" )
					{
						myCurrentEnemy.tag = "enemyCOTCounted";
						myCloseCallCount += 1;
						myCotDuration = 15;
						myCloseCallText.GetComponent<Text>().text = "Close Call : "+myCloseCallCount;
					}

	

				}
			}





			// Pairs closer than 3 in x and 9 in z are treated as sharing a lane and pulled apart:
			// the one further ahead gets speed 35 and torque 40, the one behind 25 and 30. Each
			// pair is visited in both orders with the same result.
			for (int j = 0; j < myEnemyObjects.Count; j++) {
				if(i != j){
					GameObject myCurrentEnemyToBeAct = myEnemyObjects [j] as GameObject;


					if(Mathf.Abs(myCurrentEnemy.transform.position.x - myCurrentEnemyToBeAct.transform.position.x) < 3){

						if(Mathf.Abs(myCurrentEnemy.transform.position.z - myCurrentEnemyToBeAct.transform.position.z) < 9){

							if(myCurrentEnemy.transform.position.z > myCurrentEnemyToBeAct.transform.position.z){
								myCurrentEnemy.GetComponent<CarController>().maxSpeed = 35;
								myCurrentEnemy.GetComponent<CarController>().maxTorque = 40;
								myCurrentEnemyToBeAct.GetComponent<CarController>().maxSpeed=25;
								myCurrentEnemyToBeAct.GetComponent<CarController>().maxTorque = 30;
							}else{
								myCurrentEnemy.GetComponent<CarController>().maxSpeed = 25;
								myCurrentEnemy.GetComponent<CarController>().maxTorque = 30;
								myCurrentEnemyToBeAct.GetComponent<CarController>().maxSpeed=35;
								myCurrentEnemyToBeAct.GetComponent<CarController>().maxTorque = 40;
							}
						}
					}
				}
			}


			// Enemies still ahead of the player and not yet counted as a close call have their
			// rotation reset to identity every frame.
			if (myCurrentEnemy.transform.position.z > myCarPos.position.z) {

				if(myCurrentEnemy.tag == "enemySpawned")
				myCurrentEnemy.transform.rotation = Quaternion.identity;
			}else{
				 // Stepping i back after RemoveAt keeps the element that shifts into slot i from
				 // being skipped.
				 if(myCurrentEnemy.transform.position.z < myCarPos.position.z - 16)
				{
					myEnemyObjects.RemoveAt(i);
					i--;
					Destroy(myCurrentEnemy);
				}
			}
		}




	}
}
