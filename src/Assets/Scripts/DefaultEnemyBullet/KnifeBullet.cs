/*
 * Pooled knife projectile that moves along its facing, spins and grows in. It despawns when it
 * exceeds distance, lifetime or the ±aliveWidth/±aliveHeight box, or when it touches a layer 9
 * trigger, whose Health it damages first.
 */
using UnityEngine;
using PathologicalGames;

public class KnifeBullet : MonoBehaviour
{
	public float radius = 1f;
	public float distance = 200f;
	public float aliveWidth = 100f;
	public float aliveHeight = 200f;
	
	public float life = 10f;
	public float damage;
	public float speed;
	
	private Vector3 movement;
	private Transform tran;
	
	private SpawnPool bulletPool
	{
		get
		{
			return PoolManager.Pools["Bullets"];
		}
	}
	
	void Awake()
	{
		tran = transform;
	}
	
	private float deltaLifetime;
	private float deltaDistance;
	private Vector3 angleSpeed;
	
	/// <summary>
	/// Call after the knife is oriented: its current up becomes the fixed travel direction, its
	/// spin is a random -30 to 29 degrees per second, and it starts at zero scale.
	/// </summary>
	public void Init()
	{
		movement = tran.up;
		deltaDistance = 0f;
		deltaLifetime = 0f;
		
		angleSpeed = new Vector3(0, 0, Random.Range(-30, 30));
		
		tran.localScale = Vector3.zero;
	}
	
	void Update () 
	{
		deltaLifetime += Time.deltaTime;
		deltaDistance += speed * Time.deltaTime;
		
		tran.position += movement * speed * Time.deltaTime;
		
		// Lerp clamps its factor, so the knife reaches full size after one second and stays there.
		tran.localScale = Vector3.one * Mathf.Lerp(0f, 1f, deltaLifetime);
		
		tran.eulerAngles += angleSpeed * Time.deltaTime;
		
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
	}
	
	private Health hp;
	
	void OnTriggerEnter2D(Collider2D hit)
	{
		if(hit.gameObject.layer == 9)
		{
			hp = hit.transform.GetComponent<Health>();
			if(hp)
			{
				hp.GetDamage(damage);
			}
			bulletPool.Despawn(tran);
		}
	}
}
