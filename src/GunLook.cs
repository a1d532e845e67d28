using UnityEngine;

/// <summary>
/// Player gun aim: turns gunTransform toward the point under the mouse each frame. GunSwitcher sets
/// gunTransform to the gun's pivot.
/// </summary>
public class GunLook : MonoBehaviour
{
    public Transform gunTransform;

    void Update()
    {
        if (gunTransform == null)
            return;

        Vector3 dir = CameraMove.mousePoint - gunTransform.position;
        if (dir == Vector3.zero)
            return;

        // Same model offset as AIGunFire: the barrel lies along the pivot's -right, so bullets from
        // BulletPos fly at the mouse point.
        gunTransform.rotation = Quaternion.LookRotation(dir) * Quaternion.Euler(-90, 90, 0);
    }
}
