/*
 * Applies a single explosion at the end of the frame it was spawned in. It finds every rigidbody
 * within radius, pushes each one once with AddExplosionForce and sends it a DoDamage message with
 * a flat damage value and the IsPlayer flag. CarHealth reads that flag to decide on kill credit
 * and damage popups.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class PhysicsExplosion : MonoBehaviour
{
    public float radius = 2.5f;
    public float force = 100;
    public float damage = 10;

    public bool IsPlayer
    {
        get;
        set;
    }

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        Collider[] hits = Physics.OverlapSphere(transform.position, radius);
        List<Rigidbody> rbs = new List<Rigidbody>();
        foreach (Collider hit in hits)
        {
            // A body with several colliders appears several times in the overlap results; the list
            // ensures it is pushed and damaged only once.
            if (hit.attachedRigidbody != null && !rbs.Contains(hit.attachedRigidbody))
            {
                rbs.Add(hit.attachedRigidbody);
                hit.attachedRigidbody.AddExplosionForce(force, transform.position, radius);
                // Every body in range gets the same damage whatever its distance; bodies without a
                // DoDamage receiver ignore the message.
                hit.attachedRigidbody.SendMessage("DoDamage", new CarDamageInfo() { damage = damage, isPlayer = IsPlayer }, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
