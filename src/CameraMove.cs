using System.Collections;
using UnityEngine;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.Vehicles.Car;
using UnityEngine.UI;

/// <summary>
/// Follows target from above at height zoom. At minZoom it switches to a third-person free-look
/// view. Static fields let other scripts read the aim.
/// </summary>
public class CameraMove : MonoBehaviour
{
    /// <summary>
    /// The world point under the mouse, or ahead of the camera in third person. It is refreshed at
    /// the end of each frame and keeps its last value when the ray hits nothing.
    /// </summary>
    public static Vector3 mousePoint;
    /// <summary>
    /// Updated only while in third-person mode.
    /// </summary>
    public static Vector3 lookDir;
    public static bool tpsMode;
    public static CameraMove instance;

    public Transform target;
    public FreeLookCam freeLookCam;
    public Image crosshair;

    // Change these textures to yours
    public Texture2D crosshairTexture;
    public Texture2D cursorTexture;

    public float speed = 10;
    public float minDistance = 0.2f;

    public GameObject camPosPrefab;

    public float zoom = 18;
    public float minZoom = 2;
    public float maxZoom = 20;

    private Camera cam;
    private LookatTarget lookatTarget;

    private ProtectCameraFromWallClip wallProtect;

    /// <summary>
    /// True while top-down mode is set up. A mismatch with the zoom triggers the one-time mode
    /// switch.
    /// </summary>
    private bool oldMode;

    // Debug parameters for moving the gunfire to camera aim
    private bool showCamPos;
    private Transform camPosTransform;

    void Start() {
        instance = this;
        cam = GetComponent<Camera>();
        lookatTarget = GetComponent<LookatTarget>();
        freeLookCam.enabled = false;

        wallProtect = freeLookCam.GetComponent<ProtectCameraFromWallClip>();
        if (wallProtect != null)
            wallProtect.enabled = false;

        // oldMode starts opposite to the starting view, so the first FixedUpdate always runs that
        // view's setup.
        if (zoom == minZoom)
            oldMode = true;

        StartCoroutine(CalcGunPos());
    }

    /// <summary>
    /// Scrolling up lowers zoom: an axis value of 0.1 moves it by 1. Clamp returns exactly minZoom,
    /// which the equality test in FixedUpdate relies on.
    /// </summary>
    void Update()
    {
        // Changes zoom
        zoom = Mathf.Clamp(
            zoom + Input.GetAxis("Mouse ScrollWheel") * -10,
            minZoom,
            maxZoom);

        // Activates the camera position sphere for setting the correct transform to the gun pose
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            // Key 3 toggles a marker that follows mousePoint, used to place the gun pose.
            showCamPos = !showCamPos;
            if (showCamPos)
                camPosTransform = Instantiate(camPosPrefab).transform;
            else
                Destroy(camPosTransform.gameObject);
        }

