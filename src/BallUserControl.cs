using UnityEngine;

/// <summary>
/// Reads input each frame and hands the resulting move and jump to the Ball in FixedUpdate, so
/// input polling and physics each run at their own rate.
/// </summary>
public class BallUserControl : MonoBehaviour
{
    private Ball ball;                          // Reference to the ball controller.
    private Vector3 move;
    private Transform cam;                      // A reference to the main camera in the scenes transform
    private Vector3 camForward;                 // The current forward direction of the camera
    private bool jump;

    private void Awake()
    {
        // Set up the reference.
        ball = GetComponent<Ball>();

        // get the transform of the main camera
        if (Camera.main != null)
        {
            cam = Camera.main.transform;
        }
        else
        {
            Debug.LogWarning(
                "Warning: no main camera found. Ball needs a Camera tagged \"MainCamera\", for camera-relative controls.");
        }
    }


    private void Update()
    {
        // Get the axis and jump input.
        jump = CrossPlatformInput.GetButton("Jump");
        float h = CrossPlatformInput.GetAxis("Horizontal");
        float v = CrossPlatformInput.GetAxis("Vertical");

        // calculate move direction
        if (cam != null)
        {
            // calculate camera relative direction to move:
            camForward = Vector3.Scale(cam.forward, new Vector3(1, 0, 1)).normalized;
            // Normalizing gives full speed on diagonals and on partial stick input alike; with no
            // input the vector stays zero.
            move = (v*camForward + h*cam.right).normalized;
        }
        else
        {
            // we use world-relative directions in the case of no main camera
            move = (v*Vector3.forward + h*Vector3.right).normalized;
        }
    }


    /// <summary>
    /// The Ball is moved here, in the physics step, using the last values Update stored.
    /// </summary>
    private void FixedUpdate()
    {
        // Call the Move function of the ball controller
        ball.Move(move, jump);
    }
}
