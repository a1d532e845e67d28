/*
 * Holds the car, wheel and gun prefab lists for a level. In Awake it places the player car chosen
 * in the menu at a spawn point taken from CarSpawner. The singleton and the player car are exposed
 * through statics.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinManagment : MonoBehaviour
{
    public static SkinManagment instance;

    public static GameObject player;

    public List<GameObject> carSets;
    public List<Mesh> wheelSets;
    public List<GameObject> gunSets;

    public CarSpawner spawnPos;
    public int playerCarSkin;

    public GameObject GetCar(int i)
    {
        // An index out of range returns null instead of throwing: with 3 cars, GetCar(3) returns
        // null.
        if (carSets == null || carSets.Count <= i || i < 0)
        {
            return null;
        }
        return carSets[i];
    }

    public Mesh GetWheel(int i)
    {
        if (wheelSets == null || wheelSets.Count <= i || i < 0)
        {
            return null;
        }
        return wheelSets[i];
    }

    public GameObject GetGun(int i)
    {
        if (gunSets == null || gunSets.Count <= i || i < 0)
        {
            return null;
        }
        return gunSets[i];
    }

    void Awake()
    {
        instance = this;
        playerCarSkin = MainMenu.currCar;
        Transform trans;
        // Because this runs in Awake, before CarSpawner.Start, the player's point is already
        // marked as used and the first enemy wave avoids it until the list cycles.
        var pos = spawnPos.RandomPos(out trans, 3);
        player = Instantiate(GetCar(playerCarSkin), pos, trans.rotation);
    }
}
