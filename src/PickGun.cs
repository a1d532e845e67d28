/*
 * Runs a floating weapon pickup. It spins and bobs in Update. When a rigidbody with a GunSwitcher
 * enters its trigger and SwitchGun accepts the gun index, it hides its children for 30 seconds,
 * and Update then shows them again.
 */
using UnityEngine;

public class PickGun : MonoBehaviour
{
    public int gun = 0;
    public float rotateSpeed = 1;
    public float flyingAmplitude = 1;
    public float flySpeed = 1;

    /// <summary>
    /// Time at which the pickup reappears; 0 means it is visible now.
    /// </summary>
    float showTime;
    Vector3 startPos;
    bool active;

    // Use this for initialization
    void Start()
    {
        active = true;
        startPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(0, Time.deltaTime * rotateSpeed, 0);
        // Bobbing is relative to the spawn position: with amplitude 1, y moves between start-1 and
        // start+1.
        transform.position = startPos + new Vector3(0, Mathf.Cos(Time.time * flySpeed) * flyingAmplitude, 0);

        // The showTime > 0 test skips pickups that are already visible.
        if (showTime > 0 && showTime < Time.time)
        {
            SetActive(true);
        }
    }

    void SetActive(bool b)
    {
        if (!b)
        {
            showTime = Time.time + 30.0f;
        }
        else
        {
            showTime = 0.0f;
        }
        active = b;
        foreach (Transform tr in transform)
        {
            tr.gameObject.SetActive(b);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // A hidden pickup ignores triggers even though its collider is still active.
        if (!active)
        {
            return;
        }
        var rb = other.attachedRigidbody;
        if (rb != null)
        {
            var switcher = rb.GetComponent<GunSwitcher>();
            if (switcher != null && switcher.SwitchGun(gun))
            {
                SetActive(false);
            }
        }
    }
}
