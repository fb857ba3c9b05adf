/*
 * Area damage that hits every 0.5 seconds from spawn until it despawns itself after 3 seconds.
 * Each tick damages each Health found within 40 units on layers 10, 11 or 13, up to ten colliders.
 */
using UnityEngine;
using PathologicalGames;

public class BigBombHurt : MonoBehaviour
{
	private float radius = 40f;
	
	private Transform tran;
	private int hitCount;
	private LayerMask mask;
	private Health hp;
	private Collider2D[] hits = new Collider2D[10];
	private float damage;
	
	void OnSpawned()
	{
		tran = transform;
		mask = 1 << 10 | 1 << 11 | 1 << 13;
		// A bombDamage of 9000 gives (9000 - 3000) / 6 = 1000 per tick.
		damage = (GameControl.instance.player.GetComponent<Player>().bombDamage - 3000) / 6f;
		Invoke("Disappear", 3f);
		InvokeRepeating("OnHit", 0f, 0.5f);
	}
	
	void OnDespawned()
	{
		CancelInvoke("Disappear");
		CancelInvoke("OnHit");
	}
	
	private void Disappear()
	{
		PoolManager.Pools["Bullets"].Despawn(tran);
	}
	
	private void OnHit()
	{
		hitCount = Physics2D.OverlapCircleNonAlloc(tran.position, radius, hits, mask.value);
		for(int i = 0; i < hitCount; ++i)
		{
			hp = hits[i].GetComponent<Health>();
			if(hp)
			{
				hp.GetDamage(damage);
			}
		}
	}
}
