/*
 * Drops one ring mine on the player's current position. The mine lasts a seconds and its prefab is
 * chosen by c. The shooter then sets up the ring's movement and waits for the mine's duration plus
 * b before placing the next ring.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class RingShooter : SimpleShooter
{
    Transform bullet;
    SimpleMine sBullet;
    protected override void Shoot()
    {
        if(mainPlane.backfire > 0)
        {
            BackFire();
            return;
        }
        StartCoroutine(ShootCoroutine());
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();
    }

    protected override void InitPara()
    {
        base.InitPara();
        // The prefab name comes from c; c = 3 selects "Ring3". The Bullets pool therefore needs a
        // prefab for every c value in use.
        bulletName = "Ring" + (int)c;
    }

    IEnumerator ShootCoroutine()
    {
        bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
        bullet.position = Player.current.transform.position;
        bullet.eulerAngles = shootPoint.eulerAngles;
        sBullet = bullet.GetComponent<SimpleMine>();
        sBullet.duration = a;
        sBullet.damage = damage;
        sBullet.Init();
        MoveRing mr = bullet.GetComponent<MoveRing>();
        mr.speed = 12;
        mr.k = k;
        mr.delay = 1;
        mr.Init();

        OnShootFinished();

        // Waits out the ring's duration a as well as the pause b.
        yield return new WaitForSeconds(a + b);
        Shoot();
    }
}
