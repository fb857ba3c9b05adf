/*
 * Sprays bullets for c seconds within an a-degree cone. The bullets carry no damage. Instead, a
 * once-per-second Hurt check damages the player directly when they are inside the cone and within
 * k × 60 units. The repeating Hurt is cancelled when the spray ends and on despawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class SprayShooter : SimpleShooter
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
        deltaTime = 0;
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();
        CancelInvoke("Hurt");
    }

    float deltaTime;

    IEnumerator ShootCoroutine()
    {
        mainPlane.StopMoving(c);
        if (o == 0f)
            LookAtPlayer();
        else
            tran.eulerAngles = new Vector3(0, 0, 180);
        deltaTime = 0;
        // The first check runs at once, then every second while the spray lasts.
        InvokeRepeating("Hurt", 0, 1);
        while (deltaTime < c)
        {
            float angle = tran.eulerAngles.z + Random.Range(-a / 2, a / 2);
            bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = shootPoint.position.GetVector2();
            bullet.eulerAngles = new Vector3(0, 0, angle);
            sb = bullet.GetComponent<SimpleBullet>();
            sb.damage = 0;
            sb.speed = 200;
            sb.hitId = 0;
            // Bullet range matches the hurt radius of k × 60.
            sb.distance = k * 60;
            // Spray time is counted per step, not by the clock; c = 1 gives 20 shots at 0.05 s
            // each.
            deltaTime += 0.05f;
            yield return new WaitForSeconds(0.05f);
        }
        CancelInvoke("Hurt");

        OnShootFinished();

        yield return new WaitForSeconds(b);
        Shoot();
    }

    /// <summary>
    /// warning:注意中心向量
    /// </summary>
    void Hurt()
    {
        // Angle between the heading and the direction to the player. With a = 60, the player is
        // hurt within 30 degrees on either side.
        float angle = Vector2.Angle(tran.up.GetVector2(), (Player.current.transform.position - tran.position).GetVector2());
        float distance = Vector2.Distance(tran.position.GetVector2(), Player.current.transform.position.GetVector2());
        if(angle < a / 2 && distance < k * 60)
        {
            Player.current.hp.GetDamage(damage);
        }
    }
}
