/*
 * Fires k bursts of c rows, each row holding a jittered bullets side by side. Rows are 0.05
 * seconds apart and bursts are interval apart. After the bursts it calls OnShootFinished, waits b
 * seconds and calls Shoot again, unless mainPlane.backfire sends it to BackFire.
 */
using UnityEngine;
using System.Collections;

public class MessShooter : SimpleShooter {
    Transform bullet;
    SimpleBullet sb;
    Vector3 delta;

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
        // The loop variable k hides the field, so the bound has to be written as this.k.
        for (int k = 0; k < this.k; k++) {
            // The aim is refreshed once per burst, not once per row.
            if (o == 0) {
                LookAtPlayer();
            } else {
                tran.eulerAngles = new Vector3(0, 0, 180);
            }

            for (int j = 0; j < c; j++) {
                for (int i = 0; i < a; i++) {
                    delta = new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(-1.5f, 1.5f));
                    bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
                    shootPoint.position = (Vector2)shootPoint.position;
                    bullet.parent = shootPoint;
                    // Bullets sit 4.8 units apart centred on the shoot point; a = 3 places them at
                    // -4.8, 0 and 4.8. Each is then shifted by up to 1.5 units on each axis.
                    bullet.localPosition = new Vector3(i * 4.8f - 4.8f * (a - 1) / 2.0f, 0f) + delta;
                    bullet.eulerAngles = shootPoint.eulerAngles;
                    bullet.parent = bulletPool.transform;
                    // The z is set to -0.1 times the row index, stacking rows in depth.
                    bullet.position = new Vector3(bullet.position.x, bullet.position.y, -j * 0.1f);
                    sb = bullet.GetComponent<SimpleBullet>();
                    sb.damage = damage;
                    sb.speed = speed;
                    sb.hitId = 2;
                }
                yield return new WaitForSeconds(0.05f);
            }
            yield return new WaitForSeconds(interval);
        }
        OnShootFinished();
        yield return new WaitForSeconds(b);
        Shoot();
    }
}
