/*
 * Keeps up to maxCars AI enemy cars alive in the level. Start spawns the full wave. Each death
 * reported through OnCarDead waits waitTime, then adds one to the pending count and calls Spawn
 * again. Spawn first destroys the dead cars still in the list, so wrecks stay in the scene until
 * the next spawn. It then instantiates a random car at an unused child spawn point and switches it
 * to AI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarSpawner : MonoBehaviour
{
    public SkinManagment skinManager;
    public AudioClip spawnClip;

    public float waitTime = 5;
    public int maxCars = 5;

    /// <summary>
    /// Number of cars still owed; Start sets it to maxCars and each delayed death adds one.
    /// </summary>
    int shouldSpawn = 0;
    float startTime = 0;
    List<CarHealth> currCars = new List<CarHealth>();
    /// <summary>
    /// Child points already used since the last reset, shared with SkinManagment's player
    /// placement, which also calls RandomPos.
    /// </summary>
    List<Transform> spawnedPoints = new List<Transform>();

    void Start()
    {
        startTime = Time.time;
        shouldSpawn = maxCars;
        Spawn();
    }

    void Spawn()
    {
        if (currCars.Count > 0)
        {
            for (int i = 0; i < currCars.Count; i++)
            {
                var c = currCars[i];
                if (!c.IsAlive())
                {
                    Destroy(c.gameObject);
                    currCars.RemoveAt(i);
                    // Stepping back after RemoveAt keeps the next element, which has shifted into
                    // slot i, from being skipped.
                    i--;
                }
            }
        }

        // The 0.1 s guard keeps the first wave from Start silent; only respawns play the clip.
        if (shouldSpawn > 0 && GetComponent<AudioSource>() && Time.time - startTime > 0.1f)
        {
            GetComponent<AudioSource>().PlayOneShot(spawnClip);
        }

        while(shouldSpawn > 0)
        {
            Transform outtr = null;
            var pos = RandomPos(out outtr, 2);
            GameObject enemyObject = Instantiate(RandomCar(), pos, outtr.rotation);
            var car = enemyObject.GetComponent<CarHealth>();
            car.GetComponent<AiUserSwitcher>().SwitchToAi();
            car.SetCarSpawner(this);
            currCars.Add(car);
            shouldSpawn--;
        }
    }

    public GameObject RandomCar()
    {
        return skinManager.GetCar(Random.Range(0, skinManager.carSets.Count));
    }

    /// <summary>
    /// Picks a child spawn point not used since the last reset and records it, then jitters by up to
    /// ±spread on x and z. Once every point has been used the list clears so points are reused. With no
    /// children, Random.Range gives 0 and GetChild throws.
    /// </summary>
    public Vector3 RandomPos(out Transform tr, float spread = 1)
    {
        Transform outtr = null;
        int childCount = transform.childCount;
        int rnd = Random.Range(0, childCount);
        // The reset happens before a point is picked: with 3 points, the fourth call clears the
        // list and may choose any point again.
        if (childCount <= spawnedPoints.Count)
        {
            spawnedPoints.Clear();
        }
        // Rerolls until it finds a point that is not in the used list.
        while(spawnedPoints.Contains(transform.GetChild(rnd)))
        {
            rnd = Random.Range(0, childCount);
        }
        outtr = transform.GetChild(rnd);
        spawnedPoints.Add(outtr);

        if (outtr == null)
        {
            tr = transform;
        } else
        {
            tr = outtr;
        }
        
        return (tr.position 
             + Vector3.left * RndSpread(spread) 
             + Vector3.forward * RndSpread(spread));
    }

    float RndSpread(float spread)
    {
        // Uniform in [-spread, spread]; with spread 2 the offset lies between -2 and 2.
        return Random.Range(-1.0f, 1.0f) * spread;
    }

    public void OnCarDead()
    {
        StartCoroutine(waitCar());
    }

    /// <summary>
    /// With waitTime 5, a car that dies at t=10 is removed and replaced at about t=15.
    /// </summary>
    IEnumerator waitCar()
    {
        yield return new WaitForSeconds(waitTime);
        shouldSpawn++;
        Spawn();
    }
}
