using UnityEngine;
using UnityStandardAssets.Vehicles.Car;

/// <summary>
/// Pushes an AI car forward while it tries to drive but CarTimeDestroyer reports it staying, so a
/// stalled car gets going before it self-destroys.
/// </summary>
public class AiCarBooster : MonoBehaviour
{
    public float force = 5000;

    CarTimeDestroyer destroyer;
    CarAIControl aiControl;
    Rigidbody rb;

    void Start()
    {
        destroyer = GetComponent<CarTimeDestroyer>();
        aiControl = GetComponent<CarAIControl>();
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        // A car waiting for its next waypoint, or a dead one (its AI is off), is not pushed.
        if (destroyer.isStaying && aiControl.enabled && aiControl.IsDriving)
        {
            rb.AddForce(transform.forward * force);
        }
    }
}
