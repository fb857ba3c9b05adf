/*
 * Fires a pairs of side-by-side bullets one interval apart, then calls OnShootFinished, waits b
 * seconds and calls Shoot again. Shoot goes to BackFire instead while mainPlane.backfire is
 * positive.
 */
using UnityEngine;
using System.Collections;
public class DoubleShooter : SimpleShooter {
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
        if (o == 0) {
            LookAtPlayer();
        } else {
            tran.eulerAngles = new Vector3(0, 0, 180);
        }
        for (int i = 0; i < a; i++) {
            for (int j = 0; j < 2; j++) {
                bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
                shootPoint.position = (Vector2)shootPoint.position;
                bullet.parent = shootPoint;
                // j = 0 gives local x = 30c and j = 1 gives 30c - 60c = -30c, so the pair is
                // symmetric about the shoot point; c = 0.5 puts them at -15 and 15.
                bullet.localPosition = new Vector3(c * 30 - j * 60 * c, 0, 0);
                // Reparenting to the pool keeps the world position that was just set in
                // shoot-point space.
                bullet.parent = bulletPool.transform;
                bullet.eulerAngles = shootPoint.eulerAngles;
                sb = bullet.GetComponent<SimpleBullet>();
                sb.damage = damage;
                sb.speed = speed;
                sb.hitId = 0;
            }
            yield return new WaitForSeconds(interval);
        }
        OnShootFinished();
        yield return new WaitForSeconds(b);
        Shoot();
    }
}
