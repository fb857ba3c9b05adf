/*
 * Drives a player plane whose paired left and right WindShooters fire by slot, plus a big shooter
 * when genius[2] is set. In the "Main" scene, OnSpawned applies health, defence, rates and timing
 * from the genius table. Init schedules InitShooters half a second later, and it reads GetDamage
 * for each slot. StopAttack halts every shooter, and ReAttack turns autoShoot back on and
 * reinitialises them at once.
 */
using UnityEngine;
using PathologicalGames;

public class PlaneWind : Player {
    private float[] mainDamages = new float[]{0.04f, 0.042f, 0.044f};
    private float[] side2Damages = new float[]{0.026f, 0.028f, 0.03f};
    private float[] side4Damages = new float[]{0.018f, 0.020f, 0.022f};

    public SimpleShooter[] leftShooters;
    public SimpleShooter[] rightShooters;
    public SimpleShooter bigShooter;

    protected override void OnSpawned()
    {
        base.OnSpawned();
        
        if (!Application.loadedLevelName.Equals("Main"))
        {
            return;
        }

        CopilotData.SetTypeFactor(Player.genius[0] == 0 ? 0.033f : 0.025f);

        // maxEHP grows before ERE is derived from it, and FullHP runs last so the plane starts at
        // the scaled maximum.
        hp.maxEHP *= 1f + 0.1f * Player.genius[1];
        hp.ERE = (CopilotData.Instance.type == 6 ? CopilotData.Instance.args[1] / 100f : 0.02f) * hp.maxEHP;
        hp.def = def * (1.0f + Player.genius[1] * 0.2f);
        hp.FullHP();

        if (Player.genius[4] > 0) {
            rate1021 = 0.05f;
        }

        if (Player.genius[6] > 0) {
            rate1031 = 0.1f;
        }

        bombDamage = 30 + Player.genius[3] * 10;
        // Example: genius[3] = 1 gives bombDamage 40 and an exModeTime of 7 s.
        exModeTime = 5f + 2f * Player.genius[3];

        if (Player.genius[7] > 0) {
            hp.onHurt += HandleonHurt;
        }
    }

    void HandleonHurt (Health hp) {
        if (Random.Range (0f, 1f) < 0.35f) {
            SpawnPool pool = PoolManager.Pools["Bullets"];
            Transform t = pool.Spawn(pool.prefabs["ShieldWind"]);
            t.position = tran.position;
        }
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();

        CancelInvoke("InitShooters");
        if (!Application.loadedLevelName.Equals("Main"))
        {
            return;
        }

        hp.onHurt -= HandleonHurt;
    }

    public override void Init() {
        base.Init();
        Invoke("InitShooters", 0.5f);
    }

    void InitShooters () {
        if (rushing) {
            return;
        }

        if (!Player.autoShoot) {
            return;
        }

        if (Player.genius[2] > 0) {
            bigShooter.bulletId = 30;
            bigShooter.damage = 0.068f * atk_base;
            bigShooter.speed = 110f;
            bigShooter.b = 1f;
            bigShooter.StartShoot();
        }

        // Shooters are paired by index, so rightShooters needs at least as many entries as
        // leftShooters. Each entry must also be a WindShooter for the casts below to work.
        for (int i = 0; i < leftShooters.Length; i++) {
            leftShooters[i].index = i;
            rightShooters[i].index = i;
            if (EnableShooter(i)) {
                leftShooters[i].damage = GetDamage(i);
                rightShooters[i].damage = leftShooters[i].damage;
                // The waveWaitTime set below drops by 0.05 per genius[0] step, for example 0.3 at
                // genius[0] = 2.
                leftShooters[i].speed = 180f;
                rightShooters[i].speed = 180f;
                ((WindShooter)leftShooters[i]).waveWaitTime = 0.4f - 0.05f * Player.genius[0];
                ((WindShooter)rightShooters[i]).waveWaitTime = 0.4f - 0.05f * Player.genius[0];
                leftShooters[i].bulletId = Player.level == 1 ? 17 : 19;
                rightShooters[i].bulletId = Player.level == 1 ? 17 : 19;
                leftShooters[i].b = 0.2f - 0.1f * Player.genius[0];
                rightShooters[i].b = leftShooters[i].b;
                leftShooters[i].StartShootNow();
                rightShooters[i].StartShootNow();
            }
            else {
                leftShooters[i].StopShoot();
                rightShooters[i].StopShoot();
            }
        }
    }

    bool EnableShooter (int index) {
        return true;
    }

    /// <summary>
    /// Returns index + 14. Slot 0 at level 3 gives 3 + 14 = 17, and slots outside 0 to 3 keep index
    /// 1, giving 15.
    /// </summary>
    int GetBulletName (int i, int level) {
        int index = 1;
        
        switch(i)
        {
        case 1:
            int[] indexes1 = new int[]{0, 1, 2, 3, 4};
            index = indexes1[level - 1];
            break;
        case 2:
            index = 5;
            break;
        case 3:
            int[] indexes3 = new int[]{0, 0, 0, 2, 3};
            index = indexes3[level - 1];
            break;
        case 0:
            int[] indexes0 = new int[]{2, 2, 3, 4, 5};
            index = indexes0[level - 1];
            break;
        }

        return index + 14;
    }

    /// <summary>
    /// Slots 0 to 6 map to the three tables, and any other slot returns 0. Example: slot 2 at level
    /// 1 with genius[5] = 1 gives 0.026 + 0.002 + 0.002 = 0.030, times atk_base.
    /// </summary>
    public float GetDamage (int index) {
        float damage = 0;

        switch (index) {
            case 0:
            case 1:
                damage = mainDamages[Player.level - 1];
                break;
            case 2:
            case 3:
                damage = side2Damages[Player.level - 1] + Player.genius[5] * (Player.level == 3 ? 0.004f : 0.002f) + (Player.level == 1 ? 0.002f : 0f);
                break;
            case 4:
            case 5:
            case 6:
                damage = side4Damages[Player.level - 1] + Player.genius[5] * (Player.level == 3 ? 0.004f : 0.002f);
                break;
        }

        return damage * atk_base;
    }

    /// <summary>
    /// Cancelling the pending InitShooters stops the delayed start from restarting shooters during
    /// the pause.
    /// </summary>
    public override void StopAttack (float duration) {
        Debug.Log ("StopAttack");
        Player.autoShoot = false;
        for (int i = 0; i < leftShooters.Length; i++) {
            leftShooters[i].StopShoot();
            rightShooters[i].StopShoot();
        }
        bigShooter.StopShoot();
        CancelInvoke("InitShooters");
        CancelInvoke("ReAttack");
        Invoke ("ReAttack", duration);
    }

    /// <summary>
    /// InitShooters runs at once, without the 0.5 s delay, so damage and bullet ids are recomputed
    /// on resume.
    /// </summary>
    public override void ReAttack () {
        Player.autoShoot = true;
        InitShooters();
    }
}
