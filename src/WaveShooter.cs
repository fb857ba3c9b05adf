/*
 * Fires k WaveBullets from the shoot point, interval seconds apart, with the shooter turned to 180
 * degrees, then waits b and fires again. When the main plane's backfire is positive it calls
 * BackFire instead.
 */
using PathologicalGames;
using UnityEngine;
using System.Collections;

public class WaveShooter : SimpleShooter {

    private Transform bullet;
    private SimpleBullet sb;
    private WaveBullet wb;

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
        tran.eulerAngles = new Vector3(0, 0, 180);

        for (int i = 0; i < k; i++)
        {
            bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = (Vector2)shootPoint.position;
            bullet.eulerAngles = shootPoint.eulerAngles;

            wb = bullet.GetComponent<WaveBullet>();
            // a and c are multiplied by 60 before they reach the bullet, so 0.5 becomes 30.
            wb.a = a * 60;
            wb.c = c * 60;

            sb = wb.sb;
            sb.damage = damage;
            sb.speed = speed;
            sb.hitId = 0;
            yield return new WaitForSeconds(interval);
        }
        OnShootFinished();
        yield return new WaitForSeconds(b);
        Shoot();
    }

}
