/*
 * Fires a pair of opposite bullet streams from a rotating shooter, then repeats after waiting b;
 * while the main plane's backfire is positive it calls BackFire instead. A volley turns the
 * shooter c times by 120 / c degrees, repeated a times, and holds the plane still for the whole
 * volley.
 */
using PathologicalGames;
using UnityEngine;
using System.Collections;

public class TaiJiShooter : SimpleShooter {

    private Vector3 cachedAngles;
    private Transform bullet;
    private SimpleBullet sb;

    protected override void Shoot() {
        if (mainPlane.backfire > 0) {
            BackFire();
        }else {
            StartCoroutine(ShootCoroutine());
        }
    }

    protected override void InitPara()
    {
        base.InitPara();
    }

    private IEnumerator ShootCoroutine() {
        // The plane is held for interval * c * a seconds, which matches the volley, since each of
        // the a * c steps waits interval.
        mainPlane.StopMoving(interval * c * a);

        cachedAngles = tran.eulerAngles;
        // Starting 60 degrees back makes the first pass end 60 degrees past the original angle;
        // with c = 4 the steps land at -30, 0, 30 and 60.
        tran.eulerAngles = new Vector3(0, 0, cachedAngles.z - 60);
        for (int k = 0; k < a; k++)
        {
            for (int j = 0; j < c; j++)
            {
                tran.eulerAngles += new Vector3(0, 0, 120 / c);
                for (int i = 0; i < 2; i++)
                {
                    bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
                    shootPoint.position = (Vector2)shootPoint.position;
                    // The second bullet of each pair takes the mirrored shoot-point offset and
                    // faces 180 degrees the other way.
                    bullet.position = tran.position + shootPoint.localPosition * (i == 0 ? 1 : -1);
                    bullet.position = (Vector2)bullet.position;
                    bullet.eulerAngles = i == 0 ? tran.eulerAngles : tran.eulerAngles + new Vector3(0, 0, 180);
                    
                    sb = bullet.GetComponent<SimpleBullet>();
                    sb.speed = speed;
                    sb.damage = damage;
                    sb.hitId = 13;
                }
                yield return new WaitForSeconds(interval);
            }
        }

        tran.eulerAngles = cachedAngles;
        OnShootFinished();
        yield return new WaitForSeconds(b);
        // Calling Shoot again after b makes the pattern repeat indefinitely.
        Shoot();
    }

}
