/*
 * Turns a car into an AI-driven enemy. SwitchToAi scales the car, removes the player input and
 * gun-aiming scripts, and enables the AI driving, waypoint, idle-check, AI gun and booster
 * scripts. It marks the car's health as non-player and attaches a child trigger sphere that
 * carries AIRadiusTrigger. CarSpawner calls it on every enemy right after instantiating it.
 */
using UnityStandardAssets.Vehicles.Car;
using UnityEngine;

public class AiUserSwitcher : MonoBehaviour
{
    public float aiTriggerRadius = 47;

    /// <summary>
    /// Multiplies the current scale, so each extra call to SwitchToAi grows the car again.
    /// </summary>
    public float aiScaller = 1;

    public void SwitchToAi()
    {
        transform.localScale *= aiScaller;

        this.DestroyScript<CarUserControl>();
        this.DestroyScript<GunFire>();
        this.DestroyScript<GunLook>();
        this.EnableScript<CarAIControl>();
        this.EnableScript<CarWaypointController>();
        this.EnableScript<CarTimeDestroyer>();
        this.EnableScript<AIGunFire>();
        this.EnableScript<AiCarBooster>();
        // Passing false turns CarController off rather than on.
        this.EnableScript<CarController>(false);
        GetComponent<CarHealth>().isPlayer = false;

        GameObject area = new GameObject("EnemiesRadius");
        area.transform.SetParent(transform);
        // The kinematic body lets the trigger sphere follow the car without being simulated, and
        // makes it a separate body from the car's own rigidbody.
        area.AddComponent<Rigidbody>().isKinematic = true;
        var coll = area.AddComponent<SphereCollider>();
        coll.isTrigger = true;
        coll.radius = aiTriggerRadius;
        area.AddComponent<AIRadiusTrigger>();
        // Moving the sphere onto Ignore Raycast stops the wide trigger from catching raycasts
        // aimed at the car.
        area.layer = LayerMask.NameToLayer("Ignore Raycast");
        // SetParent keeps the world position by default, and a new GameObject starts at the world
        // origin, so the sphere has to be re-centred on the car.
        area.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// A missing component is skipped quietly; the cast to UnityEngine.Object lets the
    /// destroyed-object null check apply to a generic T.
    /// </summary>
    void DestroyScript<T>()
    {
        var scr = GetComponent<T>();
        if (scr as Object != null)
        {
            Destroy(scr as Object);
        }
    }

    /// <summary>
    /// Only components that are MonoBehaviours can be toggled; anything missing or of another kind
    /// is ignored.
    /// </summary>
    void EnableScript<T>(bool enable = true)
    {
        var scr = GetComponent<T>();
        if (scr as MonoBehaviour != null)
        {
            (scr as MonoBehaviour).enabled = enable;
        }
    }
}
