/*
 * Fires rows of parallel bullets aimed at the player, and repeats the cycle after b seconds. Each
 * of a rows holds c bullets placed 5 units apart. With o == 1, each row's heading is jittered
 * within areaAngle of the angle cached right after aiming.
 */
using UnityEngine;
using System.Collections;

public class DisappearShooter : SimpleShooter {
    private Vector3 cachedAngle;
    Transform bullet;
    SimpleBullet sb;
    private float areaAngle = 15;
    protected override void InitPara() {
        base.InitPara();
    }

    protected override void Shoot() {
        if (mainPlane.backfire > 0) {
            BackFire();
            return;
        }

        StartCoroutine(ShootCoroutine());
    }

    IEnumerator ShootCoroutine() {
        LookAtPlayer();
        // The angle is cached so each random jitter is relative to the player direction, not to
        // the previous jittered angle.
        cachedAngle = tran.eulerAngles;
        for (int i = 0; i < a; i++) {
            if (o == 1) {
                float targetAngle = cachedAngle.z + Random.Range(-areaAngle / 2, areaAngle / 2);
                tran.eulerAngles = new Vector3(0, 0, targetAngle);
            }
            for (int j = 0; j < c; j++) {
                bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
                shootPoint.position = (Vector2)shootPoint.position;
                // Parenting to the shoot point lets localPosition place the bullet across its
                // facing; c = 3 gives offsets -5, 0 and 5. The bullet is then moved back under the
                // pool and keeps its world position.
                bullet.parent = shootPoint;
                bullet.localPosition = new Vector3(j * 5 - 5 * (c - 1) / 2.0f, 0, 0);
                bullet.eulerAngles = shootPoint.eulerAngles;
                bullet.parent = bulletPool.transform;
                sb = bullet.GetComponent<SimpleBullet>();
                sb.damage = damage;
                sb.speed = speed;
                sb.hitId = 5;
            }
            yield return new WaitForSeconds(interval);
        }
        OnShootFinished();
        yield return new WaitForSeconds(b);
        Shoot();
    }
}
