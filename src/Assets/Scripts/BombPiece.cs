/*
 * Pooled debris fragment that takes a random piece sprite and starts its particles on spawn. It
 * then spins and drifts until it leaves x ±40, goes below y -60 or outlives lifeTime, and returns
 * to the FX pool.
 */
using UnityEngine;
using PathologicalGames;

public class BombPiece : MonoBehaviour 
{
	public tk2dSprite sprite;
	
	public ParticleSystem ps;
	
	public float speed;
	public float angleSpeed;

	public float lifeTime;

	private static string[] names = {"piece-2", "piece-3", "piece-4"};

	
	private Vector2 direction;
	
	private Transform tran;
	
	private float pastTime;
	
	void OnSpawned()
	{
		sprite.SetSprite(names[Random.Range(0, names.Length)]);
		
		ps.Play();
		
		pastTime = 0f;
		tran = transform;
		
		// Angles from 30 to 150 degrees with a negated sine always give a downward direction,
		// within 60 degrees of straight down.
		float angle = Random.Range(1f/6f, 5f/6f) * Mathf.PI;
		direction = new Vector2(Mathf.Cos(angle), -Mathf.Sin(angle));
	}
	
	void Update () 
	{
		tran.position += (Vector3)direction * speed * Time.deltaTime;
		tran.eulerAngles += new Vector3(0, 0, angleSpeed * Time.deltaTime);
		
		if(tran.position.y < -60f || tran.position.x < -40f || tran.position.x > 40f)
		{
			PoolManager.Pools["FX"].Despawn(tran);
			return;
		}
			
		pastTime += Time.deltaTime;
		if(pastTime > lifeTime)
		{
			PoolManager.Pools["FX"].Despawn(tran);
		}
	}
	
	void OnDespawned()
	{
		ps.Stop();
	}
}
