/*
 * Base for the enemy shooters: it holds the tuning fields, takes bullets from the "Bullets" pool
 * and runs the fire cycle. Each StartShoot variant stops any running cycle, loads parameters
 * through InitPara, then calls Shoot now or after a delay. The base Shoot fires one bullet along
 * the shooter's heading and reschedules itself every b seconds. OnDespawned clears listeners and
 * stops firing, so a reused pooled instance carries no old cycle.
 */
using UnityEngine;
using PathologicalGames;

public class SimpleShooter : MonoBehaviour
{
    public delegate void ShooterEvent(SimpleShooter shooter);
    public float damage;
    public float speed = 60;
    public float interval = 0.2f;
    public Transform shootPoint;
    public string bulletName;
    public bool countHit;
    public string hitFXName;
    public Enemy mainPlane;
    public int score;
    public int index;
    public int bulletId;
    public bool autoDestory;
    /// <summary>
    /// Generic pattern parameters that each shooter subclass reads in its own way. InitPara
    /// overwrites them from aType when one is set.
    /// </summary>
    public float o;
    public float a;
    public float b;
    public float c;
    public float k;
    public string i;
    public float scale = 1f;
    public AttackType aType;
    public SimpleAI ai;
    public bool targeted;
    public bool callBack;
    public SoundTrigger soundTrigger;

    /// <summary>
    /// Multipliers worked out in InitPara: coe1 scales the pause b and coe2 scales the speed.
    /// </summary>
    protected float coe1;
    protected float coe2;

    protected bool pause = true;

    protected Transform tran;

    public event ShooterEvent onShootFinished;

    protected SpawnPool bulletPool
    {
        get
        {
            return PoolManager.Pools["Bullets"];
        }
    }

    void Awake()
    {
        tran = transform;
    }

    void OnSpawned()
    {
        if(!Application.loadedLevelName.Equals("Main")) return;

        // In the "Main" scene a spawned shooter drops its attack type, so InitPara keeps the
        // current field values unless aType is set again.
        aType = null;
    }

    protected virtual void OnDespawned()
    {
        onShootFinished = null;
        StopShoot();
        countHit = false;
        scale = 1;
        targeted = false;
        autoDestory = false;
    }

    public void StopShoot()
    {
        CancelInvoke("Shoot");
        StopAllCoroutines();
        pause = true;
    }

    public void StartShoot()
    {
        // Stopping first keeps two cycles from running at once when a start is called on an active
        // shooter.
        StopShoot();

        InitPara();

        Invoke("Shoot", 1f);
    }

    public void StartShoot(float delay)
    {
        StopShoot();

        InitPara();

        Invoke("Shoot", delay);
    }

    public void StartShootNow()
    {
        StopShoot();

        InitPara();

        Shoot();
    }

    protected virtual void InitPara()
    {
        if (shootPoint != null)
            shootPoint.position = shootPoint.position.GetVector2();
        
        pause = false;
        coe1 = 0;
        coe2 = 0;

        // With copilot type 3, the two args divided by 500 become raw adjustments; args 100 and 50
        // give 0.2 and 0.1.
        if(CopilotData.Instance.type == 3)
        {
            coe1 = CopilotData.Instance.args[0] / 500f;
            coe2 = CopilotData.Instance.args[1] / 500f;
        }

        if (aType != null)
        {
            if (mainPlane)
            {
                // 调整系数
                float delayCoe = 1f;
                float speedCoe = 1f;
                float epw = GameControl.instance.loader.epw;
                // Tiers by epw: below 1388 the delay factor is 0.5 and the speed factor 1.2,
                // stepping down to 0.35 and up to 1.8 at 7408 and above.
                delayCoe = epw < 1388 ? 0.5f : (epw < 3368 ? 0.45f : (epw < 7408 ? 0.4f : 0.35f));
                speedCoe = epw < 1388 ? 1.2f : (epw < 3368 ? 1.4f : (epw < 7408 ? 1.6f : 1.8f));

                // When appearance / 10 is 3, the adjustments are multiplied by five and scaled by
                // the tiers. Raw coe1 0.2 at epw 2000 gives (1 + 1) × 0.45 = 0.9. Otherwise they
                // apply directly, so 0.2 gives 1.2.
                if (mainPlane.ai.stageData.appearance / 10 == 3)
                {
                    coe1 = (1 + 5 * coe1) * delayCoe;
                    coe2 = (1 - 5 * coe2) * speedCoe;
                }
                else
                {
                    coe1 = 1 + coe1;
                    coe2 = 1 - coe2;
                }
            }

            a = aType.a;
            o = aType.o;
            b = aType.b * coe1;
            c = aType.c;
            k = aType.k;
            interval = aType.i;
            speed = aType.s * coe2;
        }
    }

    protected virtual void Shoot()
    {
        Transform bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
        bullet.position = tran.position;
        bullet.eulerAngles = tran.eulerAngles;
        bullet.localScale = new Vector3(scale, scale, 1);
        var sb = bullet.GetComponent<SimpleBullet>();
        sb.damage = damage;
        sb.speed = speed;
        sb.countHit = countHit;
        sb.hitFXName = hitFXName;
        sb.hitId = bulletId;

        if (soundTrigger)
            soundTrigger.Trig();

        // Reschedules itself every b seconds until StopShoot cancels it.
        Invoke("Shoot", this.b);
    }

    public void LookAtTarget(Transform target)
    {
        // Points the local up axis at the target in the XY plane. The subclasses treat up as the
        // firing direction.
        tran.up = (target.position - tran.position).GetVector2();
    }

    protected void LookAtPlayer()
    {
        LookAtTarget(GameControl.instance.player.transform);
    }

    protected float GetAngle(Vector3 target)
    {
        Vector3 delta = target - tran.position;
        // Atan2(x, y) measures from +y, and negating it gives a z rotation; a target straight to
        // the right gives -90.
        float angles = Mathf.Atan2(delta.x, delta.y) * Mathf.Rad2Deg;
        return -1 * angles;
    }

    protected void BackFire()
    {
        Debug.Log("backFire " + mainPlane.backfire);
        // The plane takes its stored backfire as damage, and the value is then cleared, so it
        // applies once.
        mainPlane.hp.GetDamage(mainPlane.backfire);
        mainPlane.backfire = 0;
    }

    protected void OnShootFinished()
    {
        if (onShootFinished != null) onShootFinished(this);
    }
}
