// Stand-ins for the engine's standard assets that the scripts in src/ use (CarController, Ball,
// CrossPlatformInput): small working replacements written from their callers, not the assets.
using UnityEngine;

// Drives its car along +z each physics step: the speed moves toward maxSpeed, from below or from
// above, at a rate that grows with maxTorque.
public class CarController : MonoBehaviour {

	public float maxSpeed, maxTorque;

	void FixedUpdate () {
		Rigidbody body = GetComponent<Rigidbody> ();
		Vector3 velocity = body.velocity;
		float change = maxTorque * 0.1f * Time.deltaTime;
		velocity.z = velocity.z < maxSpeed ? System.Math.Min (velocity.z + change, maxSpeed) : System.Math.Max (velocity.z - change, maxSpeed);
		body.velocity = velocity;
	}
}

// Rolls on the ground plane (y = 0): pushed along move; a jump lifts it only from the ground, and
// gravity brings it back.
public class Ball : MonoBehaviour {

	const float radius = 0.5f, movePower = 5, jumpSpeed = 5, gravity = 9.81f;

	public void Move (Vector3 move, bool jump) {
		Rigidbody body = GetComponent<Rigidbody> ();
		Vector3 position = transform.position;
		Vector3 velocity = body.velocity + move * (movePower * Time.deltaTime);
		if (position.y <= radius) {
			position.y = radius;
			velocity.y = jump ? jumpSpeed : 0;
		} else {
			velocity.y -= gravity * Time.deltaTime;
		}
		transform.position = position;
		body.velocity = velocity;
	}
}

// Reads the axes and buttons that the host holds in the engine stand-in's Input.
public static class CrossPlatformInput {

	public static float GetAxis (string name) => Input.Value (name);
	public static bool GetButton (string name) => Input.Value (name) != 0;
}
