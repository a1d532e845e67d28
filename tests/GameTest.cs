using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

// The engine stand-in is global state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as example/ does, with its own PlayerPrefs file, and drives it with the example's commands.
public abstract class GameTest : IDisposable
{
    protected readonly string prefs = Path.GetTempFileName();

    protected GameTest()
    {
        File.Delete(prefs);
        MainMenu.currCar = 0;
        Host.quality = 5;
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02f;
    }

    // Ends the game while its PlayerPrefs file is still the one in use.
    public void Dispose()
    {
        Run("button up");
        Host.buildScene = i => { };
        Host.Load(0);
        File.Delete(prefs);
    }

    protected void Start(int savedKills = 0)
    {
        File.WriteAllText(prefs, "Kills1=" + savedKills);
        Game.Start(prefs);
        Run("frames 1");
    }

    protected void Play(string map = "Map1")
    {
        Start();
        Run("click " + map, "click Play", "frames 2");
    }

    protected static string Run(params string[] commands) => string.Concat(commands.Select(Game.Command));

    protected static CarHealth[] Cars() => UnityEngine.Object.FindObjectsOfType<CarHealth>();
    protected static CarHealth Player => SkinManagment.player.GetComponent<CarHealth>();
    protected static CarHealth[] AiCars() => Cars().Where(c => !c.isPlayer).ToArray();

    // Parks every AI car far apart, not driving, shooting, pushing or timing out, and returns them.
    protected static CarHealth[] ParkAiCars()
    {
        var ai = AiCars();
        for (int i = 0; i < ai.Length; i++)
        {
            ai[i].GetComponent<CarAIControl>().enabled = false;
            ai[i].GetComponent<AIGunFire>().enabled = false;
            ai[i].GetComponent<AiCarBooster>().enabled = false;
            ai[i].GetComponent<CarTimeDestroyer>().enabled = false;
            ai[i].transform.position = new Vector3(1000 * (i + 1), 0, 0);
        }
        return ai;
    }

    protected static Camera MapCamera => GameManager.instance.camera.GetComponent<Camera>();

    protected static void Aim(Vector3 world)
    {
        Vector3 s = MapCamera.WorldToScreenPoint(world);
        Run($"mouse {s.x} {s.y}");
    }

    // -right is the barrel's direction.
    protected static float AimError(Transform pivot, Vector3 target) => Vector3.Angle(-pivot.right, target - pivot.position);
}
