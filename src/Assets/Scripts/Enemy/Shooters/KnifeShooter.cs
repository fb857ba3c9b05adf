/*
 * Throws a knives one interval apart, aimed according to o. Then it calls OnShootFinished, waits b
 * seconds and calls Shoot again. Shoot goes to BackFire instead while mainPlane.backfire is
 * positive.
 */
using UnityEngine;
using System.Collections;

public class KnifeShooter : SimpleShooter {
    Transform bullet;
    KnifeBullet sbullet;

    protected override void Shoot() {
        if (mainPlane.backfire > 0) {
            BackFire();
            return;
        }
        StartCoroutine(ShootCoroutine());
    }

    protected override void InitPara() {
        base.InitPara();
        // The prefab key is built from the whole part of c, so c = 2 selects "KnifeBullet2".
        bulletName = "KnifeBullet" + (int)(c);
    }

    IEnumerator ShootCoroutine() {
        // o = 0 aims at the player, 1 picks a random heading from 120 to 239 degrees, and 2 points
        // down offset by k. Any other value keeps the current heading.
        switch ((int)o) {
            case 0:
                LookAtPlayer();
                break;
            case 1:
                tran.eulerAngles = new Vector3(0, 0, Random.Range(120, 240));
                break;
            case 2:
                tran.eulerAngles = new Vector3(0, 0, 180 + k);
                break;
        }
        for (int i = 0; i < a; i++) {
            bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = (Vector2)shootPoint.position;
            bullet.eulerAngles = shootPoint.eulerAngles;
            sbullet = bullet.GetComponent<KnifeBullet>();
            sbullet.damage = damage;
            sbullet.speed = speed;
            // Init is called only after damage and speed are set.
            sbullet.Init();
            yield return new WaitForSeconds(interval);
        }
        OnShootFinished();
        yield return new WaitForSeconds(b);

        Shoot();
    }
}
