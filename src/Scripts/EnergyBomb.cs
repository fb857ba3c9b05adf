/*
 * Pulses its collider to damage anything with Health that it touches, while spawning star bullets,
 * then despawns itself duration seconds after the stars are done. The collider is switched on
 * every waitTime seconds and off again hitTime later. Each contact deals perDamage, which
 * OnSpawned derives from damage and type.
 */
using UnityEngine;
using System.Collections;

public class EnergyBomb : MonoBehaviour
{
	public float hitTime = 0.1f;
	public float damage = 2000;
	
	public int type = 1;
	
	float waitTime = 0.5f;
	public float duration = 2.5f;
	float deltaTime;
	float perDamage;
	
	// Update is called once per frame
	void Update ()
	{
		deltaTime += Time.deltaTime;
		if (deltaTime > waitTime)
		{
			collider2D.enabled = true;
			// Resetting here makes pulses start 0.5 s apart, each one open for hitTime, 0.1 s by
			// default.
			deltaTime = 0;
			
			Invoke("DisableCollider", hitTime);
		}
	}
	
	void DisableCollider()
	{
		collider2D.enabled = false;
	}
	
	void OnTriggerEnter2D(Collider2D co)
	{
		Health hp = co.GetComponent<Health>();
        if (hp)
        {
			hp.GetDamage( perDamage );
		}
	}
	
	PathologicalGames.SpawnPool bulletPool
	{ 
		get{ return PathologicalGames.PoolManager.Pools["Bullets"]; }
	}
	
	IEnumerator OnSpawned()
	{
		deltaTime = 0;
		
		if (type == 3)
		{
			// Type 3 deals half damage per hit, 1000 with the default damage.
			perDamage = damage/2;
			
			duration = 1;
			
			SpawnStar( "StarBullet3" );
			yield return new WaitForSeconds(0.1f);
			SpawnStar( "StarBullet3" );
			yield return new WaitForSeconds(0.1f);
		}
		else
		{
			perDamage = damage/5;

			// i takes 0, 6, 12, 18 and 24, so there are five rounds of three stars, 15 stars over
			// 3 s; the default damage of 2000 gives 400 per hit.
			for (int i = 0; i < 5*5; i += 6) 
			{
				SpawnStar( "StarBullet5" );
				yield return new WaitForSeconds(0.2f);
				SpawnStar( "StarBullet6" );
				yield return new WaitForSeconds(0.2f);
				SpawnStar( "StarBullet5" );
				yield return new WaitForSeconds(0.2f);
			}
		}
		Invoke("Disappear", duration);
	}
	
	void Disappear()
	{
		bulletPool.Despawn(transform);
	}
	
	void SpawnStar(string bulletName)
	{
		var tran = bulletPool.Spawn( bulletPool.prefabs[bulletName] );
		tran.position = new Vector3(Random.Range(-25,25), Random.Range(10,30));
		var star = tran.GetComponent<StarBullet>();
		star.noDamage = true;
		star.scale = 1;
		star.Init();
	}
}
