/*
 * Launches mirrored pairs of MeteorBullet projectiles. For each of a waves it fires c pairs 0.3
 * seconds apart, and each pair is set from the j-th entry of the angle, turn and distance tables.
 * Unlike the other shooters, the backfire branch here also reschedules Shoot after b and calls
 * OnShootFinished.
 */
using UnityEngine;
using System.Collections;

public class MeteorShooter : SimpleShooter {
    Transform bullet;
    MeteorBullet sBullet;

    private float[] distances = new float[]{24, 24, 24, 36};
    private float[] shootAngles = new float[]{45, 65, 80, 65};
    private float[] turnAngles = new float[]{215, 205, 205, 225};

    protected override void Shoot() {
        if (mainPlane.backfire > 0) {
            BackFire();
            Invoke("Shoot", b);
            OnShootFinished();
            return;
        }
        StartCoroutine(ShootCoroutine());
    }

    protected override void InitPara() {
        base.InitPara();
    }

    IEnumerator ShootCoroutine() {
        // The stop time matches the length of the wave loop: c = 2, interval = 1 and a = 3 give
        // (0.6 + 1) * 3 = 4.8 seconds.
        mainPlane.StopMoving((0.3f * c + interval) * a);
        for (int i = 0; i < a; i++) {
            // j indexes the four-entry tables, so c must not exceed 4.
            for (int j = 0; j < c; j++) {
                for (int k = 0; k < 2; k++) {
                    bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
                    bullet.position = (Vector2)shootPoint.position;
                    // k*2-1 is -1 and then +1, mirroring both the launch angle and the turn angle.
                    bullet.eulerAngles = new Vector3(0, 0, shootAngles[j]) * (k*2-1);
                    sBullet = bullet.GetComponent<MeteorBullet>();
                    sBullet.sb.damage = damage;
                    sBullet.sb.speed = speed;
                    sBullet.angle = new Vector3(0, 0, turnAngles[j]) * (k*2-1);
                    sBullet.distance = distances[j];
                }
                yield return new WaitForSeconds(0.3f);

            }
            yield return new WaitForSeconds(interval);
        }
        OnShootFinished();
        yield return new WaitForSeconds(b);
        Shoot();
    }
}
