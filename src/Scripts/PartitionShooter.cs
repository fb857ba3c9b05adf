/*
 * Fires a fan of k bullets at the player in c volleys spaced by interval, then waits b and starts
 * again. Before each cycle a pending backfire is applied instead, and the cycle then ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class PartitionShooter : SimpleShooter
{
    Transform bullet;
    SimpleBullet sb;

    protected override void Shoot()
    {
        if(mainPlane.backfire > 0)
        {
            BackFire();
            return;
        }
        StartCoroutine(ShootCoroutine());
    }

    protected override void InitPara()
    {
        base.InitPara();
    }

    IEnumerator ShootCoroutine()
    {
        // The plane is frozen for the whole burst plus half a second; c = 3 and interval = 0.2
        // give 1.1 s.
        mainPlane.StopMoving(c * interval + 0.5f);
        LookAtTarget(GameControl.instance.player.transform);
        if(o == 1)
            tran.eulerAngles += new Vector3(0, 0, Random.Range(-45, 45));

        // This start angle centres the fan on the aim. With k = 3 and a = 20, the bullets leave at
        // aim - 20, aim and aim + 20.
        float angles = tran.eulerAngles.z - (k - 1) * a / 2;

        for (int i = 0; i < c; i++)
        {
            for (int j = 0; j < k; j++)
            {
                bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
                shootPoint.position = shootPoint.position.GetVector2();
                bullet.position = shootPoint.position + new Vector3(0, 0, -i * 0.1f);
                bullet.eulerAngles = new Vector3(0, 0, j * a + angles);
                sb = bullet.GetComponent<SimpleBullet>();
                sb.damage = damage;
                sb.speed = 18;
                sb.hitId = 11;
                // Bullets start at 18 and accelerate at once. The shooter's speed is used only as
                // the cap.
                sb.acceleration.delay = 0;
                sb.acceleration.a = 270;
                sb.acceleration.limitSpeed = 0;
                sb.acceleration.MaxSpeed = speed;
            }
            yield return new WaitForSeconds(interval);
        }

        OnShootFinished();

        yield return new WaitForSeconds(b);
        Shoot();
    }
}
