/*
 * Fires k bursts aimed at the player, or straight down when o == 1. Each burst is a rows of c
 * bullets, and rows are staggered by sb.delay instead of waits. After the bursts it calls
 * OnShootFinished, waits b seconds and calls Shoot again, unless backfire sends it to BackFire.
 */
using UnityEngine;
using System.Collections;

public class MultiShooter : SimpleShooter {
    float gap;
    Transform bullet;
    SimpleBullet sb;

    protected override void InitPara () {
        base.InitPara ();
        // gap is 3.84 / speed seconds, so speed 48 gives 0.08; each row j is delayed by gap * j.
        gap = 3.84f / speed;
    }

    protected override void Shoot() {
        if (mainPlane.backfire > 0) {
            BackFire();
            return;
        }
        StartCoroutine(ShootCoroutine());
    }

    IEnumerator ShootCoroutine() {
        this.LookAtTarget(GameControl.instance.player.transform);
        if (o == 1) {
            tran.up = Vector3.down;
        }
        for (int k = 0; k < this.k; k++) {
            for (int j = 0; j < a; j++) {
                for (int i = 0; i < c; i++) {
                    bullet = bulletPool.Spawn (bulletPool.prefabs [bulletName]);
                    shootPoint.position = (Vector2)shootPoint.position;
                    bullet.parent = shootPoint;
                    // Bullets are placed 2 units apart centred on the shoot point, so c = 3 gives
                    // -2, 0 and 2.
                    bullet.localPosition = new Vector3(i * 2 - 2 * (c - 1) / 2.0f, 0, -j * 0.1f);
                    // The two edge bullets sit one unit back along local y.
                    if (i == 0 || i == c - 1) {
                        bullet.localPosition += new Vector3(0, -1, 0);
                    }
                    bullet.eulerAngles = shootPoint.eulerAngles;
                    bullet.parent = bulletPool.transform;
                    sb = bullet.GetComponent<SimpleBullet> ();
                    sb.damage = damage;
                    sb.speed = speed;
                    sb.hitId = 2;
                    sb.delay = gap * j;
                }
            }
            // Waits out the delays of all a rows, plus interval, before the next burst.
            yield return new WaitForSeconds(gap * a + interval);
        }
        OnShootFinished();
        yield return new WaitForSeconds(b);
        Shoot();
    }
}
