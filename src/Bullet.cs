/*
 * Flies a projectile by overwriting its velocity each physics step until a collision or maxTime
 * seconds pass. Stop then halts it and spawns an explosion carrying its IsPlayer flag.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
    public bool IsPlayer { get; set; }

    public float speed = 10;
    public float maxTime = 100;
    public GameObject explosion;

    Rigidbody rigidbody;
    float start;
    /// <summary>
    /// Set by Stop, so a collision and the timeout cannot both run it.
    /// </summary>
    bool death;

    // Use this for initialization
    void Start ()
    {
        start = Time.time;
        rigidbody = GetComponent<Rigidbody>();
    }
	
	
	void FixedUpdate ()
    {
        if (!death)
        {
            // Velocity is forward*deltaTime*speed*10; with speed 10 and a 0.02 s step, that is 2
            // units per second.
            rigidbody.velocity = transform.forward * Time.deltaTime * speed * 10;
            if (Time.time - start > maxTime)
                Stop();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (!death)
            Stop();
    }

    // Stops the flying bullet, stops the particle system and enables gravity
    public void Stop()
    {
        death = true;
        if (GetComponentInChildren<ParticleSystem>())
        {
            ParticleSystem.EmissionModule em = GetComponentInChildren<ParticleSystem>().emission;
            em.enabled = false;
        }

        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.useGravity = true;

        // Destroy takes effect after the frame, so the explosion below still uses this position.
        Destroy(gameObject);
        var go = Instantiate(explosion, transform.position, Quaternion.identity);
        if (go.GetComponent<PhysicsExplosion>() != null)
            go.GetComponent<PhysicsExplosion>().IsPlayer = IsPlayer;
    }
}
