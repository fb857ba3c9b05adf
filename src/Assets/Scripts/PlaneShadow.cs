/*
 * Controls a player plane that fires through two shooters and spawns pooled escort shadows of
 * three colours. OnSpawned reads the genius table, hooks game events in the "Main" scene and
 * starts a 4-second timer. Init schedules InitShooters, which sets the damages and the colour
 * weights that SpawnedShadow needs. Shadows come from hit-count milestones, destroyed planes, the
 * timer, damage taken and OnEx. SpawnPlane records the shadows it spawns so that OnDespawned can
 * return them to the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class PlaneShadow : Player {
    /// <summary>
    /// These tables are indexed by Player.level - 1, so InitShooters needs level 1 to 3. The genius
    /// tables replace them when genius[0] is set.
    /// </summary>
    private float[] damages = new float[]{0.044f, 0.050f, 0.06f};
    private float[] damageGenius = new float[]{0.06f, 0.07f, 0.08f};
    private float[] fdamages = new float[]{0f, 0.004f, 0.01f};
    private float[] fdamageGenius = new float[]{0f, 0.03f, 0.04f};
    
    private int hitCountTrigger = 15;
    private int hitCount;
    
    /// <summary>
    /// Relative weights for picking green, blue or red. They stay zero until InitShooters sets 0.4,
    /// 0.3 and 0.3, and while all three are zero SpawnedShadow spawns nothing.
    /// </summary>
    private float pGreen;
    private float pBlue;
    private float pRed;
    private float pSpawned = 0.5f;

    public List<Transform> shadowList = new List<Transform>();

    /// <summary>
    /// Slots 0 to 2 are checked against limitGreen, limitBlue and limitRed before a spawn, in the
    /// same colour order as shadowNames.
    /// </summary>
    public int[] shadowCounts = new int[4];
    private int limitGreen = 2;
    private int limitBlue = 1;
    private int limitRed = 2;

    private string[] shadowNames = new string[]{"ShadowGreen", "ShadowBlue", "ShadowRed", "ShadowBlack"};

    public SimpleShooter shooter;
    public SimpleShooter fShooter;

    private int trigger;

    private Vector3[] exPoses = new Vector3[]{
        new Vector3(-10f, -20f), new Vector3(0f, -20f), new Vector3(10f, -20f),
        new Vector3(-20f, -38f), new Vector3(-10f, -38f), new Vector3(0f, -38f), new Vector3(10f, -38f), new Vector3(20f, -38f)
    };

    SpawnPool pool
    {
        get
        {
            return PoolManager.Pools["Planes"];
        }
    }

    protected override void OnSpawned()
    {
        base.OnSpawned();
        
        if (Application.loadedLevelName.Equals("Main"))
        {
            GameControl.instance.onHitCountChange += OnHitCountChange;
            if (Player.genius[6] > 0) {
                GameControl.instance.onDestoryPlane += OnGenius12;
            }

            if (Player.genius[5] > 0) {
                SpawnPlane(3);
            }
        }

        hitCount = 0;
        exModeTime = 8f;

        if (Player.genius[1] > 0) {
            hitCountTrigger = 20;
            pSpawned = 1f;
        }

        // With genius[0] at 0 this gives 1/9, about 0.111, and at 1 it gives 1/12, about 0.083.
        // CopilotData gets the same value.
        shooter.b = 1f / (9f + 3f * Player.genius[0]);
        CopilotData.SetTypeFactor(shooter.b);

        limitGreen = 2;
        limitBlue = 1;
        limitRed = 2;

        if (Player.genius[3] > 0) {
            limitGreen = 5;
            limitBlue = 2;
            limitRed = 3;
        }

        if (Player.genius[2] > 0) {
            hp.onHurt += HandleonHurt;
            bombDamage = 40;
        }

        shooter.speed = 100f;
        shooter.countHit = true;

        // Starts the 4-second chain. SpawnedCall rolls with chance 1, and every roll that passes
        // the early checks restarts this timer.
        SpawnedWaitForSeconds(4f);
    }

    /// <summary>
    /// The red shadow is not counted in shadowCounts, so limitRed does not apply here. Its damage
    /// is 1.2 times atk_base.
    /// </summary>
    void HandleonHurt (Health hp) {
        ShadowRed sr = SpawnPlane(2).GetComponent<ShadowRed>();
        sr.damage = atk_base * 1.2f;
    }

    public override void Init()
    {
        base.Init();
        Invoke("InitShooters", 0.5f);
    }

    void OnGenius12(int data) {
        SpawnedShadow(0.3f);
    }

    void InitShooters () {
        if (rushing) {
            return;
        }

        if (!Player.autoShoot) {
            return;
        }

        shooter.damage = Player.genius[0] > 0 ? damageGenius[Player.level - 1] : damages[Player.level - 1];
        shooter.damage *= atk_base;
        
        shooter.StartShootNow();

        pGreen = 0.4f;
        pBlue = 0.3f;
        pRed = 0.3f;

        if (Player.level > 1) {
            fShooter.damage = Player.genius[0] > 0 ? fdamageGenius[Player.level - 1] : fdamages[Player.level - 1];
            fShooter.damage *= atk_base;
            fShooter.b = 0.5f;
            fShooter.speed = shooter.speed;
            fShooter.StartShootNow();
        }
        else {
            fShooter.StopShoot();
        }

        trigger = 0;
        CancelInvoke("PlaySound");
        InvokeRepeating("PlaySound", 0f, 0.4f);
    }

    void PlaySound () {
        if (Player.level == 5) {
            MediaPlayer.PlaySound("花翼子弹33");
            return;
        }
        MediaPlayer.PlaySound("花翼子弹1");
        if (Player.level >= 3) {
            trigger %= 3;//每执行一次，累加1，大于等于步长，置0
            if (trigger == 0) {
                MediaPlayer.PlaySound("花翼子弹2");
            }
            trigger++;
        }
    }

    /// <summary>
    /// With the defaults, every 15 hit events give a 0.5 chance of a shadow.
    /// </summary>
    void OnHitCountChange (int data) {
        hitCount ++;
        if (hitCount >= hitCountTrigger) {
            hitCount = 0;
            SpawnedShadow(pSpawned);
        }
    }

    void SpawnedShadow (float pSpawned) {
        bool spawn = Random.Range (0f, 1f) < pSpawned;
        if (!spawn) {
            return;
        }

        if (pGreen + pBlue + pRed == 0f) {
            return;
        }

        if (!gameObject.activeInHierarchy) {
            return;
        }

        // The timer restarts before the colour is picked, so the chain keeps going even when the
        // chosen colour is at its limit.
        SpawnedWaitForSeconds(4f);

        int index = -1;
        // The weights form cumulative ranges. Example with 0.4/0.3/0.3: r = 0.55 is not below 0.4
        // but is below 0.7, so blue is picked, and if one blue is already counted nothing spawns.
        // An r equal to the full sum leaves index at -1.
        float r = Random.Range (0f, pGreen + pBlue + pRed);
        if (r < pGreen) {
            index = 0;
            if (shadowCounts[0] >= limitGreen) {
                return;
            }
            shadowCounts[0] ++;
        }
        else if (r < pGreen + pBlue) {
            index = 1;
            if (shadowCounts[1] >= limitBlue) {
                return;
            }
            shadowCounts[1] ++;
        }
        else if (r < pGreen + pBlue + pRed) {
            index = 2;
            if (shadowCounts[2] >= limitRed) {
                return;
            }
            shadowCounts[2] ++;
        }
         
        if (index != -1) {
            SpawnPlane(index);
        }
    }

    /// <summary>
    /// Cancelling first keeps at most one SpawnedCall pending, so each call only pushes the
    /// deadline back.
    /// </summary>
    void SpawnedWaitForSeconds (float seconds) {
        CancelInvoke("SpawnedCall");
        Invoke("SpawnedCall", seconds);
    }

    void SpawnedCall () {
        Debug.Log ("4 s call");
        SpawnedShadow(1f);
    }

    Transform SpawnPlane (int index) {
        Transform t = pool.Spawn(pool.prefabs[shadowNames[index]]);
        ShadowPlane sp = t.GetComponent<ShadowPlane>();
        sp.mainPlane = this;
        shadowList.Add(t);
        return t;
    }

    /// <summary>
    /// Spawns eight green shadows that enter from y -60 under their slots, then tops blue up to
    /// limitBlue. Red pairs arrive every second from 1 s until StopEx runs after exModeTime. The
    /// green and red shadows here skip SpawnPlane and shadowCounts.
    /// </summary>
    public void OnEx () {
        for (int i = 0; i < exPoses.Length; i++) {
            Transform t = pool.Spawn(pool.prefabs[shadowNames[0]]);
            ShadowGreen sg = t.GetComponent<ShadowGreen>();
            sg.ResetTarget(new Vector3(exPoses[i].x, -60), exPoses[i]);
        }

        while (shadowCounts[1] < limitBlue) {
            SpawnPlane(1);
            shadowCounts[1]++;
        }

        Invoke("StopEx", exModeTime);
        InvokeRepeating("SpawnRedEx", 1f, 1f);
    }

    void SpawnRedEx () {
        for (int i = 0; i < 2; i++) {
            pool.Spawn(pool.prefabs[shadowNames[2]]);
        }
    }

    void StopEx () {
        // OnDespawned also calls StopEx, so it cancels its own pending call as well.
        CancelInvoke("StopEx");
        CancelInvoke("SpawnRedEx");
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();
        CancelInvoke("PlaySound");
        CancelInvoke("InitShooters");
        CancelInvoke ("StopEx");

        if (Application.loadedLevelName.Equals("Main"))
        {
            GameControl.instance.onHitCountChange -= OnHitCountChange;
            GameControl.instance.onDestoryPlane -= OnGenius12;
        }

        hp.onHurt -= HandleonHurt;

        // Only shadows the pool still reports as spawned are despawned, since some may already
        // have been returned.
        for (int i = shadowList.Count - 1; i >= 0; i--) {
            if (pool.IsSpawned(shadowList[i])) {
                pool.Despawn (shadowList[i]);
            }
        }

        StopEx ();
    }

    /// <summary>
    /// These overrides are empty, so for this plane they have no effect on shooting.
    /// </summary>
    public override void StopAttack (float duration) {
        
    }

    public override void ReAttack () {
        
    }
}
