/*
 * Fires a single bullets one interval apart, then calls OnShootFinished, waits b seconds and calls
 * Shoot again. Shoot goes to BackFire instead while mainPlane.backfire is positive.
 */
using UnityEngine;
using System.Collections;

public class OneShooter : SimpleShooter {
    Transform bullet;
    SimpleBullet sb;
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
        // Aims once at the start. With o other than 0 every bullet keeps this heading, while o ==
        // 0 re-aims before each shot.
        LookAtPlayer();
        for (int i = 0; i < a; i++) {
            if (o == 0) {
                LookAtPlayer();
            }
            bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = (Vector2)shootPoint.position;
            bullet.eulerAngles = shootPoint.eulerAngles;
            sb = bullet.GetComponent<SimpleBullet>();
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
