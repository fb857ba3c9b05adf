/*
 * Fires c volleys of a bullets, fanned 13 degrees apart around the direction to the player. With o
 * = 1 the fan is rotated by -k degrees. Volleys are spaced by interval, and the next cycle follows
 * after b.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class ShotShooter : SimpleShooter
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
        LookAtTarget(GameControl.instance.player.transform);
        if(o == 1)
            tran.eulerAngles += new Vector3(0, 0, -k);

        // Start angle that centres the fan; a = 5 gives offsets of -26, -13, 0, 13 and 26.
        float angles = tran.eulerAngles.z - (a - 1) * 13 / 2;

        for (int i = 0; i < c; i++)
        {
            for (int j = 0; j < a; j++)
            {
                bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
                bullet.position = shootPoint.position.GetVector2();
                bullet.eulerAngles = new Vector3(0, 0, j * 13 + angles);
                sb = bullet.GetComponent<SimpleBullet>();
                sb.damage = damage;
                sb.speed = speed;
                sb.hitId = 1;
            }
            yield return new WaitForSeconds(interval);
        }

        OnShootFinished();

        yield return new WaitForSeconds(b);
        Shoot();
    }
}
