/*
 * A bullet that, delayShrapnel seconds after Init, plays a sound and splits into five bulletName
 * bullets fanned at -120, -60, 0, 60 and 120 degrees around its heading. Each child gets this
 * hitId and damage, a fixed sprite and 1.5 times this speed. The parent then despawns.
 */
using UnityEngine;

public class ShrapnelBullet : SimpleBullet
{
    public string bulletName;
    public float delayShrapnel;

    private Transform bullet;
    private SimpleBullet sb;

    public void Init()
    {
        Invoke("Shrapnel", delayShrapnel);
    }

    /// <summary>
    /// Cancels a pending split so a bullet that despawned earlier does not split later.
    /// </summary>
    void OnDespawned()
    {
        CancelInvoke("Shrapnel");
    }

    void Shrapnel()
    {
        MediaPlayer.PlayLongSound("子母弹");
        for (int i = 0; i < 5; i++)
        {
            bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
            bullet.position = tran.position;
            bullet.eulerAngles = tran.eulerAngles + new Vector3(0, 0, -120 + i * 60);

            sb = bullet.GetComponent<SimpleBullet>();
            sb.hitId = hitId;
            sb.sprite.SetSprite("子弹");
            sb.damage = damage;
            sb.speed = speed * 1.5f;
        }

        bulletPool.Despawn(tran);
    }
}
