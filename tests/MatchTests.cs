using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using Xunit;

public class MatchTests : GameTest
{
    static CarDamageInfo Hit(float damage, bool byPlayer = false) => new CarDamageInfo { damage = damage, isPlayer = byPlayer };

    [Fact]
    public void MatchStartsWithTheMenuCarAndArmedAiCarsAtOtherPoints()
    {
        Start();
        Run("click Right", "click Play", "frames 2");
        var spawner = Object.FindObjectsOfType<CarSpawner>().Single();
        var ai = AiCars();
        Assert.Equal("Jeep(Clone)", SkinManagment.player.name);
        Assert.Equal(spawner.maxCars, ai.Length);

        Transform Point(CarHealth car) =>
            spawner.transform.Cast<Transform>().OrderBy(p => Vector3.Distance(p.position, car.transform.position)).First();
        // Each car's nearest point must differ, so no two cars share a spawn point.
        Assert.Equal(ai.Length + 1, ai.Append(Player).Select(Point).Distinct().Count());

        Assert.NotNull(Player.GetComponent<GunFire>().gunPose);
        Assert.All(ai, car =>
        {
            Assert.True(car.GetComponent<CarAIControl>().enabled);
            Assert.Null(car.GetComponent<GunFire>());
            Assert.Null(car.GetComponent<GunLook>());
            Assert.Equal(15, car.transform.Find("EnemiesRadius").GetComponent<SphereCollider>().radius);
            Assert.NotNull(car.GetComponent<AIGunFire>().gunPose);
        });
    }

    // Every point that RandomPos hands out counts as used until all are, then they are used again.
    [Fact]
    public void SpawnPointsAreNotReusedUntilAllAreUsed()
    {
        Start();
        var spawner = new GameObject("Points").AddComponent<CarSpawner>();
        spawner.enabled = false;
        for (int i = 0; i < 3; i++)
            new GameObject("Point").transform.SetParent(spawner.transform);
        for (int round = 0; round < 5; round++)
        {
            var used = new HashSet<Transform>();
            for (int i = 0; i < spawner.transform.childCount; i++)
            {
                spawner.RandomPos(out var point);
                // HashSet.Add gives false on a repeat, so a point handed out twice in one round
                // fails here.
                Assert.True(used.Add(point));
            }
        }
    }

    [Fact]
    public void HeldButtonFiresAtThePointUnderTheMouseAtMostOncePerRate()
    {
        Play();
        var target = ParkAiCars()[0];
        Run("frames 100");
        target.transform.position = Player.transform.position + new Vector3(8, 0, 6);
        Run("frames 1");
        Aim(target.transform.position);
        Run("button down");
        var fired = new HashSet<Bullet>();
        for (int i = 0; i < 100; i++)
        {
            Run("frames 1");
            // Bullets are destroyed when they hit, so the set gathers every one seen across the
            // frames and counts each once.
            fired.UnionWith(Object.FindObjectsOfType<Bullet>());
        }

        var gun = Player.GetComponent<GunFire>();
        // The upper bound treats the 100 frames as two seconds: the first shot plus one per rate
        // seconds, so a rate of 0.25 allows 9.
        Assert.InRange(fired.Count, 2, 2 / gun.rate + 1);
        Assert.All(fired, b => Assert.True(b.IsPlayer));
        Assert.True(AimError(Player.GetComponent<GunLook>().gunTransform, CameraMove.mousePoint) < 1);
        Assert.Contains("damage text -10", Run("show"));
        Assert.DoesNotContain("image HpBar scale", Run("show"));
    }

    [Fact]
    public void BulletExplodesAfterMaxTimeWhenItHitsNothing()
    {
        Play();
        var prefab = Player.GetComponent<GunFire>().bullet;
        // Euler(-90, 0, 0) turns forward to straight up, so from a height of 50 the bullet meets
        // nothing before its time runs out.
        var bullet = Object.Instantiate(prefab, new Vector3(0, 50, 0), Quaternion.Euler(-90, 0, 0));
        Run("frames 90");
        Assert.True(bullet);
        // Still alive at 90 frames and gone by 110, so the time limit falls between them.
        Run("frames 20");
        Assert.False(bullet);
        Assert.Contains(Object.FindObjectsOfType<PhysicsExplosion>(), e => e.transform.position.y > 100);
    }

