/*
 * Kills a car that has stopped moving. Every 5 seconds it compares the current position with the
 * one saved at the previous check and self-destroys the car if it moved less than minDistance.
 * CarHealth calls WakeUp on each hit, which pushes the next check back.
 */
using UnityEngine;

public class CarTimeDestroyer : MonoBehaviour
{
    public bool isStaying
    {
        get
        {
            // The threshold is minDistance/20, 0.005 units by default, measured from the position
            // saved at the last 5-second check.
            return Vector3.Distance(oldPos, transform.position) < minDistance / 20;
        }
    }

    public float minDistance = 0.1f;

    Vector3 oldPos;
    float oldTime;

    void Start()
    {
        oldTime = Time.time;
        oldPos = transform.position;
    }

    void Update()
    {
        if (Time.time - oldTime > 5.0f)
        {
            oldTime = Time.time;
            if (Vector3.Distance(oldPos, transform.position) < minDistance)
            {
                GetComponent<CarHealth>().SelfDestroy();
                // Disabling stops further checks, so SelfDestroy runs only once.
                enabled = false;
            }
            oldPos = transform.position;
        }
    }

    public void WakeUp()
    {
        // Only the timer restarts; the saved position is kept, so the next check compares against
        // the old spot.
        oldTime = Time.time;
    }
}
