/*
 * Sweeps a row of c bullets through k steps. It starts at heading 180 - interval, fires a row
 * spaced 3 units across the muzzle, waits 0.3 s, then turns by a degrees. Here interval serves as
 * an angle, not a time. On backfire, it schedules the next Shoot after b and raises the finished
 * event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class RotateShooter : SimpleShooter
{
    Transform bullet;
    SimpleBullet sb;
    protected override void Shoot()
    {
        if(mainPlane.backfire > 0)
        {
            BackFire();
            Invoke("Shoot", b);
            OnShootFinished();
            return;
        }
        StartCoroutine(ShootCoroutine());
    }


    protected override void InitPara()
    {
        base.InitPara();
    }

    IEnumerator ShootCoroutine()
    {
        // One 0.3 s step per turn; k = 5 freezes the plane for 1.5 s.
        mainPlane.StopMoving(0.3f * k);
        tran.eulerAngles = new Vector3(0, 0, 180 - interval);

        for (int i = 0; i < k; i++)
        {
            for (int j = 0; j < c; j++)
            {
                bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
                shootPoint.position = shootPoint.position.GetVector2();
                // Parenting makes localPosition an offset along the muzzle's x axis. Moving the
                // bullet back under the pool keeps the placed world position.
                bullet.parent = shootPoint;
                bullet.localPosition = new Vector3(-3f * j, 0, 0);
                bullet.parent = bulletPool.transform;
                bullet.eulerAngles = shootPoint.eulerAngles;
                sb = bullet.GetComponent<SimpleBullet>();
                sb.damage = damage;
                sb.speed = speed;
                sb.hitId = 1;
            }
            yield return new WaitForSeconds(0.3f);
            tran.eulerAngles += new Vector3(0, 0, a);
        }

        OnShootFinished();

        yield return new WaitForSeconds(b);
        Shoot();
    }
}
