using UnityEngine;

/// <summary>
/// Stores the x position a rival car was given when it was spawned.
/// </summary>
public class myPosTrackerScript : MonoBehaviour {

	public float myXPosTrack;


	// Use this for initialization
	void Start () {
	
	}
	

}
