/*
 * Stores each car prefab's unlock threshold, which MainMenu reads, and caches SkinManagment's
 * singleton in Start.
 */
using UnityEngine;

public class SkinManager : MonoBehaviour
{
    public int minKills = 0;
    SkinManagment managment;

    void Start()
    {
        managment = SkinManagment.instance;
    }
}
