/*
 * Drives a player plane that shoots pooled star bullets on a repeating Attack timer. With
 * genius[1] set, it swaps the two-finger bomb for an energy bomb on a cooldown. In the "Main"
 * scene, OnSpawned scales defence, health and timings from the genius table and starts Attack.
 * Init sets the per-level damage, scale and bullet prefabs that Attack reads. StopAttack and
 * ReAttack pause and resume the timer through Player.autoShoot.
 */
using UnityEngine;
using PathologicalGames;

public class PlaneStar : Player {
    private float[] damages = new float[]{0.7f, 0.7f, 0.75f};
    private float[] damageGenius = new float[]{0.76f, 0.8f, 0.84f};
    private float[] sideDamages = new float[]{0f, 0.08f, 0.1f};
    private float[] sideDamageGenius = new float[]{0f, 0.15f, 0.3f};

    private float waitTime = 1.3333334f;

    private string bulletName = "StarBullet1";
    private string sideBulletName = "StarBullet1";
    private string[] bulletNames = new string[]{"StarBullet1", "StarBullet2", "StarBullet3"};
    private string[] sideBulletNames = new string[]{"StarBullet1", "StarBullet1", "StarBullet2"};

    private string energyBombName = "EnergyBomb";

    private float energyBombDamage;

    private float damage;
    private float sideDamage;
    private float scale;

    private float energyCoolDownTime = 15f;
    private float energyInvincibleTime;

    private int destroyBatteryCount;

    public SimpleShooter shooter;

    SpawnPool bulletPool
    {
        get
        {
            return PoolManager.Pools["Bullets"];
        }
    }

    protected override void OnSpawned()
    {
        base.OnSpawned();

        if (Application.loadedLevelName.Equals("Main"))
        {
            if (Player.genius[5] > 0) {
                GameControl.instance.onDestoryPlane += OnGenius11;
            }

            if (Player.genius[1] > 0) {
                bombCount = 0;
                // Example: genius[3] = 2 gives a 10 s cooldown. It starts at spawn, so the first
                // energy bomb has to wait for it.
                energyCoolDownTime = 15f - Player.genius[3] * 2.5f;
                GameControl.instance.cdManager.CoolDown (energyCoolDownTime);
            }

            // maxEHP is raised before ERE reads it and before FullHP refills, so both use the new
            // value. genius[4] = 1 gives 1.2 times def and 1.1 times maxEHP.
            hp.def = def * (1.0f + Player.genius[4] * 0.2f);
            hp.maxEHP *= 1.0f + Player.genius[4] * 0.1f;
            hp.ERE = (CopilotData.Instance.type == 6 ? CopilotData.Instance.args[1] / 100f : 0.02f) * hp.maxEHP;
            hp.FullHP();

            bombDamage = 30 + Player.genius[2] * 10;
            
            // genius[2] = 0 gives one shot per second, and 1 gives 1/1.2, about 0.83 s.
            waitTime = 1f / (1f + Player.genius[2] * 0.2f);

            energyInvincibleTime = 3f;
            energyBombDamage = 6f + Player.genius[3] * 2f;

            if (Player.genius[7] > 0) {
                energyBombName = "EnergyBomb2";
            }

            InvokeRepeating("Attack", waitTime, waitTime);

            GameControl.instance.cdManager.SetIcon("skillicon");
            GameControl.instance.cdManager.SetPos(4);
        }
        else {
            InvokeRepeating("Attack", 0.6666f, 0.6666f);
        }
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();

        CancelInvoke("Attack");
        if (!Application.loadedLevelName.Equals("Main"))
        {
            return;
        }

        GameControl.instance.cdManager.Cancle();
        GameControl.instance.onDestoryPlane -= OnGenius11;
    }

    /// <summary>
    /// Counts calls and spawns an EnergyBomb3 on every second one, resetting the count.
    /// </summary>
    void OnGenius12 (int data) {
        destroyBatteryCount ++;
        if (destroyBatteryCount >= 2) {
            destroyBatteryCount = 0;
            SpawnEneryBomb3();
        }
    }

