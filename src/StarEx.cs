/*
 * A pooled effect that rains meteorites from the Bullets pool while it is active. On spawn it
 * takes exDamge from the player, fires small meteorites every 0.1 s and big ones every 0.33 s, and
 * despawns itself after exModeTime. Despawning cancels all three timers.
 */
using UnityEngine;
using PathologicalGames;

public class StarEx : MonoBehaviour
{
    public float damage;

    public Transform spawnPoint;

    SpawnPool bulletPool { get { return PoolManager.Pools["Bullets"]; } }

    private Meteorite meteorite;
    private Transform meteoriteTran;
    private int type;

    void OnSpawned()
    {
        damage = GameControl.instance.player.exDamge;
        this.InvokeRepeating("SpawnSmall", 0.1f, 0.1f);
        this.InvokeRepeating("SpawnBig", 0.33f, 0.33f);
        this.Invoke("Disappear", Player.current.exModeTime);
    }

    void OnDespawned()
    {
        this.CancelInvoke("SpawnSmall");
        this.CancelInvoke("SpawnBig");
        this.CancelInvoke("Disappear");
    }

    void Disappear()
    {
        bulletPool.Despawn(transform);
    }

    void SpawnSmall()
    {
        type = 4;
        Spawn();
    }

    /// <summary>
    /// The type field set by the caller picks the profile. Type 4 does not spin, moves at 96 and
    /// deals damage/100*1.2. Any other type spins at 3, moves at 60 and deals damage/30*1.2. For
    /// damage 300 these give 3.6 and 12. x is an integer from -35 to 34.
    /// </summary>
    void Spawn()
    {
        meteoriteTran = bulletPool.Spawn(bulletPool.prefabs["MeteoriteStar"]);
        transform.eulerAngles = new Vector3(0, 0, 30);
        spawnPoint.localPosition = new Vector3(Random.Range(-35, 35), 60);
        meteoriteTran.position = spawnPoint.position;
        meteoriteTran.eulerAngles = spawnPoint.eulerAngles;
        meteorite = meteoriteTran.GetComponent<Meteorite>();
        meteorite.type = type;
        meteorite.angleSpeed = type == 4 ? 0 : 3;
        meteorite.fxName = type == 4 ? 1 : 0;
        meteorite.speed = type == 4 ? 96 : 60;
        meteorite.damage = type == 4 ? damage / 100 * 1.2f : damage / 30 * 1.2f;
        meteorite.Init();
    }

    void SpawnBig()
    {
        type = 2;
        Spawn();
    }
}
