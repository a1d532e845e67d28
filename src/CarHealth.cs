/*
 * Tracks a car's hit points and handles its death. DoDamage lowers hp, resizes the HP bar and
 * shows a damage popup for hits the player lands. When hp reaches zero it switches off the
 * driving, AI and gun scripts, reports the outcome to GameManager, plays the death sound, spawns
 * fire and tells the spawner. Each hit also resets the CarTimeDestroyer idle timer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;

public class CarHealth : MonoBehaviour
{
    public float MaxHP = 100;
    public Image hpBar;
    public bool isPlayer;
    public GameObject fireObject;
    public AudioClip deadSound;

    float hp = 0;
    CarTimeDestroyer dest;
    CarSpawner carSpawner;

    void Start()
    {
        hp = MaxHP;
        if (isPlayer)
        {
            // Only the player's car uses the shared HUD bar; an enemy keeps whatever hpBar was
            // assigned to it, if any.
            hpBar = GameManager.instance.hpBar;
        }
        dest = GetComponent<CarTimeDestroyer>();
    }

    public bool IsAlive()
    {
        return hp > 0;
    }

    public void SetCarSpawner(CarSpawner spawner)
    {
        carSpawner = spawner;
    }

    /// <summary>
    /// This is also called by name through SendMessage in PhysicsExplosion, so renaming it stops
    /// explosion damage without a compile error.
    /// </summary>
    public void DoDamage(CarDamageInfo dmg)
    {
        // A dead car ignores further hits, so the death branch below runs once and a kill is never
        // counted twice.
        if (hp <= 0 || dmg == null)
        {
            return;
        }

        // For example, with MaxHP 100 and hp 100, a 30-damage hit leaves 70 and the bar's x scale
        // becomes 0.7. Overkill clamps to 0.
        hp = Mathf.Clamp(hp - dmg.damage, 0, MaxHP);

        if (hpBar != null)
        {
            hpBar.transform.localScale = new Vector3(hp / MaxHP, 1, 1);
        }

        // A popup appears only for damage the player deals to an enemy.
        if (!isPlayer && dmg.isPlayer)
        {
            GameManager.instance.SetDamageAt(transform.position, dmg.damage);
        }

        if (hp == 0)
        {
            GetComponent<CarController>().enabled = false;
            var ai = GetComponent<CarAIControl>();
            var user = GetComponent<CarUserControl>();
            var wayControl = GetComponent<CarWaypointController>();
            var gun = GetComponent<AIGunFire>();
            if (ai != null)
            {
                ai.enabled = false;
            }
            if (user != null)
            {
                user.enabled = false;
            }
            if (wayControl != null)
            {
                wayControl.enabled = false;
            }
            if (gun != null)
            {
                gun.enabled = false;
            }

            if (isPlayer)
            {
                GameManager.instance.GameOver();
            }
            else if (dmg.isPlayer)
            {
                GameManager.instance.CarDead();
            }
            AudioSource car = gameObject.AddComponent<AudioSource>();
            car.clip = deadSound;
            car.Play();
            Instantiate(fireObject, transform.position, Quaternion.identity, transform);
            if (carSpawner != null)
            {
                carSpawner.OnCarDead();
            }
        }

        // This runs on every hit, so a car that is being hit restarts its 5-second idle window.
        if (dest != null)
        {
            dest.WakeUp();
        }
    }

    /// <summary>
    /// Deals exactly the remaining hp with isPlayer left false, so the car dies without any kill
    /// credit.
    /// </summary>
    public void SelfDestroy()
    {
        DoDamage(new CarDamageInfo() { damage = hp });
    }
}