        if (showCamPos)
            camPosTransform.position = mousePoint;
    }

    void FixedUpdate()
    {
        if (target != null)
        {
            // Deactivate every camera tracker and cursor behavior if game has ended
            if (GameManager.gameEnded)
            {
                // Frees the cursor and switches off every camera tracker. Disabling this component
                // stops all further updates.
                Cursor.lockState = CursorLockMode.None;
                freeLookCam.enabled = false;
                lookatTarget.enabled = false;
                if (wallProtect != null)
                    wallProtect.enabled = false;
                Cursor.SetCursor(null, Vector2.zero, CursorMode.ForceSoftware);
                enabled = false;
                return;
            }

            // The target position increases in 'y' depending on zoom
            Vector3 tpos = new Vector3(target.position.x, zoom, target.position.z);
            // Calculates distance for knowing when to update the position, so it doesn't feel too brusque
            float distance = Vector3.Distance(transform.position, tpos);

            // When is max zoom in, it activates the tpsMode for translating the aim to third person shooter
            // and look directly to the player intead of the gun aimed to mouse
            if (zoom == minZoom)
            {
                if (oldMode)
                {
                    oldMode = false;
                    tpsMode = true;
                    // Detaching keeps this camera's world pose while freeLookCam moves.
                    // Reattaching with worldPositionStays true keeps it again.
                    Transform oldParent = transform.parent;
                    transform.SetParent(null);                    
                    freeLookCam.transform.position = target.position;
                    transform.SetParent(oldParent, true);

                    lookatTarget.enabled = false;
                    freeLookCam.enabled = true;
                    if (wallProtect != null)
                        wallProtect.enabled = true;
                    UpdCursor();
                }

                // Eases to 4 units behind the parent. The factor is speed*10*deltaTime, e.g.
                // 10*10*0.02 = 2, which Slerp clamps to 1, so with the defaults the move completes
                // in one step.
                transform.localPosition = Vector3.Slerp(transform.localPosition,
                    new Vector3(0, 0, -4),
                    Time.deltaTime * speed * 10);
                transform.localRotation = Quaternion.Slerp(transform.localRotation,
                    Quaternion.identity,
                    Time.deltaTime * speed * 10);

                // lookDir is written only here, in third person.
                lookDir = transform.forward;

            } else
            {
                // When is mouse aim mode darkens the crosshair
                // deactivates the walls protection (it avoid the TPS camera to get near the player)
                // look free component (for TPS moving)
                // and restaure parent local transform
                if (!oldMode)
                {
                    tpsMode = false;
                    oldMode = true;
                    lookatTarget.enabled = true;
                    freeLookCam.enabled = false;
                    if (wallProtect != null)
                        wallProtect.enabled = false;
                    Transform oldParent = transform.parent;
                    // The parent's rotation is reset first, so the pose kept on reattach sits
                    // under an unrotated parent.
                    oldParent.rotation = Quaternion.identity;
                    transform.SetParent(null);
                    freeLookCam.transform.rotation = Quaternion.identity;
                    transform.SetParent(oldParent, true);
                    UpdCursor();
                }

                // The camera translates relative to the distance of the target position
                // so it feels like it has inertia
                transform.position = Vector3.Slerp(transform.position,
                    tpos,
                    Time.deltaTime * speed * Mathf.Clamp01(distance / minDistance));
            }
        }
        else
        {
            // If there's no target, then it means the player has not been initialized
            // this will set as the player
            if (SkinManagment.player != null)
                target = SkinManagment.player.transform;
        }
    }

    // Calculates the position of the target in screen space that
    // which we can know where the mouse aim the target in 3D world at the end of the frame (just where the scren is rendered)
    IEnumerator CalcGunPos()
    {
        // Runs for the component's lifetime, sampling after rendering each frame.
        while (Application.isPlaying && cam != null)
        {
            yield return new WaitForEndOfFrame();

            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            // In third person the cursor is locked, so the aim follows the camera's forward
            // instead, starting one unit ahead.
            if (tpsMode)
                ray = new Ray(transform.position + transform.forward, transform.forward);
            RaycastHit hit;
            // No distance limit. On a miss, mousePoint keeps its previous value.
            if (Physics.Raycast(ray, out hit))
            {
                mousePoint = hit.point;
            }
        }
    }

    public void UpdCursor()
    {
        if (tpsMode)
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            // The hotspot is the texture centre, e.g. (16, 16) for a 32x32 cursor.
            if (cursorTexture != null)
                Cursor.SetCursor(cursorTexture,
                    new Vector2(cursorTexture.width / 2, cursorTexture.height / 2),
                    CursorMode.Auto);
            Cursor.lockState = CursorLockMode.None;
        }

        // The UI crosshair shows only in third person, and the system cursor only in top-down.
        crosshair.enabled = tpsMode;
        Cursor.visible = !tpsMode;

        print(tpsMode +" "+crosshair.enabled);
    }
}
