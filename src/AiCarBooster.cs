using UnityEngine;

/// <summary>
/// Pushes a living AI car forward while CarTimeDestroyer reports it staying, so a stalled car gets
/// going before it self-destroys.
/// </summary>
public class AiCarBooster : MonoBehaviour
{
    public float force = 5000;

    CarTimeDestroyer destroyer;
    CarHealth health;
    Rigidbody rb;

    void Start()
    {
        destroyer = GetComponent<CarTimeDestroyer>();
        health = GetComponent<CarHealth>();
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        if (destroyer != null && destroyer.isStaying && health.IsAlive())
        {
            rb.AddForce(transform.forward * force);
        }
    }
}
