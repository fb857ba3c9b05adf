/*
 * Fires a shrapnel bullets, one per interval. They aim at the player when o = 0, re-aim at the
 * player before each shot when o = 2, and head straight down otherwise. The heading is always
 * rotated by -k degrees, and c is passed on as the shrapnel delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class ShrapnelShooter : SimpleShooter
{
    Transform bullet;
    ShrapnelBullet sb;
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
        if (o == 0)
            LookAtPlayer();
        else
            tran.eulerAngles = new Vector3(0, 0, 180);
        // The offset is applied once here. In mode 2 it is applied again after each re-aim,
        // because LookAtPlayer replaces the heading.
        tran.eulerAngles += new Vector3(0, 0, -k);

        for (int i = 0; i < a; i++)
        {
            if(o == 2f)
            {
                LookAtPlayer();
                tran.eulerAngles += new Vector3(0, 0, -k);
            }
            bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = shootPoint.position.GetVector2();
            bullet.eulerAngles = shootPoint.eulerAngles;
            sb = bullet.GetComponent<ShrapnelBullet>();
            sb.hitId = 7;
            sb.damage = damage;
            sb.speed = speed;
            sb.delayShrapnel = c;
            sb.Init();
            yield return new WaitForSeconds(interval);
        }

        OnShootFinished();

        yield return new WaitForSeconds(b);
        Shoot();
    }
}
