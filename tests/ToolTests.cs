/*
 * Tests components that run without a game scene: the wheel controller, waypoint gizmos, the
 * material factory and the Button attribute. Scene builds the needed objects during a Host load,
 * and the tests then drive them through Run commands or Host.DrawGizmos and read back materials,
 * transforms and recorded gizmo shapes.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

// Jobs that need no game scene: each runs from a scene object that the engine stand-in drives.
public class ToolTests : GameTest
{
    /// <summary>
    /// Scene replaces Host.buildScene with a callback that ignores the scene index and then loads
    /// index 0. The objects are therefore created during the load and exist before the first Run
    /// command.
    /// </summary>
    static void Scene(Action build)
    {
        Host.buildScene = i => build();
        Host.Load(0);
    }

    [Fact]
    public void ArrowsSpinTheWheelAndItsMotionAmountStaysWithinAQuarter()
    {
        // The build callback sets motion, so it is only set after Scene returns.
        Renderer motion = null;
        Scene(() =>
        {
            var wheel = new GameObject("Wheel");
            wheel.AddComponent<Rigidbody>().useGravity = false;
            var controller = wheel.AddComponent<ExampleWheelController>();
            controller.acceleration = 50;
            controller.motionVectorRenderer = motion = new GameObject("Motion").AddComponent<Renderer>();
        });
        var wheel = GameObject.Find("Wheel").transform;
        int id = Shader.PropertyToID("_MotionAmount");

        // Two presses give a small positive amount. Two hundred more clamp it at 0.25, and four
        // hundred down presses bring it to -0.25, so both signs are capped at a quarter.
        Run("key UpArrow", "frames 1", "key UpArrow", "frames 1");
        float amount = motion.material.GetFloat(id);
        Assert.InRange(amount, 0.001f, 0.25f);
        for (int i = 0; i < 200; i++)
            Run("key UpArrow", "frames 1");
        Assert.Equal(0.25f, motion.material.GetFloat(id));
        Assert.NotEqual(Quaternion.identity, wheel.rotation);
        for (int i = 0; i < 400; i++)
            Run("key DownArrow", "frames 1");
        Assert.Equal(-0.25f, motion.material.GetFloat(id));
    }

    [Fact]
    public void WaypointGizmosLinkTheLoopAndMarkEachPoint()
    {
        Waypointer waypoints = null;
        Scene(() =>
        {
            waypoints = new GameObject("Waypoints").AddComponent<Waypointer>();
            for (int i = 0; i < 3; i++)
                new GameObject("P").transform.SetParent(waypoints.transform);
        });
        // p[0] keeps its starting position, and the other two are moved to make a triangle.
        var p = waypoints.transform.Cast<Transform>().ToArray();
        p[1].position = new Vector3(1, 0, 0);
        p[2].position = new Vector3(1, 0, 1);

        Host.DrawGizmos();
        // While drawGizmos is off, nothing is drawn.
        Assert.Empty(Host.gizmoLines);
        waypoints.drawGizmos = true;
        Host.DrawGizmos();
        // Each point links back to the one before it, and p[0] links to the last point to close
        // the loop. Every point also gets a sphere of radius 0.1.
        Assert.Equal(new[] { (p[1].position, p[0].position), (p[2].position, p[1].position), (p[0].position, p[2].position) }, Host.gizmoLines);
        Assert.Equal(p.Select(t => (t.position, 0.1f)), Host.gizmoSpheres);
    }

    [Fact]
    public void MaterialFactoryCachesOnePerShaderAndDisposeDestroysThem()
    {
        Start();
        var factory = new MaterialFactory();
        // Asking twice for the same shader name returns the same cached material. It is named from
        // the shader path, is not saved, and asking for an unknown shader throws
        // ArgumentException.
        var bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));

        // Dispose destroys the cached materials. After a frame, the old one compares equal to null
        // through Unity's overloaded ==, and Get builds a new one.
        factory.Dispose();
        Run("frames 1");
        Assert.True(bloom == null);
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }

    /// <summary>
    /// One method for each ButtonAttribute constructor form: no arguments, name only, mode only,
    /// and both.
    /// </summary>
    [Button] void Plain() { }
    [Button("Named")] void Named() { }
    [Button(ButtonMode.DisabledInPlayMode)] void Moded() { }
    [Button("Both", ButtonMode.EnabledInPlayMode)] void Both() { }

    [Fact]
    public void ButtonMarksReadBackTheirNameAndMode()
    {
        // Mark reads the attribute from a private instance method by reflection. An omitted name
        // reads as null and an omitted mode as AlwaysEnabled.
        ButtonAttribute Mark(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).GetCustomAttribute<ButtonAttribute>();
        Assert.Equal((null, ButtonMode.AlwaysEnabled), (Mark("Plain").Name, Mark("Plain").Mode));
        Assert.Equal(("Named", ButtonMode.AlwaysEnabled), (Mark("Named").Name, Mark("Named").Mode));
        Assert.Equal((null, ButtonMode.DisabledInPlayMode), (Mark("Moded").Name, Mark("Moded").Mode));
        Assert.Equal(("Both", ButtonMode.EnabledInPlayMode), (Mark("Both").Name, Mark("Both").Mode));
    }
}