    [Fact]
    public void ExplosionPushesAndDamagesEachBodyOnceAndShowsThePlayersDamage()
    {
        Play();
        var car = ParkAiCars()[0];
        Run("frames 50");
        Vector3 at = Player.transform.position + new Vector3(2, 0, 0);
        car.transform.position = at + new Vector3(2, 0, 0);
        // A second collider under the same Rigidbody, so the car must still be pushed and hurt
        // only once.
        new GameObject("Bumper").AddComponent<SphereCollider>().transform.SetParent(car.transform, false);
        var prefab = Player.GetComponent<GunFire>().bullet.GetComponent<Bullet>().explosion;
        Object.Instantiate(prefab, at, Quaternion.identity).GetComponent<PhysicsExplosion>().IsPlayer = true;
        Run("frames 2");

        Assert.True(car.GetComponent<Rigidbody>().velocity.x > 0);
        Assert.True(Player.GetComponent<Rigidbody>().velocity.x < 0);
        // With MaxHP 50 (see the health test), the explosion's 10 damage leaves 40/50 = 0.8.
        Assert.Equal(0.8f, GameManager.instance.hpBar.transform.localScale.x, 3);
        var text = Object.FindObjectsOfType<TextMesh>().Single();
        Assert.Equal("-10", text.text);
        Vector3 cam = GameManager.instance.camera.position, p = text.transform.position;
        Assert.Equal(car.transform.position, p);
        // The text grows by 0.01 per unit of camera distance, so it keeps one size on screen.
        Assert.Equal(Vector3.Distance(cam, p) * 0.01f, text.transform.localScale.x, 3);
        // The text faces along the line of sight, away from the camera.
        Assert.True(Vector3.Angle(text.transform.forward, p - cam) < 1);
    }

    [Fact]
    public void DeadCarStopsBurnsAndIsReplacedAfterTheWait()
    {
        Play();
        var car = ParkAiCars()[0];
        car.GetComponent<AIGunFire>().enabled = true;
        car.DoDamage(Hit(50));
        Assert.False(car.IsAlive());
        Assert.False(car.GetComponent<CarController>().enabled);
        Assert.False(car.GetComponent<CarAIControl>().enabled);
        Assert.False(car.GetComponent<CarWaypointController>().enabled);
        Assert.False(car.GetComponent<AIGunFire>().enabled);
        Assert.NotNull(car.transform.Find("Fire(Clone)"));

        // Alive at 240 frames and gone by 260, so the wait falls between them.
        Run("frames 240");
        Assert.True(car);
        Run("frames 20");
        Assert.False(car);
        Assert.Equal(2, AiCars().Count(c => c.IsAlive()));
    }

    // Dead cars ignore hits, so a kill counts once; HP stays within 0..MaxHP.
    [Fact]
    public void HealthClampsAndIgnoresHitsOnceDead()
    {
        Play();
        // Negative damage heals, but HP stops at MaxHP, so the bar stays full.
        Player.DoDamage(Hit(-30));
        Assert.Equal(1, GameManager.instance.hpBar.transform.localScale.x);
        Player.DoDamage(Hit(20));
        // From full, 20 damage leaves 0.6, which puts MaxHP at 50.
        Assert.Equal(0.6f, GameManager.instance.hpBar.transform.localScale.x, 3);

        var car = ParkAiCars()[0];
        car.DoDamage(Hit(80, byPlayer: true));
        // This hit lands on a dead car and must not add a second kill.
        car.DoDamage(Hit(80, byPlayer: true));
        Assert.Equal(1, GameManager.instance.currKills);
    }

    [Fact]
    public void PlayerKillsCountWinAndAreSavedAsLifetimeKills()
    {
        Start(savedKills: 4);
        Run("click Play", "frames 2");
        foreach (var car in ParkAiCars())
            car.DoDamage(Hit(50, byPlayer: true));
        // Long enough for the two dead cars to be replaced, which takes between 240 and 260
        // frames.
        Run("frames 260");
        Assert.Contains("text KillsText: KILLS: 2", Run("show"));
        ParkAiCars().First(c => c.IsAlive()).DoDamage(Hit(50, byPlayer: true));
        Run("frames 2");

        var screen = Run("show");
        Assert.Contains("text KillsText: KILLS: 3", screen);
        Assert.Contains("image YouWin", screen);
        Assert.Contains("cursor visible None", screen);
        Assert.False(Player.GetComponent<GunFire>().enabled);
        Assert.False(GameManager.instance.camera.GetComponent<CameraMove>().enabled);

        Run("click Menu", "frames 1");
        // 4 kills saved plus 3 this match.
        Assert.Equal("Kills1=7", File.ReadAllText(prefs).Trim());
        Run("frames 1");
        Assert.Contains("text Kills: KILLS: 7", Run("show"));
    }

    [Fact]
    public void PlayersDeathLosesAndOtherKillsDoNotCount()
    {
        Play();
        // Neither this death by a non-player hit nor the player's own death below may add a kill.
        ParkAiCars()[0].DoDamage(Hit(50));
        Player.DoDamage(Hit(50, byPlayer: true));
        var screen = Run("show");
        Assert.Contains("image YouLose", screen);
        Assert.Contains("text KillsText: KILLS: 0", screen);
        Assert.DoesNotContain("image YouWin", screen);
    }

