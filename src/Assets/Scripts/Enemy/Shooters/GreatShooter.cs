/*
 * Sprays bullets in random directions for about c seconds, then calls OnShootFinished, waits b
 * seconds and calls Shoot again. Shoot goes to BackFire instead while mainPlane.backfire is
 * positive. InitPara turns a into a per-tick bullet count and a tick length.
 */
using UnityEngine;
using System.Collections;

public class GreatShooter : SimpleShooter {
    Transform bullet;
    SimpleBullet sBullet;

    private int doubleShoot = 1;
    private float[] distances = new float[]{24, 24, 24, 36};
    private float[] shootAngles = new float[]{45, 65, 80, 65};
    private float[] turnAngles = new float[]{215, 205, 205, 225};

    protected override void Shoot() {
        if (mainPlane.backfire > 0) {
            BackFire();
            return;
        }
        StartCoroutine(ShootCoroutine());
    }

    protected override void InitPara() {
        base.InitPara();
        // Above 30, two bullets fire per tick and the tick length doubles, so a = 40 gives
        // interval 0.05 and still about a shots per second.
        doubleShoot = a > 30 ? 2 : 1;
        interval = doubleShoot / a;
    }

    IEnumerator ShootCoroutine() {
        float deltaTime = 0;
        // Elapsed time is summed from interval rather than measured, so the burst runs about c /
        // interval ticks.
        while (deltaTime < c) {
            for (int j = 0; j < doubleShoot; j++) {
                // Each bullet below takes shootPoint's angles after this random turn.
                tran.eulerAngles = new Vector3(0f, 0f, Random.Range(0, 360));
                bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
                bullet.position = (Vector2)shootPoint.position;
                bullet.eulerAngles = shootPoint.eulerAngles;
                sBullet = bullet.GetComponent<SimpleBullet>();
                sBullet.damage = damage;
                sBullet.speed = speed;
                sBullet.hitId = 3;
            }
            deltaTime += interval;
            yield return new WaitForSeconds(interval);
        }
        OnShootFinished();
        yield return new WaitForSeconds(b);

        Shoot();
    }
}
