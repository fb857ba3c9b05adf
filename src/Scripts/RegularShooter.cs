/*
 * Fires a rounds of c lines, each line six bullets, fanned 15 degrees apart around the start
 * heading. Odd lines are mirrored and launched half an interval later. All bullets of a cycle
 * measure time from shootTime, so they all begin decelerating one second after the cycle starts.
 * On backfire, this shooter schedules the next Shoot after b and still raises the finished event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

public class RegularShooter : SimpleShooter
{
    Vector3 cachedAngle;
    float shootTime;
    Transform bullet;
    SimpleBullet sb;
    protected override void Shoot()
    {
        if(mainPlane.backfire > 0)
        {
            BackFire();
            Invoke("Shoot", b);
            OnShootFinished();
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
        // Reference time for the shared one-second acceleration delay used in BuildOneLine.
        shootTime = Time.time;
        mainPlane.StopMoving(a * interval + interval);
        if (o == 0f)
            LookAtPlayer();
        cachedAngle = tran.eulerAngles;
        for (int i = 0; i < a; i++)
        {
            for (int j = 0; j < c; j++)
            {
                // Centres the lines around cachedAngle; c = 3 gives offsets of -15, 0 and +15.
                tran.eulerAngles = cachedAngle + new Vector3(0, 0, j * 15f - 15 * (c - 1f) / 2f);
                if (j % 2 == 0)
                {
                    StartCoroutine(BuildOneLine(0, tran.eulerAngles, 1));
                }
                else
                {
                    StartCoroutine(BuildOneLine(interval / 2, tran.eulerAngles, -1));
                }
            }
            yield return new WaitForSeconds(interval);
        }

        OnShootFinished();

        yield return new WaitForSeconds(b);
        // The loop leaves tran at the last line's offset. Restoring it keeps the base heading
        // stable for modes that do not re-aim.
        tran.eulerAngles = cachedAngle;
        Shoot();
    }

    IEnumerator BuildOneLine(float delay, Vector3 angles, int flip)
    {
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < 6; i++)
        {
            bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = shootPoint.position.GetVector2();
            // The six bullets span -7.5 to +7.5 degrees in 3-degree steps, reversed when flip is
            // -1.
            bullet.eulerAngles = angles + flip * new Vector3(0, 0, -7.5f + 3 * i);
            sb = bullet.GetComponent<SimpleBullet>();
            sb.speed = GetSpeed(i);
            sb.damage = damage;
            sb.hitId = 10;
            sb.acceleration.MaxSpeed = 100;
            sb.acceleration.a = -6;
            sb.acceleration.limitSpeed = 36;
            // A bullet spawned after the first second decelerates at once, with its speed cut as
            // if it had been slowing all along. Spawned at 1.5 s, it loses 0.5 × 6 = 3. An earlier
            // bullet waits out the rest of that second instead.
            if (Time.time - shootTime > 1)
            {
                sb.acceleration.delay = 0;
                sb.speed += (Time.time - shootTime - 1) * sb.acceleration.a;
            }
            else
            {
                sb.acceleration.delay = 1 - (Time.time - shootTime);
            }
        }
    }

    float GetSpeed(int index)
    {
        // A law-of-sines ratio makes speed grow with index. Index 0 gives speed itself, and index
        // 5 gives sin 105° / sin 120°, about 1.115 × speed.
        return speed * Mathf.Sin(105f * Mathf.Deg2Rad) / Mathf.Sin((105 + 15f / 5 * index) * Mathf.Deg2Rad);
    }
}
