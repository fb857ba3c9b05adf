/*
 * Pooled projectile that runs through states 1 to 4: it flies to targetPoint, brakes to a stop
 * there, accelerates back along the reverse of its approach, then continues at its starting speed.
 * Each frame it despawns once travelled distance, lifetime or the ±aliveWidth/±aliveHeight box is
 * exceeded. Otherwise it damages the first layer 9 or 13 collider within its scaled radius and
 * despawns.
 */
using UnityEngine;
using PathologicalGames;

public class Boomerang : MonoBehaviour
{
	public float radius = 1f;
	public float distance = 200f;
	public float aliveWidth = 100f;
	public float aliveHeight = 200f;
	
	public float life = 10f;
	public float damage;
	public float speed;
	
	private Vector3 movement;
	private LayerMask mask;
	private Transform tran;
	
	private Collider2D[] hits = new Collider2D[1];
	
	void Awake()
	{
		tran = transform;
		mask = 1 << 9 | 1 << 13;
	}
	
	public Vector3 targetPoint;
	
	private float cachedSpeed;
	
	private SpawnPool bulletPool
	{
		get
		{
			return PoolManager.Pools["Bullets"];
		}
	}
	
	public string targetTag;
	
	/// <summary>
	/// Call after position, targetPoint and speed are set, because they fix the return direction
	/// and the braking values.
	/// </summary>
	public void Init()
	{
		state = 1;
		cachedSpeed = speed;
		// movement points from the target back toward the starting side.
		movement = (tran.position - targetPoint).normalized;
		// Braking at a = 2·speed takes 0.5 s and covers 0.25·speed, which is exactly slowDis: with
		// speed 40, braking starts 10 units out and a = 80.
		slowDis = 0.5f * speed * 0.5f;
		a = speed / 0.5f;
		deltaDistance = 0f;
		deltaLifetime = 0f;
	}
	
	private int state;
	private float slowDis;
	private float a;
	
	private float deltaLifetime;
	private float deltaDistance;
	
	void Update () 
	{
		switch(state)
		{
		case 1:
			if(Vector2.Distance(tran.position, targetPoint) > slowDis)
			{
				tran.position = Vector3.MoveTowards(tran.position, targetPoint, speed * Time.deltaTime);
			}
			else
			{
				state = 2;
			}
			break;
		case 2:
			if(tran.position != targetPoint && speed > 0)
			{
				speed -= a * Time.deltaTime;
				tran.position = Vector3.MoveTowards(tran.position, targetPoint, speed * Time.deltaTime);
			}
			else
			{
				state = 3;
			}
			break;
		case 3:
			if(Vector2.Distance(tran.position, targetPoint) < slowDis)
			{
				speed += a * Time.deltaTime;
				tran.position += movement * speed * Time.deltaTime;
			}
			else
			{
				state = 4;
			}
			break;
		case 4:
			tran.position += movement * cachedSpeed * Time.deltaTime;
			break;
		}
		
		deltaLifetime += Time.deltaTime;
		deltaDistance += speed * Time.deltaTime;

		if(deltaDistance > distance)
		{
			bulletPool.Despawn(tran);
		}
		else if(deltaLifetime > life)
		{
			bulletPool.Despawn(tran);
		}
		else if(tran.position.x > aliveWidth || tran.position.x < -aliveWidth || tran.position.y > aliveHeight || tran.position.y < -aliveHeight)
		{
			bulletPool.Despawn(tran);
		}
		else
		{
			hitCount = Physics2D.OverlapCircleNonAlloc(tran.position, radius * tran.localScale.x, hits, mask.value);
			if(hitCount > 0)
			{
				OnHit(hits[0]);
			}
		}
	}
	
	private int hitCount;
	private Health hp;
	
	protected virtual void OnHit(Collider2D hit)
	{
		hp = hit.transform.GetComponent<Health>();
		if(hp)
		{
			hp.GetDamage(damage);
		}
		bulletPool.Despawn(tran);
	}
}
