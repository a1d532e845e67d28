/*
 * Orbits the camera around RotateTarget while the left mouse button is held. Each frame it turns
 * by horizontal mouse movement times cameraRotateSpeed degrees about the target's up axis.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    /// <summary>
    /// Set on press and cleared on release, so the orbit runs only between those two events.
    /// </summary>
    bool MouseClick;
    public Transform RotateTarget;
    public float cameraRotateSpeed = 5f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            MouseClick = true;
        }

        if (Input.GetMouseButtonUp(0))
        {
            MouseClick = false;
        }

        if (MouseClick)
        {
            transform.RotateAround(RotateTarget.position, RotateTarget.up, Input.GetAxis("Mouse X") * cameraRotateSpeed);
        }
    }
}
