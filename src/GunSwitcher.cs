using UnityEngine;

/// <summary>
/// Keeps at most one gun instance under gunPos and points the fire and aim components at it.
/// </summary>
public class GunSwitcher : MonoBehaviour {
    public Transform gunPos;
    public int gunSkin;
    public AudioClip pickGun;

    private GameObject currGun;

    // Use this for initialization
    void Start ()
    {
        // Instantiate the gun using the specified skin
        SwitchGun(gunSkin);

	}

    // Instantiate a new gun using data from the GunSet component and plugin,
    // on the fire component(Gunfire for player and AIGunFire for enemy), the correct settings for rate, sounds, bullets
    // with the corrrect position relative to the gun, and makes the gun aims at mouse point or
    // looks to forward if it's AI
    public bool SwitchGun(int i)
    {
        // If it's the same skin and its gun is on the car don't do anything
        if (i == gunSkin && currGun != null)
            return false;

        // Removes previous gun
        if (currGun != null)
            Destroy(currGun);

        // Stores selected gun skin and instantiate it with proper fire sound
        gunSkin = i;
        // A negative index only removes the gun. The fire components keep their previous settings.
        if (i < 0)
            return true;

        GameObject gunObj = SkinManagment.instance.GetGun(i);
        // Parented to gunPos so the gun follows the car.
        currGun = Instantiate(gunObj, gunPos.position, gunPos.rotation, gunPos);
        // The gun prefab needs a "GunPivot" child with its own "BulletPos" child.
        Transform gunPivot = currGun.transform.Find("GunPivot");
        // GunSet is optional. Without it the fire components keep their old bullet, rate and
        // sounds.
        GunSet gunset = currGun.GetComponent<GunSet>();

        // Sets GunLook rotating component for making gun look where mouse points
        if (GetComponent<GunLook>() != null)
            GetComponent<GunLook>().gunTransform = gunPivot;

        // Sets fire component(only for player)
        if (GetComponent<GunFire>() != null)
        {
            var gf = GetComponent<GunFire>();
            gf.gunPose = gunPivot.Find("BulletPos");

            if (gunset != null)
            {
                gf.bullet = gunset.bullet;
                gf.rate = gunset.rate;
                gf.sounds = gunset.sounds;
            }
        }

        // Sets fire component(only for AI)
        if (GetComponent<AIGunFire>() != null)
        {
            var aigf = GetComponent<AIGunFire>();
            aigf.gunTransform = gunPivot;
            aigf.gunPose = gunPivot.Find("BulletPos");

            if (gunset != null)
            {
                aigf.bullet = gunset.bullet;
                aigf.rate = gunset.rate;
                aigf.sounds = gunset.sounds;
            }
        }

        if (GetComponent<AudioSource>())
            GetComponent<AudioSource>().PlayOneShot(pickGun);

        // Returns true whenever the skin changed, including removal.
        return true;
    }
}
