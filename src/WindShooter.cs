/*
 * Fires waves of up to three shots. Update reopens shooting every waveWaitTime seconds and calls
 * Shoot, which counts the calls and fires through base.Shoot. When index is above 4 or 5, the
 * first or second call fires nothing and calls Shoot again after b. While Player.genius[5] is
 * positive, the call that closes a wave gets extra damage. A static throttle shared by every
 * WindShooter plays a wind sound on every fourth shot.
 */
using PathologicalGames;
using UnityEngine;
public class WindShooter : SimpleShooter {

    private float waveTime;
    public bool canShoot;
    private int shootCount;
    public float waveWaitTime = 0.6f;
    private int count;

    private float cachedDamage;
    private int trigger = 4;

    private static int lastCount = -1;
    private static string lastName = string.Empty;

    private static void PlaySound(int count, string name)
    {
        // Skips the sound when the count and name match the previous call.
        if (count != lastCount || name != lastName)
        {
            MediaPlayer.PlaySound(name);
        }
        lastName = name;
        lastCount = count;
    }

    protected override void InitPara()
    {
        pause = false;
        count = 0;
        waveTime = 0;
        canShoot = true;
        shootCount = 0;
        cachedDamage = damage;

        // waveWaitTime grows by 3b from its current value, so the default 0.6 with b = 0.1 gives
        // 0.9.
        waveWaitTime = waveWaitTime + b * 3;
    }

    void Update () {
        waveTime += Time.deltaTime;
        if(waveTime >= waveWaitTime)
        {
            waveTime = 0;
            canShoot = true;
            Shoot();
        }
    }

    protected override void Shoot()
    {
        if (!canShoot || pause)
        {
            return;
        }
        shootCount++;
        // The third call resets shootCount to 0 and closes the wave until Update reopens it; that
        // call still fires and gets the bonus below.
        if(shootCount >= 3)
        {
            shootCount = 0;
            canShoot = false;
        }
        //第一波后两个子弹根据等级射击
        if(shootCount == 1 && index > 4)
        {
            // The first call fires nothing and calls Shoot again after b, which moves the count on
            // to the second shot.
            Invoke("Shoot", b);
            return;
        }
        if (shootCount == 2 && index > 5)
        {
            // With index above 5 the second call also skips and chains, so the whole wave fires as
            // one shot.
            Invoke("Shoot", b);
            return;
        }
        //atk_up
        if (Player.genius[5] > 0)
        {
            if(shootCount == 0)//atk_up
            {
                // shootCount 0 marks the call that closed the wave; it gets 1% of atk_base on top
                // of the cached damage.
                damage = cachedDamage + Player.current.atk_base * 0.01f;
            }
            else
            {
                damage = cachedDamage;
            }
        }
        base.Shoot();

        // count cycles from 0 to 11, so the sound check passes at 0, 4 and 8.
        count = count % (trigger * 3);
        if (count % trigger == 0)
        {
            switch (bulletId)
            {
                case 15:
                case 16:
                case 17:
                case 18:
                    PlaySound(count, "风翼子弹音效1");
                    break;
                case 19:
                    PlaySound(count, "风翼子弹音效2-2");
                    break;
            }
        }
        count++;
    }

}
