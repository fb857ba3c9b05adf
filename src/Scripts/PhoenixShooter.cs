/*
 * Fires pairs of bullets in a turning sweep. For each of a rounds it sets a start heading from
 * mode o and fires c steps, turning 5 degrees per step. Each step spawns two bullets 6 units apart
 * along the muzzle, and when doubleShoot is 2 it fires again at the mirrored heading. Modes 10 and
 * 11 read their headings from datas and always mirror. Modes below 10 pick a random turn
 * direction. After all rounds it raises the finished event, waits b and calls Shoot again, unless
 * a backfire is pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class PhoenixShooter : SimpleShooter
{
    Transform bullet;
    SimpleBullet sBullet;
    int doubleShoot;
    Vector3 deltaAngle = new Vector3(0, 0, 5);
    Vector3 cacheAngles;
	Dictionary<int, float[]> datas = new Dictionary<int, float[]>();

    protected override void Shoot()
    {
        if (mainPlane.backfire > 0) {
            BackFire ();
            return;
        }
		StartCoroutine(ShootCoroutine());
    }

	void Awake() {
		tran = transform;
		datas.Clear ();
		// Start headings, one per round, for modes 10 and 11. The default branch sets a to the
		// length of the list, so each round reads one entry.
		datas.Add (10, new float[] { 230, 200, 170, 215 });
		datas.Add (11, new float[] { 190, 160, 240 });
	}

    protected override void InitPara()
    {
        base.InitPara();
    }

    IEnumerator ShootCoroutine()
    {
		switch((int)o)
		{
		case 0:
			LookAtPlayer ();
			doubleShoot = 1;
			break;
		case 1:
			doubleShoot = 1;
			tran.eulerAngles = new Vector3 (0, 0, 180);
			break;
		case 2:
			doubleShoot = 1;
			break;
		default:
			deltaAngle = new Vector3 (0, 0, 5);
			a = datas [(int)o].Length;
			doubleShoot = 2;
			break;
		}
		// Each round costs c steps of 0.05 s plus interval. For example, c = 4, interval = 0.3 and
		// a = 3 freeze the plane for 1.5 s.
		mainPlane.StopMoving((0.05f * c + interval) * a);
		for (int i = 0; i < a; i++) {
			if (o == 2f)
				tran.eulerAngles = new Vector3 (0, 0, Random.Range (90, 270));
            if (o == 1f)
                tran.eulerAngles = new Vector3(0, 0, 180);
            if (o == 0f)
                LookAtPlayer();
            if (o < 10f)
                deltaAngle = new Vector3(0, 0, 5) * (Random.Range(0, 2) == 0 ? -1f : 1f);
            else
                deltaAngle = new Vector3(0, 0, 5);
            if(o > 2f)
              tran.eulerAngles = new Vector3(0, 0, datas[(int)o][i]);
            for (int k = 0; k < c; k++)
            {
                cacheAngles = tran.eulerAngles;
                for (int n = 0; n < doubleShoot; n++)
                {
                    // The second pass negates all Euler angles, which mirrors the heading: 200
                    // becomes -200, the same as 160.
                    if (n > 0)
                        tran.eulerAngles = -cacheAngles;
                    for (int j = 0; j < 2; j++)
                    {
                        bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
                        shootPoint.position = shootPoint.position.GetVector2();
                        // Parenting to the shoot point lets localPosition place the second bullet
                        // 6 units along the muzzle's own y axis. Moving it back under the pool
                        // keeps its world position.
                        bullet.parent = shootPoint;
                        bullet.eulerAngles = shootPoint.eulerAngles;
                        bullet.localPosition = new Vector3(0, 6 * j);
                        bullet.parent = bulletPool.transform;
                        sBullet = bullet.GetComponent<SimpleBullet>();
                        sBullet.damage = damage;
                        sBullet.speed = 0;
                        sBullet.hitId = 33;
                        sBullet.acceleration.delay = 0;
                        // Bullets start at rest and accelerate at a rate equal to the shooter's
                        // speed, capped at 1000.
                        sBullet.acceleration.a = speed;
                        sBullet.acceleration.MaxSpeed = 1000;
                        sBullet.acceleration.limitSpeed = -1;
                    }
                }
                // Restores the unmirrored heading before stepping, so the sweep advances from the
                // original angle.
                tran.eulerAngles = cacheAngles;
                tran.eulerAngles += deltaAngle;
                yield return new WaitForSeconds(0.05f)	;
            }
			if(o > 2f)
                interval = i == 2 ? 0.4f : 0.3f;
            yield return new WaitForSeconds(interval)	;
        }

        OnShootFinished();

        yield return new WaitForSeconds(b);
		Shoot();
	}
}
