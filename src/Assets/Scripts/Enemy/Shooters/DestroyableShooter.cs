/*
 * Launches a string of missiles that can be shot down, in a repeating cycle. Each coroutine run
 * spawns a missiles one interval apart near the shoot point, calls OnShootFinished, waits b
 * seconds and calls Shoot again. Shoot goes to BackFire instead while mainPlane.backfire is
 * positive.
 */
using System.Collections;
using UnityEngine;

public class DestroyableShooter : SimpleShooter {
    Transform bullet;
    SimpleBullet sb;
    SimpleMissile sm;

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
            bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            // The integer Random.Range scatters each missile by -3 to 2 units on each axis.
            bullet.position = (Vector2)shootPoint.position + new Vector2(Random.Range(-3, 3), Random.Range(-3, 3));
            bullet.eulerAngles = shootPoint.eulerAngles;
            sm = bullet.GetComponent<SimpleMissile>();
            sm.traceSpeed = 0;
            // With o == 0 the lock-on starts at once; otherwise it waits for the 20 delay.
            sm.delayToLock = o == 0 ? 0 : 20;
            sm.target = Player.current.transform;
            sb = sm.bullet;
            sb.damage = damage;
            // Each missile starts at rest and accelerates by speed up to a top speed of speed.
            sb.speed = 0;
            sb.acceleration.a = speed;
            sb.acceleration.limitSpeed = -1;
            sb.acceleration.MaxSpeed = speed;
            var hp = sb.GetComponent<Health>();
            // Each missile gets c hit points and is filled to full, so it can be destroyed by
            // hits.
            hp.maxCHP = c;
            hp.FullHP();
            yield return new WaitForSeconds(interval);
        }
        OnShootFinished();
        yield return new WaitForSeconds(b);
        Shoot();
    }
}
