/*
 * Fires fanned volleys of CrawlBullet projectiles in a cycle that restarts itself. Shoot starts
 * ShootCoroutine unless mainPlane.backfire is positive. The coroutine spawns c volleys of a
 * bullets spaced 13 degrees apart, then calls OnShootFinished, waits b seconds and calls Shoot
 * again.
 */
using System.Collections;
using UnityEngine;

public class CrawlShooter : SimpleShooter {
    Transform bullet;
    SimpleBullet sb;
    CrawlBullet cb;

    protected override void Shoot() {
        if (mainPlane.backfire > 0) {
            BackFire();
            return;
        }
        StartCoroutine(ShootCoroutine());
    }

    protected override void InitPara() {
        base.InitPara();
    }

    IEnumerator ShootCoroutine() {
        if (o == 0) {
            LookAtPlayer();
        } else {
            tran.eulerAngles = new Vector3(0, 0, 180);
        }
        // The starting angle centres the fan on the current heading; with a = 3 the bullets go out
        // at z-13, z and z+13.
        float angles = tran.eulerAngles.z - (a - 1) * 13/2.0f;
        for (int j = 0; j < c; j++) {
            for (int i = 0; i < a; i++) {
                bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
                bullet.position = (Vector2)shootPoint.position;
                bullet.eulerAngles = new Vector3(0, 0, i * 13 + angles);
                cb = bullet.GetComponent<CrawlBullet>();
                // Speed is passed only through CrawlBullet.Init, while the inner SimpleBullet
                // speed is set to 0 below.
                cb.Init(speed);
                sb = cb.sb;
                sb.damage = damage;
                sb.speed = 0;
                sb.hitId = 0;
            }
            yield return new WaitForSeconds(interval);
        }
        OnShootFinished();
        yield return new WaitForSeconds(b);
        Shoot();
    }
}