    [Fact]
    public void AiCarTargetsCarsInItsRadiusFiresWhenLinedUpAndDropsGoneTargets()
    {
        Play();
        var ai = ParkAiCars();
        var (shooter, other) = (ai[0], ai[1]);
        var gun = shooter.GetComponent<AIGunFire>();
        gun.enabled = true;
        Vector3 home = shooter.transform.position;

        // 10 units away, inside the 15-unit EnemiesRadius checked in the first test.
        Player.transform.position = home + new Vector3(0, 0, 10);
        Run("frames 60");
        Assert.True(AimError(gun.gunTransform, Player.transform.position) < 10);
        Assert.True(GameManager.instance.hpBar.transform.localScale.x < 1);

        other.transform.position = home + new Vector3(10, 0, 0);
        Run("frames 2");
        // 500 units is far outside the radius, which leaves the other car as the only target.
        Player.transform.position = home + new Vector3(0, 0, 500);
        Run("frames 60");
        Assert.True(AimError(gun.gunTransform, other.transform.position) < 10);

        Object.Destroy(other.gameObject);
        // The destroyed target must be dropped and the player taken up again.
        Player.transform.position = home + new Vector3(0, 0, -10);
        Run("frames 60");
        Assert.True(AimError(gun.gunTransform, Player.transform.position) < 10);
    }

    [Fact]
    public void AiCarsDriveTheWaypointsInOrderAndLoop()
    {
        Play();
        var drive = AiCars()[0].GetComponent<CarAIControl>();
        var names = new List<string>();
        for (int i = 0; i < 8; i++)
        {
            names.Add(drive.Target.name);
            drive.transform.position = drive.Target.position;
            Run("frames 2");
        }
        // Substring(8) strips "Waypoint". Eight steps over six waypoints must wrap, so a start at
        // 5 gives 5, 6, 1, 2, 3, 4, 5, 6.
        int first = int.Parse(names[0].Substring(8));
        Assert.Equal(Enumerable.Range(0, 8).Select(i => "Waypoint" + ((first - 1 + i) % 6 + 1)), names);
    }

    [Fact]
    public void SelectNearestStartsAtTheNearestWaypoint()
    {
        Play();
        var car = Object.Instantiate(SkinManagment.instance.GetCar(0), new Vector3(0, 0, -22), Quaternion.Euler(0, 90, 0));
        car.GetComponent<AiUserSwitcher>().SwitchToAi();
        Run("frames 1");
        Assert.Equal("Waypoint2", car.GetComponent<CarAIControl>().Target.name);
    }

    [Fact]
    public void StalledCarIsPushedOnOrDestroysItselfAsNobodysKill()
    {
        Play();
        var ai = ParkAiCars();
        var (pushed, stuck) = (ai[0], ai[1]);
        pushed.GetComponent<AiCarBooster>().enabled = true;
        foreach (var car in ai)
        {
            // Trying to drive, but its car controller does not move it.
            car.GetComponent<CarController>().enabled = false;
            car.GetComponent<CarAIControl>().enabled = true;
            car.GetComponent<CarTimeDestroyer>().enabled = true;
        }

        Run("frames 400");
        var v = pushed.GetComponent<Rigidbody>().velocity;
        Assert.True(v.magnitude > 0 && Vector3.Angle(v, pushed.transform.forward) < 1);
        Assert.True(stuck.IsAlive());
        stuck.DoDamage(Hit(1));
        // Still alive 125 frames after the hit and dead by 275.
        Run("frames 125");
        Assert.True(stuck.IsAlive());
        Run("frames 150");
        Assert.False(stuck.IsAlive());
        Assert.True(pushed.IsAlive());
        // The self-destruct gives nobody a kill.
        Assert.Contains("text KillsText: KILLS: 0", Run("show"));
    }

    [Fact]
    public void PickupSpinsBobsGivesItsGunAndComesBackAfter30Seconds()
    {
        Play();
        var pickup = GameObject.Find("Pickup1").transform;
        var (pos, rot) = (pickup.position, pickup.rotation);
        Run("frames 10");
        // Bobbing must move it and spinning must turn it within 10 frames.
        Assert.NotEqual(pos, pickup.position);
        Assert.NotEqual(rot, pickup.rotation);

        var car = ParkAiCars()[0];
        car.transform.position = pickup.position;
        Run("frames 2");
        var gun = car.GetComponent<AIGunFire>();
        var fastGun = SkinManagment.instance.GetGun(1).GetComponent<GunSet>();
        Assert.Equal(1, car.GetComponent<GunSwitcher>().gunSkin);
        Assert.Equal(fastGun.rate, gun.rate);
        Assert.Same(fastGun.bullet, gun.bullet);
        Assert.Same(fastGun.sounds[0], gun.sounds[0]);
        // A taken pickup is hidden until it comes back.
        Assert.DoesNotContain("Pickup1 FastGun", Run("show"));

        // The player already has gun 0: Pickup2 stays.
        Player.transform.position = GameObject.Find("Pickup2").transform.position;
        Run("frames 2");
        Assert.Contains("Pickup2 Gun", Run("show"));

        // 1500 frames stand for the 30 seconds in the test name, at 50 frames a second.
        Run("frames 1500");
        Assert.Contains("Pickup1 FastGun", Run("show"));
    }
}
