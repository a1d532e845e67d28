/*
 * Trigger volume under an AI car that feeds the parent's AIGunFire. Living CarHealth bodies
 * outside its own hierarchy are added on entry and removed on exit.
 */
using UnityEngine;

public class AIRadiusTrigger : MonoBehaviour {
    private AIGunFire fire;

    // Use this for initialization
    void Start ()
    {
        fire = GetComponentInParent<AIGunFire>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (fire != null && 
            !other.transform.IsChildOf(transform.parent) &&
            other.attachedRigidbody != null)
        {
            CarHealth ch = other.attachedRigidbody.GetComponent<CarHealth>();
            if (ch != null && ch.IsAlive())
                fire.AddEnemy(other.attachedRigidbody.gameObject);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (fire != null &&
            !other.transform.IsChildOf(transform.parent) &&
            other.attachedRigidbody != null &&
            other.attachedRigidbody.GetComponent<CarHealth>() != null)
        {
            // Exit skips the IsAlive check, so cars that died inside the radius still get removed.
            fire.RemoveEnemy(other.attachedRigidbody.gameObject);
        }
    }
}
