/*
 * Turns a gun toward one target picked from an enemy list and fires rate-limited, spread-out
 * bullets once it is nearly aligned. AddEnemy and RemoveEnemy maintain the list and current
 * target. Update slerps the gun each frame; with no target, it takes the first list entry,
 * dropping destroyed entries one per frame. Fire uses the oldFire timestamp to enforce the rate.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIGunFire : MonoBehaviour {
    public Transform gunTransform;
	public Transform gunPose;
    public GameObject bullet;

    private Transform target;

	public AudioClip[] sounds;
    private AudioSource src;

    public float rate = 0.1f;
    private float oldFire;

    public float rotationSpeed = 10f;
    public float fireSpread = 5;
    public float audioMaxDistance = 40;

    private List<GameObject> enemies = new List<GameObject>();

    void Start() {
        src = gameObject.AddComponent<AudioSource>();
        src.spatialBlend = 1;
        src.rolloffMode = AudioRolloffMode.Custom;
        src.minDistance = 0.1f;
        src.maxDistance = audioMaxDistance;
    }

    // Update is called once per frame
    void Update () {
        if (target != null)
        {
            Vector3 pos = target.position;
            if (pos != Vector3.zero && gunTransform != null)
            {
                Vector3 dir = pos - gunTransform.position;
                Quaternion look = Quaternion.LookRotation(dir);
                // The Euler offset turns the gun so its -right axis, checked below, points along
                // dir.
                look = look * Quaternion.Euler(-90, 90, 0);
                gunTransform.rotation = Quaternion.Slerp(
                    gunTransform.rotation,
                    look,
                    Time.deltaTime * rotationSpeed);

                float deg = Vector3.Angle(dir, -gunTransform.right);

                // Fires only within 10 degrees of the target, and Fire still gates on rate.
                if (deg < 10)
                    Fire();
            }
        } else if (enemies.Count > 0)
        {
            if (enemies[0] == null)
                enemies.RemoveAt(0);
            else
                target = enemies[0].transform;
		}
	}

    private float Spread()
    {
        // Uniform in [-fireSpread, fireSpread]; with 5, each axis deviates up to 5 degrees.
        return Random.Range(-1f, 1f) * fireSpread;
    }
	
	void Fire()
	{
        // With rate 0.1, shots come at most about ten per second.
        if (Time.time - oldFire > rate && gunPose != null)
        {
            if (sounds != null && sounds.Length > 0 && src != null) {
                src.clip = sounds[Random.Range(0, sounds.Length)];
                src.Play();
            }

            oldFire = Time.time;
            GameObject go = Instantiate(bullet, gunPose.transform.position, gunPose.transform.rotation * Quaternion.Euler(Spread(), Spread(), 0));
            // The new bullet ignores every collider under this object, so it cannot hit its own
            // shooter.
            Collider[] col = GetComponentsInChildren<Collider>();
            foreach (Collider c in col)
                Physics.IgnoreCollision(c, go.GetComponent<Collider>());
        }
	}

    public void AddEnemy(GameObject e)
    {
        if (e == null)
            return;

        enemies.Add(e);
        if (target == null)
            target = e.transform;
    }

    public void RemoveEnemy(GameObject e)
    {
        if (e == null)
            return;

        if (target != null && target == e.transform)
            target = null;

        // Remove drops only the first occurrence, so an enemy added twice stays listed once.
        enemies.Remove(e);
    }
}
