using UnityEngine;
using UnityEngine.SceneManagement;

public class FlyingPlatformMovement : MonoBehaviour
{
    // constant for platform speed; speed = 1
    const float speedConstant = 1.0f;

    // referencePoints for the platform specified in scene text file
    Vector3[] referencePoints;

    // the index of referencePoints we currently heading toward
    // goToIndex >= 0
    int goToIndex;

    // the time that we should arrive at the reference point
    float arrivalTime;

    // reference to platform's RigidBody component
    Rigidbody rigidbody;

	// Use this for initialization
	void Start ()
	{
	    // load referencePoints from scene file
        referencePoints = ResourceManager.LoadFlyingPlatformData(SceneManager.GetActiveScene().name, name);

	    // if there is no reference point, disable this script
        if (referencePoints.Length == 0)
        {
            // Stops Update from running, which would otherwise index into an empty array.
            enabled = false;
            return;
        }


	    // get reference to RigidBody component
        rigidbody = GetComponent<Rigidbody>();

	    // goToIndex starts at 0
	    goToIndex = 0;

	    // this platform is expected to arrive at this time
	    arrivalTime = Time.time;

	    // start moving
	    ChangeMovementTarget();
    }
	
	// Update is called once per frame
	void Update ()
	{
	    // if it is time to go to new target, change target
	    if (Time.time > arrivalTime)
	    {
            // Update runs once per frame and moves to at most one new target per frame. Any
            // overshoot is corrected by snapping to the waypoint.
            ChangeMovementTarget();
	    }
	}

    // move platform to new target
    void ChangeMovementTarget()
    {
        // set object position to previous target
        transform.position = referencePoints[goToIndex];

        // goal is the next target
        Vector3 goal = referencePoints[(goToIndex + 1) % referencePoints.Length];

        // get platform velocity from its distance to the next target
        Vector3 difference = goal - referencePoints[goToIndex];
        // Unit direction times speed. Two consecutive equal waypoints give a zero magnitude, and
        // the platform then stays still until the next frame.
        rigidbody.velocity = difference.magnitude > 0 ? difference/difference.magnitude*speedConstant : Vector3.zero;

        // calculate arrival time
        arrivalTime += difference.magnitude/speedConstant;

        // update goToIndex
        goToIndex = (goToIndex + 1)%referencePoints.Length;
    }
}
