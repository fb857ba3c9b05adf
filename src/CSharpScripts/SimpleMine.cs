/*
 * A hazard that damages the player while the player stands in the ring between subRadius and
 * radius from the mine. Time spent in the ring accumulates; each time it exceeds rate, a hit is
 * recorded in GameControl under hitId and damage applied. Leaving the ring resets the timer. Init
 * schedules the return to "Bullets" after duration, and despawning destroys any collider, such as
 * the one MineBullet adds.
 */
using UnityEngine;
using PathologicalGames;

public class SimpleMine : MonoBehaviour
{
    public float duration;
    public float radius;
    public float subRadius;
    public float rate;
    public float damage;
    public int hitId;

    Transform target { get { return GameControl.instance.player.transform; } }

    Transform tran;
    float deltaTime = 0;
    void Start()
    {
        tran = transform;
    }

    public void Init()
    {
        Invoke("Disappear", duration);
    }

    void OnDespawned()
    {
        if (collider2D)
        {
            Destroy(collider2D);
        }
    }

    void Update()
    {
        // While the player is inactive the timer neither advances nor resets.
        if (!target.gameObject.activeInHierarchy)
            return;
        
        float distance = Vector2.Distance(tran.position, target.position);
        if (distance <= radius && distance >= subRadius)
        {
            OnHit();
        }
        else
        {
            deltaTime = 0f;
        }
    }

    void OnHit()
    {
        deltaTime += Time.deltaTime;
		if (deltaTime > rate)
		{
			deltaTime = 0f;
            GameControl.instance.enemyHits[hitId] ++;
            GameControl.instance.lastHitId = hitId;
			Health hp = target.GetComponent<Health>();
			if (hp)
			{
				hp.GetDamage(damage);
			}
        }
    }

    void Disappear()
    {
        PoolManager.Pools["Bullets"].Despawn(transform);
    }
}
