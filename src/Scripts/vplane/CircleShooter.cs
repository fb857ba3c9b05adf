/*
 * Fires a rings of c bullets that slow down after launch. The main plane stops moving for the
 * whole burst, then the shooter waits b and repeats, or hands off to BackFire while backfire is
 * positive.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class CircleShooter : SimpleShooter {

    private Transform bullet;
    private SimpleBullet sb;

    protected override void Shoot()
    {
        if (mainPlane.backfire > 0)
        {
            BackFire();
            return;
        }
        StartCoroutine(ShootCoroutine());
    }

	protected override void InitPara(){
		base.InitPara();
	}


	IEnumerator ShootCoroutine()
    {
		mainPlane.StopMoving(interval*a);

		if (o == 0) {
			LookAtPlayer ();
		} else {
			tran.up = Vector3.down;
		}

		

		for (int i = 0; i < a;i++)
        {
            for (int j = 0; j < c; j++)
            {
				bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
				bullet.position = (Vector2)shootPoint.position;
				// Bullets are spaced 360/c degrees apart, and each ring turns 5 degrees more; c =
				// 12 gives 30 degree spacing.
				bullet.eulerAngles = tran.eulerAngles + new Vector3(0,0,i*5 + 360f/c*j);
				sb = bullet.GetComponent<SimpleBullet>();
                sb.speed = speed;
				sb.damage = damage;
                sb.hitId = 8;

                // Deceleration starts one second after the burst begins for every ring. Early
                // rings wait 1 - i * interval; later rings start at once with the speed they would
                // already have lost. With interval 0.3, ring 4 fires at 1.2 s and loses 0.2 * 12 =
                // 2.4 speed.
                sb.acceleration.MaxSpeed = 100;
                sb.acceleration.a = -12;
                sb.acceleration.limitSpeed = 48;
                if (i * interval > 1f)
                {
                    sb.acceleration.delay = 0;         //ACC delay
                    sb.speed += (i * interval - 1f)*sb.acceleration.a;
                }
                else
                {
                    sb.acceleration.delay = 1f - i * interval;         //ACC delay
                }
               
            }
            yield return new WaitForSeconds(interval);
        }
        OnShootFinished();
        yield return new WaitForSeconds(b);
        Shoot();
    }
}
