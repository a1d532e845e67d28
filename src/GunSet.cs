/*
 * Holds a gun's fire rate, bullet prefab and sound clips.
 */
using UnityEngine;

public class GunSet : MonoBehaviour {
    public float rate;
    public GameObject bullet;
    public AudioClip[] sounds;
}
