/*
 * Drops a star every b seconds, 50 to 67 units above the shooter. The repeat is started by Shoot
 * and cancelled on despawn, and the method it calls is a plain invoked method, not a coroutine.
 */
using UnityEngine;
using PathologicalGames;

public class StarShooter : SimpleShooter
{
    protected override void Shoot()
    {
        CancelInvoke("ShootCoroutine");
        InvokeRepeating("ShootCoroutine", b, b);
    }

    protected override void OnDespawned()
    {
        CancelInvoke("ShootCoroutine");
    }

    void ShootCoroutine()
    {
        Transform bullet = bulletPool.Spawn(bulletPool.prefabs[bulletName]);
        bullet.position = tran.position + new Vector3(0, Random.Range(50, 68), 0);
        var star = bullet.GetComponent<SimpleStar>();
        star.damage = damage;
    }
}