    void OnGenius11 (int data) {
        Transform t = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["StarBullet3"]);
        t.GetComponent<StarBullet>().damage = 2f * atk_base;
        t.position = GameControl.instance.lastPlane.transform.position;
    }

    public override void Init() {
        base.Init();

        // Example: level 3 with genius[0] set gives 0.84 main and 0.3 side damage, and scale
        // becomes 1.3.
        damage = Player.genius[0] == 0 ? damages[Player.level - 1] : damageGenius[Player.level - 1];
        sideDamage = Player.genius[0] > 0 ? sideDamageGenius[Player.level - 1] : sideDamages[Player.level - 1];
        scale = Player.genius[0] * 0.3f + 1.0f;

        CopilotData.SetTypeFactor(Player.level > 1 ? (waitTime / 2f) : waitTime);

        bulletName = bulletNames[Player.level - 1];
        sideBulletName = sideBulletNames[Player.level - 1];
    }

    void SpawnEneryBomb3 () {
        Transform t = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["EnergyBomb3"]);
        t.position = Vector3.zero;
        t.GetComponent<EnergyBomb>().damage = 2f * atk_base;
    }

    Transform SpawnEneryBomb () {
        Transform t = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs[energyBombName]);
        t.position = Vector3.zero;
        t.GetComponent<EnergyBomb>().damage = energyBombDamage * atk_base;
        return t;
    }

    protected override void OnTwoFingerTouchDown()
    {
        // With genius[1] the base bomb is never reached. A touch fires the energy bomb if the
        // cooldown is ready and otherwise does nothing.
        if (Player.genius[1] > 0) {
            if (GameControl.instance.cdManager.isReady) {
                SpawnEneryBomb ();
                GameControl.instance.cdManager.CoolDown (energyCoolDownTime);
                if (Player.genius[6] > 0) {
                    hp.statusEffects.SetInvincible(energyInvincibleTime);
                }
            }

            return;
        }
        base.OnTwoFingerTouchDown();
    }

    void Attack () {
        if (rushing) {
            return;
        }

        if (!Player.autoShoot) {
            return;
        }

        // Integer Random.Range excludes its maximum. The main bullet lands 45 to 59 units above
        // the plane in "Main" and 20 to 37 units elsewhere.
        Transform t = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
        if (Application.loadedLevelName.Equals("Main"))
        {
            t.position = tran.position + new Vector3(0, (float)Random.Range(45, 60), 0);
        }
        else
        {
            t.position = tran.position + new Vector3(0, (float)Random.Range(20, 38), 0);
        }
        
        StarBullet sb = t.GetComponent<StarBullet>();
        sb.damage = damage * atk_base;
        sb.scale = scale;
        sb.Init ();

        // Side bullets start at level 2, where both side tables are non-zero, and land within 10
        // units of the main bullet.
        if (sideDamage > 0f) {
            Transform st = bulletPool.Spawn(bulletPool.prefabs[sideBulletName]);
            st.position = t.position + 10 * (Vector3)Random.insideUnitCircle;
            StarBullet ssb = st.GetComponent<StarBullet>();
            ssb.damage = sideDamage * atk_base;
            ssb.scale = 1;
            ssb.Init();
        }
    }

    /// <summary>
    /// A pending ReAttack is cancelled first, so a repeated stop replaces the earlier resume time
    /// with the new duration.
    /// </summary>
    public override void StopAttack (float duration) {
        Player.autoShoot = false;
        CancelInvoke("Attack");
        CancelInvoke("ReAttack");
        Invoke ("ReAttack", duration);
    }

    /// <summary>
    /// The earlier cancel prevents two Attack repeats from stacking, and the first shot comes a
    /// full waitTime after resuming.
    /// </summary>
    public override void ReAttack () {
        Player.autoShoot = true;
        CancelInvoke("Attack");
        InvokeRepeating("Attack", waitTime, waitTime);
    }
}
