/*
 * Toggles physics slow motion with keys 1 and 2 and copies the inspector night flag into a static
 * that other scripts read.
 */
using UnityEngine;

public class TimeController : MonoBehaviour
{
    public static bool IsNight;

    public bool isNight = false;
    bool isFourthTime = false;
    bool isOn = false;

    private void Awake()
    {
        IsNight = isNight;
    }

    void Update()
    {
        // Both keys flip the same isOn flag, so pressing 1 and then 2 turns slow motion off
        // instead of switching between the modes.
        if (Input.GetKeyDown("1"))
        {
            isOn = !isOn;
            isFourthTime = true;
            SwitchTime();
        }
        if (Input.GetKeyDown("2"))
        {
            isOn = !isOn;
            isFourthTime = false;
            SwitchTime();
        }
    }

    void SwitchTime()
    {
        if (isOn)
        {
            if (isFourthTime)
            {
                // The physics step shrinks in proportion to the time scale: 0.02 × 0.25 = 0.005
                // and 0.02 × 0.5 = 0.01. This keeps the number of physics steps per real second at
                // 50.
                Time.fixedDeltaTime = 0.005f;
                Time.timeScale = 0.25f;
            } else
            {
                Time.timeScale = 0.5f;
                Time.fixedDeltaTime = 0.01f;
            }
        }
        else
        {
            Time.timeScale = 1.0f;
            Time.fixedDeltaTime = 0.02f;
        }
    }

    void OnGUI()
    {
        if (isOn)
        {
            // The label area covers the rightmost quarter of the screen; the <b> tags rely on the
            // label style's rich text support.
            GUILayout.BeginArea(new Rect(Screen.width * 0.75f, 0, Screen.width * 0.25f, Screen.height));
            if(isFourthTime)
                GUILayout.Label("<b>Physics 4x slow-mo</b>");
            else
                GUILayout.Label("<b>Physics 2x slow-mo</b>");
            GUILayout.EndArea();
        }

    }
}
