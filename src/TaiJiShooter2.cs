/*
 * Fires bursts of four bullets at right angles to one another, turning the shooter 8 degrees
 * between bursts, then repeats after waiting b; when the main plane's backfire is positive it
 * calls BackFire instead. A volley has c arms of a bursts each, 0.05 seconds apart, and the plane
 * is held still for that span.
 */
using PathologicalGames;
using UnityEngine;
using System.Collections;

public class TaiJiShooter2 : SimpleShooter {

    private Vector3 cachedAngles;
    private Transform bullet;
    private SimpleBullet sb;

    protected override void Shoot() {
        if (mainPlane.backfire > 0) {
            BackFire();
        }
        else {
            StartCoroutine(ShootCoroutine());
        }
    }

    protected override void InitPara()
    {
        base.InitPara();
        Debug.Log(a + "," + c);
    }

    private IEnumerator ShootCoroutine() {
        // 0.05 * a * c equals the total wait of the a * c bursts below.
        mainPlane.StopMoving(0.05f * a * c);
        for (int k = 0; k < c; k++)
        {
            cachedAngles = tran.eulerAngles;
            for (int j = 0; j < a; j++)
            {
                tran.eulerAngles += new Vector3(0, 0, 8);
                // The four directions are along up, against up, along right and against right,
                // which forms a cross.
                for (int i = 0; i < 4; i++)
                {
                    bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
                    bullet.position = tran.position;
                    switch(i)
                    {
                        case 0:  bullet.up = tran.up; break;
                        case 1: bullet.up = -tran.up; break;
                        case 2:  bullet.up = tran.right; break;
                        case 3: bullet.up = -tran.right; break;
                    }

                    sb = bullet.GetComponent<SimpleBullet>();
                    sb.speed = speed;
                    sb.damage = damage;
                    sb.hitId = 13;
                }
                yield return new WaitForSeconds(0.05f);
            }
            // Each arm starts 120 degrees past the start of the previous arm, so three arms begin
            // at 0, 120 and 240 degrees, whatever a is.
            tran.eulerAngles = cachedAngles + new Vector3(0, 0, 120);

        }
        OnShootFinished();
        yield return new WaitForSeconds(b);
        Shoot();
    }
}
