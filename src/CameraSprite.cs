/*
 * Keeps an object turned along the camera's line of sight and scales it with its distance from the
 * camera.
 */
using UnityEngine;

public class CameraSprite : MonoBehaviour
{
    Transform camera;

    void Start()
    {
        camera= GameManager.instance.camera;
    }

    void Update()
    {
        float distance = (camera.transform.position - transform.position).magnitude;
        // The scale grows 0.01 per unit of distance: at 50 units the scale is 0.5 on every axis.
        transform.localScale = Vector3.one * distance * 0.01f;
        transform.rotation = Quaternion.LookRotation(transform.position - camera.transform.position);
    }
}
