using System;
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour
{
    // direction we're heading toward
    [SerializeField]
    private Vector3 movementDirection;

    // rotation per second is 2 radians; rotation constant is 2
    private const float RotationConstant = 2;

    // acceleration constant is 10
    private const float AccelerationConstant = 10;

    // max speed is 8
    private const float MaxVelocityConstant = 8;

    // max height = v^2/2g = 8^2/2/10 = 3
    // jump constant is 8
    private const float JumpConstant = 8;

    // prevent multi-jumping
    private const float JumpDelay = 0.1f;

    // keyboard input
    const KeyCode KeyClockwise = KeyCode.RightArrow,
                  KeyCounterclockwise = KeyCode.LeftArrow,
                  KeyAccelerate = KeyCode.UpArrow,
                  KeyDecelerate = KeyCode.DownArrow,
                  KeyJump = KeyCode.Space;

    // keep track of colliding objects
    private Dictionary<string, Collision> activeCollisions = new Dictionary<string, Collision>();

    // track camera rig
    [SerializeField]
    private Transform cameraTransform;

    // fields
    private Rigidbody rigidbody;
    private float lastJump;

	// Use this for initialization
	void Start ()
	{
        // get rigidbody reference
        rigidbody = GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // RightArrow decrements, so that a positive angle in Rotate turns left.
	    int rotationDirection = 0;
        if (Input.GetKey(KeyClockwise)) rotationDirection--;
	    if (Input.GetKey(KeyCounterclockwise)) rotationDirection++;
	    Rotate(rotationDirection);

        // get acceleration direction from keyboard input
	    int accelerationDirection = 0;
	    if (Input.GetKey(KeyAccelerate)) accelerationDirection++;
	    if (Input.GetKey(KeyDecelerate)) accelerationDirection--;
        // The input is scaled here, and Accelerate multiplies by deltaTime, giving 10 units/s²
        // while a key is held.
        Accelerate(AccelerationConstant*accelerationDirection);

        // calculate jump direction and jump if space input exists
	    if (Input.GetKey(KeyJump))
	    {
            Jump();
	    }

        // align camera perspective
        SetCameraRigTransform();
    }

    // rotate heading direction
    void Rotate(int direction)
    {
        // if there is a rotation input
        if (direction != 0)
        {
            // rotate the current heading direction
            float angle = Time.deltaTime * RotationConstant * direction;
            float x = movementDirection[0];
            float z = movementDirection[2];
            // A standard 2D rotation on the x-z plane. The y component is dropped, so the heading
            // stays horizontal. Its length is kept, and it scales both acceleration and the camera
            // offset.
            float new_x = (float) Math.Cos(angle) * x - (float) Math.Sin(angle) * z;
            float new_z = (float) Math.Sin(angle) * x + (float) Math.Cos(angle) * z;
            movementDirection = new Vector3(new_x, 0, new_z);
        }
    }

    // accelerate heading direction
    void Accelerate(float accelerationSpeed)
    {
        // if there is an acceleration input
        if (accelerationSpeed != 0)
        {
            // increase speed towards the heading direction
            float velocity = Time.deltaTime*accelerationSpeed;
            Vector3 delta = movementDirection*velocity;
            rigidbody.velocity += delta;
        }

        // get current speed
        var v = rigidbody.velocity;
        // Only horizontal speed is limited, so jumping and falling are unaffected.
        var dist = (float)Math.Sqrt(v[0] * v[0] + v[2] * v[2]);

        // if speed exceeds maximum amount, scale down
        if (dist > MaxVelocityConstant)
        {
            // Scales x and z together to keep the direction. For example, a horizontal speed of 10
            // is scaled by 0.8 down to 8.
            v.Scale(new Vector3(MaxVelocityConstant / dist, 1, MaxVelocityConstant / dist));
        }

        // apply scaled velocity
        rigidbody.velocity = v;
    }

    // on collision enter, add active collider
    void OnCollisionEnter(Collision collision)
    {
        // Keyed by collider name, so two touching colliders with the same name share one entry.
        activeCollisions[collision.collider.name] = collision;
    }

    // when collision exists, update collider info
    void OnCollisionStay(Collision collision)
    {
        activeCollisions[collision.collider.name] = collision;
    }

    // on collision exit, remove the collider
    void OnCollisionExit(Collision collision)
    {
        activeCollisions.Remove(collision.collider.name);
    }

    // find the collision with biggest y component in it's normal vector
    // return the normal vector
    private Vector3 GetJumpDirection()
    {
        // Starts at zero, so only normals with a positive y are chosen. Walls and ceilings
        // therefore never allow a jump.
        Vector3 btmNormal = Vector3.zero;
        foreach (var collision in activeCollisions.Values)
        {
            foreach (var contact in collision.contacts)
            {
                Vector3 normal = contact.normal;
                // Compares the y component only, so the steepest-upward normal wins even when it
                // is tilted.
                if (normal[1] > btmNormal[1])
                {
                    btmNormal = normal;
                }
            }
        }
        return btmNormal;
    }

    // find the best direction to jump and jump
    void Jump()
    {
        // get current time
        float currentTime = Time.time;

        // if there is enough delay from last jump
        if (currentTime - lastJump > JumpDelay)
        {
            // update last jump time
            lastJump = currentTime;

            // get jump direction
            Vector3 btmNormal = GetJumpDirection();

            // if there is a valid normal vector, jump by applying JumpConstant to it's direction
            if (btmNormal != Vector3.zero)
            {
                // The normal is unit length, so this adds a speed of 8. From rest on flat ground,
                // that reaches about 3.2 units with gravity at 9.81.
                Vector3 jumpVelocity = btmNormal*JumpConstant;
                // The jump is added to the current velocity, so an upward speed the player already
                // has adds to the jump.
                rigidbody.velocity += jumpVelocity;
            }
        }
    }

    // make the camera always stay behind the player's perspective
    void SetCameraRigTransform()
    {
        // Places the camera 5 heading lengths behind the player and 2 units above.
        cameraTransform.position = transform.position - movementDirection*5 + new Vector3(0, 2, 0);
        
        // Atan2(x, z) gives the yaw from +z toward +x. This is converted to degrees for Euler,
        // with a fixed downward pitch of 2 degrees.
        float angle = (float) Math.Atan2(movementDirection[0], movementDirection[2]);
        cameraTransform.rotation = Quaternion.Euler(new Vector3(2, (float) (angle*180/Math.PI), 0));
    }
}
