/*
 * Drives the battle's pooled objects on the test frame loop. An enemy spawned from the Planes pool
 * is shot down with pooled bullets. Shooters from the Shooters pool are mounted on enemies or
 * started on their own, and the tests check their volleys, bullets and timing. Battle builds a
 * stage through BattleJobTests.Battle, and SpawnEnemy and Mount follow the game's own spawning
 * paths. Run and Leave from TestWorld advance frames and tear the scene down, and the log they
 * return is scanned for "Error:".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;
using static TestWorld;

public class PoolTests
{
    [Fact]
    public void PlayersBulletsShootDownAnEnemySpawnedFromThePools()
    {
        FrameLoop.Reset();
        // The scene builder sets up only what a hit and a kill need: the GameControl singleton
        // with an empty enemy list and a loader, a Player whose cri is 0, and the prefab
        // references.
        FrameLoop.RegisterScene("Main", () =>
        {
            var go = new GameObject("GameControl");
            go.SetActive(false);   // its own Awake/Start need the whole battle scene
            GameControl.instance = go.AddComponent<GameControl>();
            GameControl.instance.enemyList = new List<GameObject>();
            GameControl.instance.loader = go.AddComponent<StageLoader>();
            Player.current = go.AddComponent<Player>();
            Player.current.cri = 0;
            Prefabs.FillReferences(go);
        });
        Application.LoadLevel("Main");
        FrameLoop.Step();

        SpawnPool planes = PoolManager.Pools["Planes"];
        var ai = planes.Spawn(planes.prefabs["AI1"]).GetComponent<SimpleAI>();
        // With 30 hit points, two 20-damage bullets kill the enemy: 30 - 20 = 10 after the first,
        // and the second takes it to 0.
        ai.stageData = new StageData { appearance = 1, chp = 30, score = 10 };
        ai.moveType = new MoveType { mode = "1-1", p1 = "0.5,0.5", p2 = "0.5,0.5", p3 = "0.5,2", position = "9", speed = 30, waitTime = 9 };
        ai.Init();
        Enemy enemy = ai.planes[0].GetComponent<Enemy>();
        Assert.IsType<OneShooter>(enemy.shooters[0].GetComponent<SimpleShooter>());

        SpawnPool bullets = PoolManager.Pools["Bullets"];
        // Each shot spawns a bullet 3 units below the enemy, steps one frame and requires the
        // bullet to be despawned, which marks the hit.
        System.Action shoot = () =>
        {
            Transform bullet = bullets.Spawn(bullets.prefabs["WindBullet"]);
            bullet.position = enemy.transform.position + new Vector3(0, -3);
            bullet.GetComponent<SimpleBullet>().damage = 20;
            FrameLoop.Step();
            Assert.False(bullets.IsSpawned(bullet));
        };
        shoot();
        Assert.Equal(10f, enemy.hp.CHP);
        Assert.True(planes.IsSpawned(enemy.transform));
        shoot();
        Assert.Equal(0f, enemy.hp.CHP);
        // The kill returns the enemy to its pool, removes it from enemyList and adds its stage
        // score of 10 to GameControl's score.
        Assert.False(planes.IsSpawned(enemy.transform));
        Assert.Empty(GameControl.instance.enemyList);
        Assert.Equal(10, GameControl.instance.score);
    }

    static SpawnPool Shooters => PoolManager.Pools["Shooters"];

    // Stage 1-1 (mode 0) or an XL run (mode 2) set up straight away, without the server, for the Light plane, which has no gun of its
    // own to hit the enemies with.
    static GameControl Battle(int mode)
    {
        // CopilotData.Instance is cleared, so no assistant acts on the enemies unless a test sets
        // one.
        BattleJobTests.Battle(1, pd => { pd.battleMode = mode; pd.enemyFlag = 1; CopilotData.Instance = null; });
        return GameControl.instance;
    }

    // An enemy from the Planes pool (as StageLoader.SpawnAI) held a while at the top left, with its OneShooter of attack type 1.
    static Enemy SpawnEnemy()
    {
        SpawnPool planes = PoolManager.Pools["Planes"];
        var ai = planes.Spawn(planes.prefabs["AI1"]).GetComponent<SimpleAI>();
        // With 1e6 hit points the enemy survives any number of hits in these tests.
        ai.stageData = new StageData { appearance = 1, chp = 1e6f, atk = 1, attackType = 1 };
        ai.moveType = new MoveType { mode = "1-1", p1 = "0.2,0.3", p2 = "0.2,0.3", p3 = "0.2,2", position = "9", speed = 30, waitTime = 9 };
        ai.Init();
        return ai.planes[0].GetComponent<Enemy>();
    }

    // A shooter from the Shooters pool on an enemy, as BossBehaviour.AddShooter puts one on a boss.
    static T Mount<T>(Enemy enemy, AttackType aType) where T : SimpleShooter
    {
        // The prefab is looked up by the shooter type's name, so each shooter class needs a prefab
        // of that name in the pool.
        Transform t = Shooters.Spawn(Shooters.prefabs[typeof(T).Name]);
        t.parent = enemy.transform;
        t.localPosition = Vector3.zero;
        t.up = Vector3.down;
        // Listing the shooter in enemy.shooters and setting mainPlane ties it to the enemy.
        enemy.shooters.Add(t);
        T shooter = t.GetComponent<T>();
        shooter.mainPlane = enemy;
        shooter.damage = 1;
        shooter.aType = aType;
        shooter.StartShoot(0.1f);
        return shooter;
    }

    // A shooter of the XL run's special waves from the Shooters pool, as MissileSpawner.AddShooter starts one.
    static T Missile<T>(Vector3 at, AttackType aType, string i) where T : SimpleShooter
    {
        // Unlike Mount, this shooter has no enemy. It hangs under the pool's own transform at a
        // world position, has no mainPlane, and starts at once.
        Transform t = Shooters.Spawn(Shooters.prefabs[typeof(T).Name]);
        t.parent = Shooters.transform;
        t.position = at;
        t.up = Vector3.down;
        T shooter = t.GetComponent<T>();
        shooter.damage = 1;
        shooter.aType = aType;
        shooter.i = i;
        shooter.StartShoot(0f);
        return shooter;
    }

    /// <summary>
    /// FindObjectsOfType skips inactive objects, so objects the pools have despawned and
    /// deactivated are not counted.
    /// </summary>
    static List<T> All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().ToList();

    [Fact]
    public void StoppedShooterFiresNoMoreUntilStartedAgain()
    {
        Battle(0);
        SimpleShooter shooter = SpawnEnemy().shooters[0].GetComponent<SimpleShooter>();   // 2 shots 0.2 s apart, then 2.5 s
        int volleys = 0;
        shooter.onShootFinished += s => volleys++;
        shooter.StartShoot(0);
        // A predicate that only returns false makes Run go through all 3 frames.
        string log = Run(() => false, 3);   // the first shot is out
        shooter.StopShoot();
        // Stopping after the first shot of the pair must keep the volley from finishing, so
        // volleys stays 0 through all 120 frames.
        log += Run(() => volleys > 0, 120);
        Assert.Equal(0, volleys);
        shooter.StartShoot(0);
        // Once the shooter is started again, a full volley must end within 30 frames.
        log += Run(() => volleys > 0, 30);
        Assert.Equal(1, volleys);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void ShooterShootsOnAfterAnAssistantsHitMadeItRecoil()
    {
        Battle(0);
        CopilotData.Instance = new CopilotData(4, 1);   // assistant 4: a hit may make the enemy's next shot recoil on it
        // Damage of 1 is dealt until the enemy's backfire flag is set; the 1e6 hit points let this
        // go on as long as needed.
        Enemy enemy = SpawnEnemy();
        while (enemy.backfire == 0) enemy.hp.GetDamage(1);
        var shooter = Mount<RotateShooter>(enemy, new AttackType { a = 30, b = 0.5f, c = 1, k = 2, s = 30 });
        int volleys = 0;
        shooter.onShootFinished += s => volleys++;
        // The run ends after two finished volleys or after 90 frames.
        string log = Run(() => volleys >= 2, 90);
        Assert.Contains("backFire", log);
        Assert.Equal(2, volleys);   // the recoil in place of a volley, then the next volley
        Assert.Contains(All<SimpleBullet>(), b => b.hitId == 1);
        Leave();
        CopilotData.Instance = null;
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void RegularShooterOfOneLineGivesItsBulletsASpeed()
    {
        Battle(0);
        Mount<RegularShooter>(SpawnEnemy(), new AttackType { o = 1, a = 1, b = 99, c = 1, i = 0.2f, s = 30 });
        // Frames run until the first bullet with hitId 10 appears, and then exactly 6 such bullets
        // must be live.
        string log = Run(() => All<SimpleBullet>().Any(b => b.hitId == 10), 30);
        List<SimpleBullet> line = All<SimpleBullet>().Where(b => b.hitId == 10).ToList();
        Assert.Equal(6, line.Count);
        // float.IsFinite rejects NaN and infinite speeds, and the second check rejects zero and
        // negative ones.
        Assert.All(line, b => Assert.True(float.IsFinite(b.speed) && b.speed > 0));
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void XlRunsEndRockHitsWithTheRunsDamage()
    {
        GameControl gc = Battle(2);
        // SendMessage calls the GameControl method of that name directly, without the shower that
        // would come before it.
        gc.SendMessage("SpawnMeteoriteEnd");   // the last rock after a meteor shower
        Meteorite rock = All<Meteorite>().Single(m => m.type == 5);
        // The rock's damage must be a tenth of the atk in the loader's mode-2 data.
        Assert.Equal(gc.loader.GetMode2Data().atk * 0.1f, rock.sb.damage);
        Leave();
    }

    [Fact]
    public void MinesSwayAsFarAsTheirWaveSaysUnderACommaLocale()
    {
        Battle(0);
        CultureInfo culture = CultureInfo.CurrentCulture;
        // A clone of the invariant culture with comma and dot swapped changes how "0.25,0" reads
        // under any culture-dependent parse, so the sway only comes out right if the shooter's
        // parsing does not depend on the current culture.
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
        try
        {
            Missile<TypeShooter3>(new Vector3(0, 30), new AttackType { o = 0, a = 1, b = 0.1f, c = 1, s = 32 }, "0.25,0");   // 16 to the right and back
            string log = Run(() => All<Type3Bullet>().Any(), 5);
            Transform mine = All<Type3Bullet>().Single().transform;
            float x = mine.position.x, sway = 0;
            // Each frame the predicate records the largest horizontal offset from the start. It
            // ends the run early only when the sway goes past 20, which the range check below then
            // rejects.
            log += Run(() => (sway = Mathf.Max(sway, Mathf.Abs(mine.position.x - x))) > 20, 45);
            // The range 15 to 17.1 brackets the expected sway and leaves room for the frame step.
            Assert.InRange(sway, 15, 17.1f);
            Leave();
            Assert.DoesNotContain("Error:", log);
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void MineWaveOfAPooledShooterStartsAtTheTopAgain()
    {
        Battle(0);
        var wave = new AttackType { o = 1, a = 6, b = 0.1f, c = 1 };   // mines 0 to 22.4 above the last one, from 58
        var shooter = Missile<TypeShooter3>(Vector3.zero, wave, "0,0");
        // The shooter despawns itself once its wave is out, and the mines of that first wave are
        // then kept aside.
        string log = Run(() => !Shooters.IsSpawned(shooter.transform), 30);
        Assert.False(Shooters.IsSpawned(shooter.transform));
        List<Type3Bullet> first = All<Type3Bullet>();
        // Assert.Same shows that the pool returned the despawned shooter itself, so any wave state
        // left in it from the first run would show up here.
        Assert.Same(shooter, Missile<TypeShooter3>(Vector3.zero, wave, "0,0"));
        log += Run(() => false, 1);
        // The lowest new mine must start between 58 and 58 + 22.4 = 80.4, as it would on a fresh
        // shooter.
        Assert.InRange(All<Type3Bullet>().Except(first).Min(m => m.transform.position.y), 58, 80.4f);   // the second wave's first mine
        Leave();
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void MissilesOfAFixedSpotAllAimAtIt()
    {
        Battle(0);
        Missile<TypeShooter2>(new Vector3(10, 20), new AttackType { o = 2, a = 3, s = 30 }, "0.1");
        var targets = new HashSet<Vector3>();
        // Each frame adds every live missile's target to the set, and returning false keeps all 20
        // frames running.
        string log = Run(() => { foreach (Type2Bullet b in All<Type2Bullet>()) targets.Add(b.targetPos); return false; }, 20);
        // A set holding only (10, 20) means every missile aimed at the shooter's spot.
        Assert.Equal(new[] { new Vector3(10, 20) }, targets);
        Leave();
        Assert.DoesNotContain("Error:", log);
    }
}
