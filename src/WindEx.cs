/*
 * A pooled effect that starts every attached shooter on spawn and despawns itself after
 * exModeTime. Cancelling Disappear first keeps a reused instance to one pending timer.
 */
using UnityEngine;
using PathologicalGames;

public class WindEx : MonoBehaviour
{
    public SimpleShooter[] shooters;

    SpawnPool bulletPool { get { return PoolManager.Pools["Bullets"]; } }

    void OnSpawned()
    {
        for (int i = 0; i < shooters.Length; i++)
        {
            shooters[i].StartShoot(0);
        }
        this.CancelInvoke("Disappear");
        this.Invoke("Disappear", Player.current.exModeTime);
    }

    void Disappear()
    {
        bulletPool.Despawn(transform);
    }
}
