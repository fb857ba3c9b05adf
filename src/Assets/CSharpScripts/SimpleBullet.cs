/*
 * Moves a pooled bullet along its local up axis and returns it to the "Bullets" pool once it
 * passes distance, outlives life, or leaves the rectangle of ±aliveWidth by ±aliveHeight. While it
 * is alive, each frame probes a circle for one collider on the layers in mask. OnSpawned rebuilds
 * that mask from targetTag, onlyHitShooter and the game mode. OnHit applies damage to a Health,
 * raises both kill events when hit points reach zero, records hits on the player in GameControl,
 * spawns an optional FX and despawns. OnDespawned resets the per-shot settings so the next spawn
 * starts from defaults.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
///SimpleBullet
/// </summary>
public class SimpleBullet : MonoBehaviour
{
	public tk2dSprite sprite;

	/// <summary>
	/// Indexed by hitId, with 34 entries (0 to 33); setting hitId swaps the sprite to the entry at
	/// that index.
	/// </summary>
	public static string[] bulletSprites = new string[] { "nb3", "nb2", "nb6", "nb9", "nb11", "nb7", "散发子弹", "母弹", "nb2", "nb5", "nb3", "nb10", "nb1", 
        "nb1", "flowerAssistantPB-1", "子弹1", "子弹2", "子弹3", "子弹4", "子弹5", "flowerWingBullet-4", "导弹6", "bomb-bulletRain-1","bomb-bulletRain-2","bomb-bulletRain-3","bomb-bulletRain-4", 
        "meteorolite-4", "meteorolite-2", "meteorolite-1", "meteorolite-3", "单发子弹3", "liuxing", "track", "fengyi"};

	public string targetTag;
    [HideInInspector]
    public float radius = 1f;
	public float damage = 10;
	public float speed = 60;
	public float distance = 100;
    public float aliveWidth = 35;
    public float aliveHeight = 60;
    public float life = 5;
    public float delay = 0;
    public bool countHit;
	int _hitId;
	/// <summary>
	/// The setter calls sprite.SetSprite, so sprite must be assigned before hitId is set.
	/// </summary>
	public int hitId
	{
		set
		{
			_hitId = value;
			sprite.SetSprite(bulletSprites[_hitId]);
		}
		get
		{
			return _hitId;
		}
	}

    public string hitFXName = string.Empty;
    
	protected string poolName = "Bullets";
    public bool onlyHitShooter;
	public Acceleration acceleration;

	protected SpawnPool bulletPool;
	public delegate void BulletEvent(Transform target);
	public event BulletEvent onKillTarget;
    public event BulletEvent onKillTarget2;
	protected Transform tran;
	float deltaDistance;
    float deltaLifetime;
	/// <summary>
	/// A one-element buffer makes OverlapCircleNonAlloc report at most one collider per frame,
	/// without allocating.
	/// </summary>
	Collider2D[] hits = new Collider2D[1];
	LayerMask mask;
	int hitCount;
	Health hp;
	int cachedLayer;
	float cachedDistance;

	/// <summary>
	/// Caches the layer and distance so OnSpawned can restore them after CanBeHitMeteorite or a
	/// caller changed them during a shot.
	/// </summary>
	void Awake()
	{
		tran = transform;
		cachedLayer = gameObject.layer;
        cachedDistance = distance;
	}

	void Start()
	{
		bulletPool = PoolManager.Pools[poolName];
	}

	protected virtual void OnSpawned()
	{
		deltaDistance = 0;
        deltaLifetime = 0;

		if (targetTag == "Player")
		{
			mask = 1 << 9 | 1 << 13;
		}
		else
		{
			mask = 1 << 10 | 1 << 11 | 1 << 13;
		}

        // onlyHitShooter replaces the mask chosen from targetTag, not adds to it.
        if (onlyHitShooter)
        {
            mask = 1 << 11 | 1 << 13;
        }

		// Layer 12 is added only in the Main scene in Survive mode, whichever mask was chosen
		// above.
		if (Application.loadedLevelName.Equals("Main") && GameControl.instance.gameMode == GameControl.GameMode.Survive)
		{
			mask |= 1 << 12;
		}

		gameObject.layer = cachedLayer;
		distance = cachedDistance;
	}

    /// <summary>
    /// Narrows hits to layer 9 and moves the bullet onto layer 13; both are undone on the next
    /// OnSpawned.
    /// </summary>
    public void CanBeHitMeteorite()
    {
        mask = 1 << 9;
        gameObject.layer = 13;
    }

	void OnDespawned()
	{
        // Speed 60 and delay 0 match the field initializers.
        speed = 60f;
        delay = 0f;
        countHit = false;
		onKillTarget = null;
        onKillTarget2 = null;
        hitFXName = string.Empty;
	}

	void Update()
	{
        // Lifetime counts during the delay too, so with delay 1 and life 5 the bullet flies for
        // about 4 seconds.
        deltaLifetime += Time.deltaTime;
        if (deltaLifetime <= delay)
            return;

		deltaDistance += speed * Time.deltaTime;
        
		tran.Translate(Vector3.up * speed * Time.deltaTime);
		// The checks run in order: distance, lifetime, bounds, then the hit probe. A frame that
		// despawns does no probe.
		if (deltaDistance > distance)
		{
			bulletPool.Despawn(tran);
		}
        else if (deltaLifetime > life)
        {
            bulletPool.Despawn(tran);
        }
        else if (tran.position.x > aliveWidth || tran.position.x < -aliveWidth || tran.position.y > aliveHeight || tran.position.y < -aliveHeight)
        {
            bulletPool.Despawn(tran);
        }		
        else
		{
			hitCount = Physics2D.OverlapCircleNonAlloc(tran.position, radius * tran.localScale.x, hits, mask.value);
			if (hitCount > 0)
            {
                OnHit(hits[0]);
            }
		}
	}

	void OnKillTargetEvent(Transform target)
	{
		if (onKillTarget != null)
		{
			onKillTarget(target);
		}
        if (onKillTarget2 != null)
        {
            onKillTarget2(target);
        }
	}


	protected virtual void OnHit(Collider2D hit)
	{
        // Outside the Main scene a hit only despawns the bullet, with no damage or bookkeeping.
        if (!Application.loadedLevelName.Equals("Main"))
        {
            bulletPool.Despawn(tran);
            return;
        }

		hp = hit.transform.GetComponent<Health>();
		if (hp)
		{
			hp.GetDamage(damage);
			if (hp.CHP == 0)
			{
				OnKillTargetEvent(hit.transform);
			}
		}

        if (hit.gameObject == GameControl.instance.player)
        {
            // Clamps to 14 before indexing enemyHits; because this assigns through the property,
            // it also swaps the sprite to entry 14.
            if (hitId > 14)
                hitId = 14;

            GameControl.instance.enemyHits[hitId] ++;
            GameControl.instance.lastHitId = hitId;
        }

		if (countHit)
		{
			GameControl.instance.hitCount++;
		}

        // An empty hitFXName skips the effect; otherwise the named prefab comes from the "FX" pool
        // and is placed at the bullet.
        if (hitFXName.Length > 0)
        {
            Transform fx = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs[hitFXName]);
            if (fx)
            {
                fx.position = tran.position;
            }
        }

		bulletPool.Despawn(tran);
	}
}
