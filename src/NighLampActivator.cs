/*
 * Turns on the night lamps in Start when TimeController's static night flag, which is set in
 * Awake, is true.
 */
using UnityEngine;

public class NighLampActivator : MonoBehaviour
{
    public GameObject nightLamps;

    private void Start()
    {
        if (TimeController.IsNight)
        {
            nightLamps.SetActive(true);
        }
    }
}
