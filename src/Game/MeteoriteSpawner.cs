/*
 * Spawns a timed stream of pooled meteorites using one MeteoriteSpawnArgs entry from six static
 * waves. StartSpawn schedules Spawn every interval seconds and Disappear after duration. Disappear
 * returns this object to the Items pool and, when notify is set, reports to GameControl, while
 * OnDespawned cancels both timers so a reused instance starts clean. Each Spawn places a
 * Bullets-pool meteorite at spawnPoint and scales its hp and damage by the mode 2 data.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public class MeteoriteSpawner : MonoBehaviour
{
    public Transform spawnPoint;

    /// 是否由此陨石墙完成控制
    public bool notify;

    private MeteoriteSpawnArgs args;

    private Transform meteoriteTran;
    private Meteorite meteorite;
    private SpawnPool bulletPool;

    private float lastTime;
    private float nowTime;

    public int waveIndex;

    private bool leftFlag;

    public static List<MeteoriteSpawnArgs[]> _argsList;
    /// <summary>
    /// Built on first access from wave1 to wave6 in order, so index 0 is wave1.
    /// </summary>
    public static List<MeteoriteSpawnArgs[]> argsList
    {
        get
        {
            if (_argsList == null)
            {
                _argsList = new List<MeteoriteSpawnArgs[]>();
                _argsList.Add(wave1);
                _argsList.Add(wave2);
                _argsList.Add(wave3);
                _argsList.Add(wave4);
                _argsList.Add(wave5);
                _argsList.Add(wave6);
            }
            return _argsList;
        }
    }


    /// <summary>
    /// Arguments follow the constructor order: wave1[0] is type 1, angleSpeed 3, fxName 0, interval
    /// 1.5, speed 12 to 24, space 0.2, duration 12, hp 1.2, damage 0.4 and direction 0.
    /// </summary>
    private static MeteoriteSpawnArgs[] wave1 = new MeteoriteSpawnArgs[2]{
        new MeteoriteSpawnArgs(1,3,0,1.5f,12,24,0.2f,12,1.2f,0.4f,0),
        new MeteoriteSpawnArgs(3,0,4,0.6f,42,60,0.1f,12,0.4f,0.2f,0)
    };

    private static MeteoriteSpawnArgs[] wave2 = new MeteoriteSpawnArgs[3]{
        new MeteoriteSpawnArgs(1,3,0,1.5f,12,24,0.2f,12,1,0.4f,0),
        new MeteoriteSpawnArgs(3,0,4,1,42,60,0.1f,12,0.4f,0.2f,0),
        new MeteoriteSpawnArgs(4,0,2,0.6f,72,96,0.05f,12,0.2f,0.1f,0)
    };

    private static MeteoriteSpawnArgs[] wave3 = new MeteoriteSpawnArgs[3]{
        new MeteoriteSpawnArgs(3,3,3,0.6f,42,60,0.1f,12,0.4f,0.4f,0),
        new MeteoriteSpawnArgs(2,0,2,0.4f,72,96,0.05f,12,0.2f,0.15f,0),
        new MeteoriteSpawnArgs(4,0,1,1.6f,120,120,0.05f,12,0.3f,0.2f,0)
    };

    private static MeteoriteSpawnArgs[] wave4 = new MeteoriteSpawnArgs[3]{
        new MeteoriteSpawnArgs(3,0,4,0.8f,48,66,0.1f,12,0.4f,0.2f,35),
        new MeteoriteSpawnArgs(2,0,2,0.5f,84,108,0.1f,12,0.2f,0.15f,35),
        new MeteoriteSpawnArgs(4,0,1,1.6f,108,132,0.05f,12,0.3f,0.2f,35)
    };

    private static MeteoriteSpawnArgs[] wave5 = new MeteoriteSpawnArgs[2]{
        new MeteoriteSpawnArgs(1,3,0,1,24,42,0.1f,16,10,0.3f,0),
        new MeteoriteSpawnArgs(4,0,1,0.067f,108,132,0.05f,16,0.3f,0.1f,35)
    };

    private static MeteoriteSpawnArgs[] wave6 = new MeteoriteSpawnArgs[2]{
        new MeteoriteSpawnArgs(3,0,3,0.6f, 84, 108, 0.1f, 12, 0.3f,0.2f,35),
        new MeteoriteSpawnArgs(2,0,4,0.6f, 42, 60, 0.1f, 12, 0.4f,0.2f,35)
    };

    public class MeteoriteSpawnArgs
    {
        public int type;
        public float angleSpeed;
        public int fxName;
        public float interval;
        public float limitSpeed;
        public float maxSpeed;
        public float space;
        public float duration;
        public float hp;
        public float damage;
        public float direction;

        public MeteoriteSpawnArgs(int type, float angleSpeed, int fxName, float interval, float limitSpeed, float maxSpeed,
            float space, float duration, float hp, float damage, float direction)
        {
            this.type = type;
            this.angleSpeed = angleSpeed;
            this.fxName = fxName;
            this.interval = interval;
            this.limitSpeed = limitSpeed;
            this.maxSpeed = maxSpeed;
            this.space = space;
            this.duration = duration;
            this.hp = hp;
            this.damage = damage;
            this.direction = direction;
        }
    }

    public void StartSpawn(MeteoriteSpawnArgs args)
    {
        this.args = args;
        InvokeRepeating("Spawn", 0, args.interval);
        Invoke("Disappear", args.duration);
        bulletPool = PoolManager.Pools["Bullets"];
    }

    void OnDespawned()
    {
        CancelInvoke("Spawn");
        CancelInvoke("Disappear");
    }

    void Disappear()
    {
        PoolManager.Pools["Items"].Despawn(transform);
        if (notify)
        {
            GameControl.instance.MeteoriteFinished();
        }
    }

    void Spawn()
    {
        nowTime = Time.time;
        meteoriteTran = bulletPool.Spawn(bulletPool.prefabs["Meteorite"]);
        transform.eulerAngles = new Vector3(0, 0, args.direction);
        // From wave index 4 on, a left-edge roll happens at most once per second with a 30%
        // chance, and spawns within that second are not left spawns. For lower indexes leftFlag
        // keeps its last value, which is false by default.
        if (waveIndex > 3)
        {
            if (nowTime - lastTime > 1)
            {
                lastTime = nowTime;
                leftFlag = Random.Range(0, 1f) < 0.3f ? true : false;
            }
            else
            {
                leftFlag = false;
            }
        }
        // Otherwise x is chosen from evenly spaced lanes starting at -35. With space 0.25, k is an
        // integer from 0 to 4, so x is -35, -17.5, 0, 17.5 or 35. A left spawn uses x -50 when
        // direction is not zero, and -35 otherwise.
        spawnPoint.localPosition = leftFlag ? new Vector3(args.direction != 0 ? -50 : -35, 60) :
             new Vector3(-35 + 70 * args.space * Random.Range(0, (int)(1 / args.space) + 1), 60);
        meteoriteTran.position = spawnPoint.position;
        meteoriteTran.eulerAngles = spawnPoint.eulerAngles;
        meteorite = meteoriteTran.GetComponent<Meteorite>();
        meteorite.type = args.type;
        // Spin and speed are random values between 0 and angleSpeed and between limitSpeed and
        // maxSpeed.
        meteorite.angleSpeed = Random.Range(0, args.angleSpeed);
        meteorite.fxName = args.fxName;
        meteorite.speed = Random.Range(args.limitSpeed, args.maxSpeed);
        meteorite.hp = args.hp * GameControl.instance.loader.GetMode2Data().hp;
        meteorite.damage = args.damage * GameControl.instance.loader.GetMode2Data().atk;
        meteorite.Init();
        // These checks compare references, so only the exact wave5 entries get the extra calls,
        // not an equal copy.
        if (args == wave5[0])
        {
            meteorite.sb.CanBeHitMeteorite();
        }
        if (args == wave5[1])
        {
            meteorite.sb.hitFXName = "MeteoriteExplode";
        }
    }
}
