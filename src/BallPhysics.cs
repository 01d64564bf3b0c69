/*
 * Wraps the ball's Rigidbody, fetched in Awake, and sets or clears its velocity.
 */
using UnityEngine;

public class BallPhysics : MonoBehaviour
{
    private Rigidbody rigidbody;
    public Rigidbody Rigid
    {
        get
        {
            return rigidbody;
        }
    }

	void Awake()
	{
	    rigidbody = GetComponent<Rigidbody>();
	}

    public void SetKinematic(bool isKinematic)
    {
        rigidbody.isKinematic = isKinematic;
    }

    /// <summary>
    /// Launches the ball straight up at 60 units per second. Like the Vector3 overload, it does
    /// nothing while the body is kinematic, whereas ResetVelocity always zeroes the velocity.
    /// </summary>
    public void SetVelocity()
    {
        if (!rigidbody.isKinematic)
        {
            rigidbody.velocity = Vector3.up * 60;
        }
    }

    public void ResetVelocity()
    {
        rigidbody.velocity = Vector3.zero;
    }

    public void SetVelocity(Vector3 speed)
    {
        if (!rigidbody.isKinematic)
        {
            rigidbody.velocity = speed;
        }
    }
}
