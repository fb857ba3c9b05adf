/*
 * Scatters a bullets in random directions. Each is a TraceBullet sent to one of c target points,
 * and a Target marker from the Items pool is dropped at each point. Mode o = 1 spreads the points:
 * fixed offsets from the plane when targeted and c is 3 or 4, otherwise random. Other modes put
 * every point on the player's position. The cycle repeats after b unless a backfire is pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class PointShooter : SimpleShooter
{
    /// <summary>
    /// Offsets from the plane for three or four targets. They are indexed by target number, so c
    /// must match the array length when these are used.
    /// </summary>
    Vector3[] deltaPos3 = new Vector3[] { new Vector3(0, -36), new Vector3(-0.4f, -0.3f) * 60, new Vector3(0.4f, -0.3f) * 60 };
    Vector3[] deltaPos4 = new Vector3[] {new Vector3(0.4f, -0.2f) * 60, new Vector3(-0.4f, -0.2f) * 60, new Vector3(0.2f, -0.4f) * 60,
        new Vector3(-0.2f, -0.4f) * 60
    };

    protected override void InitPara()
    {
        base.InitPara();
        // a becomes the total bullet count. For example, a = 2 and c = 3 give 6 bullets, handed
        // out round-robin by i % targetPoses.Length.
        a = a * c;
    }

    protected override void Shoot()
    {
        if(mainPlane.backfire > 0)
        {
            BackFire();
            return;
        }
        StartCoroutine(ShootCoroutine());
    }

    Vector3 GetRomdomPos() {
        // Integer Random.Range excludes its upper bound, so x runs from -25 to 24 and y from -30
        // to 9. These are absolute coordinates, not offsets from the plane.
        return new Vector3(Random.Range(-25, 25), Random.Range(-30, 10), 0);
    }

    IEnumerator ShootCoroutine()
    {
        Vector3[] targetPoses = new Vector3[(int)c];

        if (o == 1f) {
            for (int i = 0; i < targetPoses.Length; i++)
            {
                if (targeted)
                {
                    if(c == 3)
                    {
                        targetPoses[i] = tran.position + deltaPos3[i];
                    }
                    else if (c == 4)
                    {
                        targetPoses[i] = tran.position + deltaPos4[i];
                    }
                    else
                    {
                        targetPoses[i] = GetRomdomPos();
                    }
                }
                else {
                    targetPoses[i] = GetRomdomPos();
                }
                SetTarget(targetPoses[i]);
            }
        }
        else {
            for (int i = 0; i < targetPoses.Length; i++)
            {
                targetPoses[i] = GameControl.instance.player.transform.position;
            }
            // Every target is the player's position here, so only one marker is spawned.
            SetTarget(targetPoses[0]);
        }

        for (int i = 0; i < a; i++)
        {
            Transform bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = shootPoint.position.GetVector2();
            bullet.eulerAngles = new Vector3(0, 0, Random.Range(0, 360));
            TraceBullet tb = bullet.GetComponent<TraceBullet>();
            tb.speed = speed;
            tb.shooter = this;
            tb.tracePos = targetPoses[i % targetPoses.Length];

            tb.bullet.damage = damage;
            tb.bullet.speed = GetSpeedByAngle(bullet.eulerAngles.z);
            tb.bullet.hitId = 4;
        }
        OnShootFinished();

        yield return new WaitForSeconds(b);
        Shoot();
    }

    void SetTarget(Vector3 pos) {
        PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["Target"]).position = pos;
    }
    
    float GetSpeedByAngle(float angle) {
        // Adding 45 centres each 90-degree band on an axis. Angles near 0 or 180 give even values
        // and angles near 90 or 270 give odd ones; for example, 100 becomes 145 / 90 = 1, which is
        // odd.
        int quadrant = (int)(angle + 45) / 90;
        if(quadrant % 2 == 0)
        {
            // Even bands get speed 6, 12 or 18. Odd bands get 6 to 24 in steps of 6.
            return Random.Range(1, 4) * 6;
        }
        return Random.Range(1, 6) * 6;
    }
}
