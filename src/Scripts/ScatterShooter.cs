/*
 * Fires a single bullets, one per interval, each somewhere within a 15-degree cone. The cone's
 * centre points at the player when o = 0 and straight down otherwise. Afterwards it restores the
 * heading and repeats after b.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class ScatterShooter : SimpleShooter
{
    Vector3 cachedAngle;
    Transform bullet;
    SimpleBullet sb;

    protected override void InitPara()
    {
        base.InitPara();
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

    IEnumerator ShootCoroutine()
    {
        float areaAngle = 15f;
        if (o == 0f)
            LookAtPlayer();
        else
            tran.up = Vector3.down;
        cachedAngle = tran.eulerAngles;
        for (int i = 0; i < a; i++)
        {
            // The random offset of ±7.5 degrees is taken from the cached base, not from the
            // previous shot, so the cone stays fixed.
            float targetAngle = cachedAngle.z + Random.Range(-areaAngle / 2, areaAngle / 2);
            tran.eulerAngles = new Vector3(0, 0, targetAngle);
            bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = shootPoint.position.GetVector2();
            bullet.eulerAngles = shootPoint.eulerAngles;
            sb = bullet.GetComponent<SimpleBullet>();
            sb.damage = damage;
            sb.speed = speed;
            sb.hitId = 3;
            yield return new WaitForSeconds(interval);
        }
        // The loop leaves tran at the last random angle, so the base heading is put back.
        tran.eulerAngles = cachedAngle;

        OnShootFinished();

        yield return new WaitForSeconds(b);
        Shoot();
    }
}
