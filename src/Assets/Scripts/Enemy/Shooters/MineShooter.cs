/*
 * Drops a mines 0.2 seconds apart; each is a MineBullet told which sub-bullet prefab to use. Then
 * it calls OnShootFinished, waits b seconds and calls Shoot again. Shoot goes to BackFire instead
 * while mainPlane.backfire is positive.
 */
using UnityEngine;
using System.Collections;

public class MineShooter : SimpleShooter {
    Transform bullet;
    MineBullet mb;
    string subName;

    protected override void Shoot() {
        if (mainPlane.backfire > 0) {
            BackFire();
            return;
        }
        StartCoroutine(ShootCoroutine());
    }

    protected override void InitPara() {
        base.InitPara();
        // The sub-bullet key is "Mine" followed by k.
        subName = "Mine" + k;
    }

    IEnumerator ShootCoroutine() {
        for (int i = 0; i < a; i++) {
            if (o == 0) {
                LookAtPlayer();
            } else {
                // The heading is GetAngle's result plus an integer jitter from -30 to 29 degrees.
                float angle = GetAngle(new Vector3(0, -50, 0)) + Random.Range(-30, 30);
                tran.eulerAngles = new Vector3(0, 0, angle);
            }

            // When targeted, the first three mines override heading and speed: straight down at
            // 48, then 150 and -150 degrees at 30. Later mines keep the aim set above.
            if (targeted) {
                switch (i) {
                    case 0:
                        tran.up = Vector3.down;
                        // These lines write the speed field itself, so it keeps the last value set
                        // here for later mines and later volleys.
                        speed = 48;
                        break;
                    case 1:
                        tran.eulerAngles = new Vector3(0, 0, 150);
                        speed = 30;
                        break;
                    case 2:
                        tran.eulerAngles = new Vector3(0, 0, -150);
                        speed = 30;
                        break;
                }
            }
            bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = (Vector2)shootPoint.position;
            bullet.eulerAngles = shootPoint.eulerAngles;
            mb = bullet.GetComponent<MineBullet>();
            mb.bulletName = subName;
            mb.duration = c;
            mb.damage = damage;
            mb.speed = speed;
            mb.hitId = 9;
            // The flag is true only when interval is exactly 0.
            mb.destroyBullet = interval == 0;
            yield return new WaitForSeconds(0.2f);
        }
        OnShootFinished();
        yield return new WaitForSeconds(b);
        Shoot();
    }
}
