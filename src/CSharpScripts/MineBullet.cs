/*
 * A bullet that detonates one second after spawning. It plays a sound, spawns the bulletName mine
 * from the same pool at its position, and despawns itself. It then passes duration, damage and
 * hitId to the mine's SimpleMine and calls Init. With destroyBullet, the mine also gets a circle
 * collider of its radius on layer 10.
 */
using UnityEngine;

public class MineBullet : SimpleBullet
{
    public float duration;
    public string bulletName;
    public bool destroyBullet;
    protected override void OnSpawned()
    {
        base.OnSpawned();
        Invoke("Bomb", 1);
    }

    /// <summary>
    /// Cancels a pending Bomb, so a bullet despawned before its second is up does not detonate
    /// later.
    /// </summary>
    void OnDespawned()
    {
        CancelInvoke("Bomb");
    }

    void Bomb()
    {
        MediaPlayer.PlayLongSound("electricArea");
        Transform mine = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
        mine.position = tran.position;
        bulletPool.Despawn(tran);

        SimpleMine sm = mine.GetComponent<SimpleMine>();
        sm.duration = duration;
        sm.damage = damage;
        sm.hitId = hitId;
        sm.Init();

        if (destroyBullet)
        {
            CircleCollider2D cl = mine.gameObject.AddComponent<CircleCollider2D>();
            cl.radius = sm.radius;
            mine.gameObject.layer = 10;
        }
    }
}
