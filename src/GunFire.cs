using UnityEngine;

/// <summary>
/// Player gun: fires while the left mouse button is held, at most once per rate seconds.
/// </summary>
public class GunFire : MonoBehaviour {
	public Transform gunPose;
	public GameObject bullet;

	public AudioClip[] sounds;
    private AudioSource src;

    public float rate = 0.1f;
    public float audioMaxDistance = 40;

    private float oldFire;

    // Use this for initialization
    void Start ()
    {
        // Fully 3D sound up to audioMaxDistance. The value is read only in Start.
        src = gameObject.AddComponent<AudioSource>();
        src.spatialBlend = 1;
        src.rolloffMode = AudioRolloffMode.Custom;
        src.minDistance = 0.1f;
        src.maxDistance = audioMaxDistance;
    }
	
    // Checks for mouse fire button
	void Update ()
    {
        // Firing is checked before gameEnded, and disabling takes effect from the next frame.
        if (Input.GetMouseButton(0))
            Fire();

        // Deactivate gun fire in case the game is ended
        if (GameManager.gameEnded)
            enabled = false;
    }

    // Instantiate a new bullet with the correct transformation
	void Fire()
	{
        // oldFire starts at 0, so the first shot can go once Time.time exceeds rate.
        if (Time.time - oldFire > rate && gunPose != null)
        {
            if (sounds != null && sounds.Length > 0 && src != null)
            {
                src.clip = sounds[Random.Range(0, sounds.Length)];
                src.Play();
            }

            oldFire = Time.time;
            GameObject go = Instantiate(bullet, gunPose.transform.position, gunPose.transform.rotation);
            // Marks the bullet as player-owned, which Bullet passes on to its explosion.
            if (go.GetComponent<Bullet>())
                go.GetComponent<Bullet>().IsPlayer = true;

            // New bullet doesn't collide with the car owner
            if (go.GetComponent<Collider>())
            {
                // Includes colliders on all children of the car.
                Collider[] col = GetComponentsInChildren<Collider>();
                foreach (Collider c in col)
                    Physics.IgnoreCollision(c, go.GetComponent<Collider>());
            }
        }
	}
}
