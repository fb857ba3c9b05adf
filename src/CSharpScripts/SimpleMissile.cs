/*
 * Steers a pooled missile's heading while its SimpleBullet moves it. With delayToLock 0 it points
 * straight at target every frame, so target must already be set. Otherwise, after delayToLock
 * seconds, it asks GameControl for a target if it has none, switches the bullet speed to a nonzero
 * traceSpeed, and turns toward the target. It despawns within one unit of the target or when its
 * own Health dies. OnSpawned resets target, traceSpeed and rotateSpeed and caches delayToLock,
 * which OnDespawned restores, so callers may change these per shot.
 */
using UnityEngine;
using PathologicalGames;

public class SimpleMissile : MonoBehaviour
{
    public SimpleBullet bullet;
    public Transform target;
    public float rotateSpeed = Mathf.PI;
    public float traceSpeed;
    public float delayToLock = 0.5f;
    Health hp;

    SpawnPool _planePool;
    SpawnPool planePool
    {
        get
        {
            if (_planePool == null)
            {
                _planePool = PoolManager.Pools["Planes"];
            }
            return _planePool;
        }
    }

    SpawnPool _shooterPool;
    SpawnPool shooterPool
    {
        get
        {
            if (_planePool == null)
            {
                _planePool = PoolManager.Pools["Shooters"];
            }
            return _planePool;
        }
    }

    Transform tran;
    float sqrDistance, deltaTime;
    float cachedDelay;
    void OnSpawned()
    {
        deltaTime = 0;
        traceSpeed = 0;
        rotateSpeed = Mathf.PI;
        target = null;
        cachedDelay = delayToLock;
    }
    void OnDespawned()
    {
        delayToLock = cachedDelay;
    }
    void Awake()
    {
        tran = transform;
        hp = GetComponent<Health>();
        if (hp != null)
        {
            hp.onDead += new Health.HPEvent(HandleonDead);
        }
    }

    void HandleonDead(Health hp)
    {
        PoolManager.Pools["Bullets"].Despawn(tran);
    }

    void Update()
    {
        deltaTime += Time.deltaTime;
        
        if (delayToLock == 0f)
        {
            tran.up = (Vector2)(target.position - tran.position);
        }
        else if (deltaTime > delayToLock)
        {
            if (target == null)
            {
                target = GameControl.instance.GetTargetEnermy();
                if (target == null)
                {
                    return;
                }
            }
            if (traceSpeed != 0f)
            {
                bullet.speed = traceSpeed;
            }
            // The turn per frame is Time.deltaTime / delayToLock * rotateSpeed radians. With
            // delayToLock 0.5 and rotateSpeed π at 60 fps, that is about 0.105 radians a frame, or
            // 2π a second.
            tran.up = Vector3.RotateTowards(tran.up, (Vector2)(target.position - tran.position), Time.deltaTime / delayToLock * rotateSpeed, 0);
        }
        
        if (target)
        {
            sqrDistance = Vector2.SqrMagnitude(tran.position - target.position);
            // The squared distance is compared with 1, so the missile despawns within one world
            // unit.
            if (sqrDistance <= 1f)
            {
                PoolManager.Pools["Bullets"].Despawn(tran);
            }
        }
    }
}
