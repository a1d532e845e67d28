// The host's part: builds the prefabs and scenes 0 (menu), 1 and 2 (maps, 2 at night) in code from the
// project's classes, as Unity loads them from scene files (art is a blank object), wires the UI, and runs
// the typed commands. Game.Command is what the console and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.Vehicles.Car;

public static class Game
{
    static List<GameObject> cars, guns;
    static GameObject skins, fire, marker;

    public static void Start(string prefsPath)
    {
        Host.prefsPath = prefsPath;
        Host.quit = false;
        Host.buildScene = i => { if (i == 0) Menu(); else Map(i == 2); };
        // The shaders that the build includes.
        Host.AddShader("Standard");
        Host.AddShader("Hidden/Post FX/Bloom");
        Host.Build(MakePrefabs);
        Host.Load(0);
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static T Off<T>(T b) where T : Behaviour
    {
        b.enabled = false;
        return b;
    }

    static void MakePrefabs()
    {
        var explosion = Obj("Explosion");
        explosion.AddComponent<PhysicsExplosion>();
        explosion.AddComponent<ParticleSystem>();
        explosion.AddComponent<Renderer>();
        var bullet = Obj("Bullet");
        bullet.AddComponent<Rigidbody>().useGravity = false;
        bullet.AddComponent<SphereCollider>().radius = 0.5f;
        bullet.AddComponent<Renderer>();
        var b = bullet.AddComponent<Bullet>();
        b.speed = 400;
        b.maxTime = 2;
        b.explosion = explosion;
        Obj("Trail", bullet).AddComponent<ParticleSystem>();
        fire = Obj("Fire");
        fire.AddComponent<ParticleSystem>();
        fire.AddComponent<Renderer>();
        marker = Obj("AimMarker");
        marker.AddComponent<Renderer>();
        guns = new List<GameObject> { Gun("Gun", 0.5f, bullet), Gun("FastGun", 0.2f, bullet) };
        // The third car needs 3 lifetime kills.
        cars = new List<GameObject> { Car("Buggy", 0), Car("Jeep", 0), Car("Tank", 3) };
        skins = Obj("Skins");
        var sm = skins.AddComponent<SkinManagment>();
        sm.carSets = cars;
        sm.gunSets = guns;
        foreach (var p in new[] { explosion, bullet, fire, marker, skins }.Concat(guns).Concat(cars))
            Host.MakeAsset(p);
    }

    static GameObject Gun(string name, float rate, GameObject bullet)
    {
        var gun = Obj(name);
        var set = gun.AddComponent<GunSet>();
        set.rate = rate;
        set.bullet = bullet;
        set.sounds = new[] { new AudioClip { name = name + " shot" } };
        var pivot = Obj("GunPivot", gun, 0, 0.3f, 0);
        // The barrel lies along the pivot's -right; BulletPos faces that way.
        Obj("BulletPos", pivot, -1.5f).transform.localRotation = Quaternion.Euler(0, -90, 0);
        return gun;
    }

    // A player car; AiUserSwitcher turns its clone into an AI car.
    static GameObject Car(string name, int minKills)
    {
        var car = Obj(name);
        var rb = car.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.mass = 1000;
        car.AddComponent<SphereCollider>().radius = 1.5f;
        car.AddComponent<AudioSource>();
        car.AddComponent<CarController>();
        car.AddComponent<CarUserControl>();
        Off(car.AddComponent<CarAIControl>());
        var health = car.AddComponent<CarHealth>();
        health.isPlayer = true;
        health.MaxHP = 50;
        health.fireObject = fire;
        var switcher = car.AddComponent<GunSwitcher>();
        switcher.gunPos = Obj("GunPos", car, 0, 1).transform;
        car.AddComponent<GunFire>();
        car.AddComponent<GunLook>();
        Off(car.AddComponent<CarWaypointController>()).selectNearest = true;
        Off(car.AddComponent<CarTimeDestroyer>());
        Off(car.AddComponent<AIGunFire>()).fireSpread = 10;
        Off(car.AddComponent<AiCarBooster>());
        car.AddComponent<AiUserSwitcher>().aiTriggerRadius = 15;
        car.AddComponent<SkinManager>().minKills = minKills;
        return car;
    }

    static T UI<T>(string name, GameObject parent) where T : Behaviour => Obj(name, parent).AddComponent<T>();

    static Button Button(string name, GameObject parent, Action onClick)
    {
        var b = UI<Button>(name, parent);
        b.onClick = onClick;
        return b;
    }

    static Toggle Toggle(string name, GameObject parent, bool on, Action handler)
    {
        var t = UI<Toggle>(name, parent);
        t.isOn = on;
        t.onValueChanged = v => handler();
        return t;
    }

    static void Menu()
    {
        var carPos = Obj("CarPosition");
        var cam = Obj("MenuCamera", null, 0, 3, -8);
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraScript>().RotateTarget = carPos.transform;
        var canvas = Obj("Canvas");
        canvas.AddComponent<Canvas>();
        var menu = Obj("MainMenu").AddComponent<MainMenu>();
        menu.carPos = carPos.transform;
        menu.manager = skins.GetComponent<SkinManagment>();
        menu.map1 = Toggle("Map1", canvas, true, menu.SetMap1);
        menu.map2 = Toggle("Map2", canvas, false, menu.SetMap2);
        menu.leftBtn = Button("Left", canvas, () => menu.SetCar(-1));
        menu.rightBtn = Button("Right", canvas, () => menu.SetCar(1));
        Button("Play", canvas, menu.PlayGame);
        Button("Exit", canvas, menu.ExitGame);
        menu.kills = UI<Text>("Kills", canvas);
        menu.lockImg = UI<Image>("Lock", canvas).gameObject;
        menu.lockText = UI<Text>("LockText", menu.lockImg);
    }

    static GameObject Panel(string name, GameObject canvas, GameManager gm)
    {
        var panel = UI<Image>(name, canvas).gameObject;
        if (name == "PauseMenu")
            Button("Resume", panel, () => gm.Pause(false));
        Button("Menu", panel, gm.GoMenu);
        Button("PlayAgain", panel, gm.PlayAgain);
        panel.SetActive(false);
        return panel;
    }

    static void Map(bool night)
    {
        RenderSettings.fog = true;
        var canvas = Obj("Canvas");
        var gm = Obj("GameManager").AddComponent<GameManager>();
        gm.canvas = canvas.AddComponent<Canvas>();
        gm.hpBar = UI<Image>("HpBar", canvas);
        gm.killsText = UI<Text>("KillsText", canvas);
        var crosshair = Off(UI<Image>("Crosshair", canvas));
        gm.youWin = Panel("YouWin", canvas, gm);
        gm.youLose = Panel("YouLose", canvas, gm);
        gm.menu = Panel("PauseMenu", canvas, gm);
        gm.shouldKill = 3;
        gm.damageText = Obj("DamageText");
        gm.damageText.AddComponent<CameraSprite>();
        gm.damageText.AddComponent<TextMesh>();
        gm.damageText.SetActive(false);

        var spawner = Obj("CarSpawner").AddComponent<CarSpawner>();
        spawner.gameObject.AddComponent<AudioSource>();
        spawner.maxCars = 2;
        for (int i = 0; i < 6; i++)
            Obj("Spawn" + (i + 1), spawner.gameObject, -20 + 20 * (i % 3), 0, i < 3 ? -12 : 12);
        var sm = Obj("SkinManagment").AddComponent<SkinManagment>();
        sm.carSets = cars;
        sm.gunSets = guns;
        sm.spawnPos = spawner;
        spawner.skinManager = sm;

        // The AI cars' loop.
        var waypoints = Obj("Waypoints");
        waypoints.AddComponent<Waypointer>();
        float[,] loop = { { -35, -25 }, { 0, -25 }, { 35, -25 }, { 35, 25 }, { 0, 25 }, { -35, 25 } };
        for (int i = 0; i < loop.GetLength(0); i++)
            Obj("Waypoint" + (i + 1), waypoints, loop[i, 0], 0, loop[i, 1]);
        Pickup("Pickup1", 1, -15, -25);
        Pickup("Pickup2", 0, 15, 25);

        var rig = Obj("CameraRig");
        var freeLook = rig.AddComponent<FreeLookCam>();
        rig.AddComponent<ProtectCameraFromWallClip>();
        var cam = Obj("Camera", Obj("Pivot", rig, 0, 1.5f), 0, 18);
        cam.transform.localRotation = Quaternion.Euler(90, 0, 0);   // looking down
        cam.AddComponent<Camera>();
        var move = cam.AddComponent<CameraMove>();
        move.freeLookCam = freeLook;
        move.crosshair = crosshair;
        move.camPosPrefab = marker;
        move.zoom = 30;
        move.maxZoom = 40;
        move.crosshairTexture = new Texture2D(32, 32);
        move.cursorTexture = new Texture2D(32, 32);
        cam.AddComponent<LookatTarget>();
        cam.AddComponent<PostEffectController>();
        cam.AddComponent<PostProcessingBehaviour>();
        gm.camera = cam.transform;

        var time = Obj("TimeController");
        time.AddComponent<TimeController>().isNight = night;
        var lamps = Obj("NightLamps");
        for (int i = 0; i < 4; i++)
            Obj("Lamp", lamps, loop[i, 0], 5, loop[i, 1]).AddComponent<Renderer>();
        lamps.SetActive(false);
        time.AddComponent<NighLampActivator>().nightLamps = lamps;

        // What the mouse ray hits between cars.
        Obj("Ground", null, 0, -1000).AddComponent<SphereCollider>().radius = 1000;
    }

    static void Pickup(string name, int gun, float x, float z)
    {
        var pickup = Obj(name, null, x, 1, z);
        pickup.AddComponent<PickGun>().gun = gun;
        var trigger = pickup.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 2;
        Obj(name + " " + guns[gun].name, pickup).AddComponent<Renderer>();
    }

    public static string Command(string line)
    {
        var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (a.FirstOrDefault())
        {
            case null:
                break;
            case "frames":
                Host.Frames(int.Parse(a[1]));
                break;
            case "key":
                Host.PressKey(a[1]);
                break;
            case "mouse":
                Input.mousePosition = new Vector3(float.Parse(a[1]), float.Parse(a[2]), 0);
                break;
            case "button":
                Host.MouseButton(a[1] == "down");
                break;
            case "axis":
                Host.SetAxis(string.Join(" ", a[1..^1]), float.Parse(a[^1]));
                break;
            case "click":
                return Click(string.Join(" ", a[1..]));
            case "focus":
                Host.Focus(bool.Parse(a[1]));
                break;
            case "quality":
                Host.quality = int.Parse(a[1]);
                break;
            case "show":
                return Show();
            default:
                return "unknown command: " + line + "\n";
        }
        return "";
    }

    static string Click(string name)
    {
        var go = Host.SceneObjects.FirstOrDefault(o => o.name == name && (o.GetComponent<Button>() || o.GetComponent<Toggle>()));
        if (go == null)
            return "no button or toggle " + name + "\n";
        if (go.GetComponent<Button>() is Button b)
            b.onClick();
        else
            go.GetComponent<Toggle>().isOn = !go.GetComponent<Toggle>().isOn;
        return "";
    }

    // The screen as text: a line for each active object that shows something.
    static string Show()
    {
        var cam = Host.SceneObjects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        var lines = new List<string> { $"scene {Host.scene}, time scale {Time.timeScale:F2}, cursor {(Cursor.visible ? "visible" : "hidden")} {Cursor.lockState}" };
        var drawn = new List<string>();
        foreach (var o in Host.SceneObjects)
        {
            if (o.GetComponent<Text>() is Text text)
                lines.Add($"text {o.name}: {text.text}");
            if (o.GetComponent<Image>() is Image image && image.enabled)
                lines.Add($"image {o.name}" + (o.transform.localScale.x != 1 ? $" scale {o.transform.localScale.x:F2}" : ""));
            if (o.GetComponent<Toggle>() is Toggle toggle)
                lines.Add($"toggle {o.name} {(toggle.isOn ? "on" : "off")}");
            if (o.GetComponent<Button>())
                lines.Add($"button {o.name}");
            if (o.GetComponent<TextMesh>() is TextMesh mesh)
                lines.Add($"damage text {mesh.text} at {o.transform.position} size {o.transform.localScale.x:F2}");
            if (o.GetComponent<CarHealth>() is CarHealth car)
            {
                Vector3 s = cam.WorldToScreenPoint(o.transform.position);
                string state = o.GetComponent<Rigidbody>().isKinematic ? "preview" : car.IsAlive() ? "alive" : "dead";
                lines.Add($"car {o.name} {(car.isPlayer ? "player" : "AI")} at {o.transform.position} screen ({s.x:F0}, {s.y:F0}) {state}, gun {o.GetComponent<GunSwitcher>().gunSkin}");
            }
            if (o.GetComponent<Renderer>())
                drawn.Add(o.name);
        }
        lines.AddRange(Host.labels.Select(l => "label " + l));
        foreach (var g in drawn.GroupBy(n => n))
        {
            var first = Host.SceneObjects.First(o => o.name == g.Key && o.GetComponent<Renderer>());
            lines.Add(g.Count() == 1 ? $"{g.Key} at {first.transform.position}" : $"{g.Key} x{g.Count()}");
        }
        return string.Join("\n", lines) + "\n";
    }
}
