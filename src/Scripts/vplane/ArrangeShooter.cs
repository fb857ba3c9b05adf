/*
 * Fires volleys laid out in three rows and repeats forever. Each Shoot hands off to BackFire while
 * the main plane's backfire is positive; otherwise it starts a coroutine that aims, fires c
 * volleys spaced by interval, reports OnShootFinished, waits b and calls Shoot again.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ArrangeShooter : SimpleShooter {

    private Transform bullet;
    private SimpleBullet sBullet;
    private int[] arrange = new int[3];

    protected override void Shoot()
    {
        if (mainPlane.backfire > 0)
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
        // Rows hold a+2, a+1 and a+2 bullets, e.g. a = 3 gives 5, 4, 5.
        arrange[0] = (int)a + 2;
        arrange[1] = (int)a + 1;
        arrange[2] = (int)a + 2;
    }

    IEnumerator ShootCoroutine()
    {
		
        // o picks the aim: 0 faces the player, 1 points straight down, 2 a random angle from 90 to
        // 270.
        switch ((int)o)
        {
            case 0:
                LookAtPlayer();
                break;
            case 1:
                tran.eulerAngles = new Vector3(0, 0, 180);
                break;
            case 2:
                tran.eulerAngles = new Vector3(0, 0, Random.Range(90, 270));
                break;
        }

		for (int i = 0; i < c;i++ )
        {
            for (int j = 0; j < 3; j++)
            {
                for (int l = 0; l < arrange[j]; l++)
				{
					bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
					shootPoint.position = (Vector2)shootPoint.position;
					// The bullet is briefly a child of the shoot point so its local offset follows
					// the point's rotation, then moves back under the pool.
					bullet.parent = shootPoint;
					// Bullets are centred with 4.8 units between them and rows 6 apart; a row of 3
					// sits at x -4.8, 0 and 4.8.
					bullet.localPosition = new Vector3(4.8f * l - (arrange[j] - 1) * 2.4f, j * 6);
					bullet.eulerAngles = shootPoint.eulerAngles;
					bullet.parent = bulletPool.transform;
					sBullet = bullet.GetComponent<SimpleBullet>();
					sBullet.speed = speed;
					sBullet.damage = damage;
					sBullet.hitId = 0;
				}
            }
            yield return new WaitForSeconds(interval);
        }
        OnShootFinished();
        yield return new WaitForSeconds(b);
        Shoot();
    }
}
