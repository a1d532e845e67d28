/*
 * Tests the in-game view and controls: camera follow and zoom, the third-person switch, the aim
 * marker, pausing, slow motion, night lamps and quality-dependent effects. Each test starts a game
 * scene with Play, optionally naming the map, then feeds input through Run and checks the camera,
 * Time, Cursor, audio sources, the Host's scene index or the screen text.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class ViewTests : GameTest
{
    [Fact]
    public void CameraFollowsFromAboveZoomsAndTurnsThirdPersonAtTheClosest()
    {
        Play();
        Run("frames 100");
        var cam = GameManager.instance.camera;
        var move = cam.GetComponent<CameraMove>();
        Vector3 p = Player.transform.position;
        // After settling, the camera sits straight above the player at a height equal to zoom,
        // within 0.1.
        Assert.True(Vector3.Distance(new Vector3(p.x, move.zoom, p.z), cam.position) < 0.1f);

        // A scroll of 0.5 puts zoom at 25. A scroll of -5 stops at maxZoom rather than going past
        // it.
        Run("axis Mouse ScrollWheel 0.5", "frames 1");
        Assert.Equal(25, move.zoom, 3);
        Run("axis Mouse ScrollWheel -5", "frames 1");
        Assert.Equal(move.maxZoom, move.zoom);

        // Scrolling fully in reaches the closest zoom and switches to third person. The crosshair
        // shows, the cursor locks, and the camera moves to local (0, 0, -4) behind its parent.
        Run("axis Mouse ScrollWheel 5", "frames 2");
        Assert.True(CameraMove.tpsMode);
        Assert.Contains("image Crosshair", Run("show"));
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Equal(new Vector3(0, 0, -4), cam.localPosition);

        // Scrolling back out leaves third person, hides the crosshair and frees and shows the
        // cursor.
        Run("axis Mouse ScrollWheel -1", "frames 2");
        Assert.False(CameraMove.tpsMode);
        Assert.DoesNotContain("image Crosshair", Run("show"));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void KeyThreeTogglesTheAimMarkerAtTheMousePoint()
    {
        Play();
        ParkAiCars();
        // Key 3 places the marker at CameraMove.mousePoint after the mouse moves, and a second
        // press removes it.
        Run("frames 100", "mouse 500 400", "frames 2", "key 3", "frames 1");
        Assert.Contains("AimMarker(Clone) at", Run("show"));
        Assert.True(Vector3.Distance(CameraMove.mousePoint, GameObject.Find("AimMarker(Clone)").transform.position) < 0.1f);
        Run("key 3", "frames 1");
        Assert.DoesNotContain("AimMarker", Run("show"));
    }

    [Fact]
    public void EscapePausesTimeAndSoundAndResumeRestoresSlowMotion()
    {
        Play();
        // Key 2 turns on 2x slow motion first, so Resume must restore 0.5 rather than 1. Pausing
        // sets timeScale to 0, disables every AudioSource and shows the cursor.
        Run("key 2", "frames 1", "key Escape", "frames 1");
        Assert.Contains("image PauseMenu", Run("show"));
        Assert.Equal(0, Time.timeScale);
        Assert.All(Object.FindObjectsOfType<AudioSource>(), a => Assert.False(a.enabled));
        Assert.True(Cursor.visible);

        Run("click Resume");
        Assert.Equal(0.5f, Time.timeScale);
        Assert.All(Object.FindObjectsOfType<AudioSource>(), a => Assert.True(a.enabled));
        Assert.DoesNotContain("image PauseMenu", Run("show"));

        // Regaining focus restores the game's cursor.
        Cursor.visible = false;
        Run("focus true");
        Assert.True(Cursor.visible);

        var manager = GameManager.instance;
        // PlayAgain reloads scene 1 with a new GameManager instance, and Menu returns to scene 0.
        Run("key Escape", "frames 1", "click PlayAgain", "frames 1");
        Assert.Equal(1, Host.scene);
        Assert.NotSame(manager, GameManager.instance);
        Run("key Escape", "frames 1", "click Menu", "frames 1");
        Assert.Equal(0, Host.scene);
    }

    // Keys 1 and 2 share one on/off flag.
    [Fact]
    public void KeysOneAndTwoToggleSlowMotionWithItsLabel()
    {
        Play();
        Run("key 1", "frames 1");
        // fixedDeltaTime follows 0.02 × timeScale: 0.25 gives 0.005, and later 0.5 gives 0.01.
        Assert.Equal(0.25f, Time.timeScale);
        Assert.Equal(0.005f, Time.fixedDeltaTime);
        Assert.Contains("label <b>Physics 4x slow-mo</b>", Run("show"));

        // Key 2 while slow motion is on turns it off, returning timeScale to 1 and removing the
        // label.
        Run("key 2", "frames 1");
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("label", Run("show"));

        Run("key 2", "frames 1");
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(0.01f, Time.fixedDeltaTime);
        Assert.Contains("label <b>Physics 2x slow-mo</b>", Run("show"));
    }

    [Fact]
    public void NightMapLightsItsLamps()
    {
        // Map2 lights four lamps, and Map1 has none.
        Play("Map2");
        Assert.Contains("Lamp x4", Run("show"));
        Play("Map1");
        Assert.DoesNotContain("Lamp", Run("show"));
    }

    [Theory]
    [InlineData(3, true, true)]
    [InlineData(2, false, true)]
    [InlineData(1, false, false)]
    public void LowQualityDropsPostEffectsThenFog(int quality, bool effects, bool fog)
    {
        // Quality is set before Play so it applies when the scene starts. Level 3 keeps both post
        // effects and fog, level 2 drops the post effects, and level 1 drops fog as well.
        Host.quality = quality;
        Play();
        Assert.Equal(effects, Object.FindObjectsOfType<PostProcessingBehaviour>().Any());
        Assert.Equal(fog, RenderSettings.fog);
    }
}
