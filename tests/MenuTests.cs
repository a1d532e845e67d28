/*
 * Tests for the main menu's car carousel, car locks, map toggles, exit button and camera orbit.
 * Each test calls Start, optionally with a saved kill count, then drives the menu through Run
 * command strings and reads back the scene, the Host's loaded scene index or quit flag, and the
 * rendered screen text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Single throws unless the menu shows exactly one preview car.
    /// </summary>
    static GameObject Preview() => Cars().Single().gameObject;

    [Fact]
    public void ArrowsAndButtonsStepThroughCarsWrappingAtBothEnds()
    {
        Start();
        Assert.Equal("Buggy(Clone)", Preview().name);
        // Left from the starting Buggy wraps to the last car, Tank, and Right wraps back to Buggy,
        // so both ends of the list wrap.
        Run("key LeftArrow", "frames 1");
        Assert.Equal("Tank(Clone)", Preview().name);
        Run("click Right", "frames 1");
        Assert.Equal("Buggy(Clone)", Preview().name);
        Run("key RightArrow", "frames 1");

        var car = Preview();
        Assert.Equal("Jeep(Clone)", car.name);
        Assert.Equal(GameObject.Find("CarPosition").transform.position, car.transform.position);
        // The preview is only for display: its body is kinematic and every MonoBehaviour on it is
        // disabled.
        Assert.True(car.GetComponent<Rigidbody>().isKinematic);
        Assert.All(car.GetComponents<MonoBehaviour>(), m => Assert.False(m.enabled));
    }

    [Fact]
    public void LockedCarShowsItsLockAndPlayDoesNothing()
    {
        Start(savedKills: 2);
        Assert.Contains("text Kills: KILLS: 2", Run("show"));
        Assert.DoesNotContain("image Lock", Run("show"));

        // The car to the left asks for 3 kills and only 2 are saved, so its lock shows and Play
        // leaves the Host in scene 0.
        Run("click Left", "frames 1");
        var screen = Run("show");
        Assert.Contains("image Lock", screen);
        Assert.Contains("text LockText: KILLS: 3", screen);
        Run("click Play", "frames 2");
        Assert.Equal(0, Host.scene);
    }

    // The first car's lock follows the saved kills, not what an earlier scene left in GameManager.kills.
    [Theory]
    [InlineData(0, 99, true)]
    [InlineData(5, 0, false)]
    public void FirstCarLockUsesTheSavedKills(int saved, int stale, bool locked)
    {
        // With car 2 preselected, (0 saved, 99 stale) must show the lock and stay in scene 0,
        // while (5 saved, 0 stale) must load scene 1.
        MainMenu.currCar = 2;
        GameManager.kills = stale;
        Start(saved);
        Assert.Equal(locked, Run("show").Contains("image Lock"));
        Run("click Play", "frames 2");
        Assert.Equal(locked ? 0 : 1, Host.scene);
    }

    [Fact]
    public void MapTogglesKeepExactlyOneOnAndPlayLoadsTheMap()
    {
        Start();
        Run("click Map2");
        Assert.Contains("toggle Map1 off\ntoggle Map2 on", Run("show"));
        // Clicking the toggle that is already on leaves it on, so the maps can never all be off.
        Run("click Map2");
        Assert.Contains("toggle Map1 off\ntoggle Map2 on", Run("show"));
        // Choosing Map2 makes Play load scene 2.
        Run("click Play", "frames 1");
        Assert.Equal(2, Host.scene);

        Start();
        Run("click Exit");
        Assert.True(Host.quit);
    }

    [Fact]
    public void CameraOrbitsItsTargetWhileTheButtonIsHeld()
    {
        Start();
        var cam = GameObject.Find("MenuCamera").transform;
        var target = GameObject.Find("CarPosition").transform.position;
        var start = cam.position;
        // Mouse movement without the button held leaves the camera still.
        Run("axis Mouse X 1", "frames 1");
        Assert.Equal(start, cam.position);

        Run("button down", "axis Mouse X 1", "frames 1");
        Assert.NotEqual(start, cam.position);
        // Orbiting keeps the camera's distance to the target, to three decimals.
        Assert.Equal(Vector3.Distance(start, target), Vector3.Distance(cam.position, target), 3);

        var held = cam.position;
        Run("button up", "axis Mouse X 1", "frames 1");
        Assert.Equal(held, cam.position);
    }

}
