/*
 * Three pooled bullet behaviours that steer a bullet or set off an effect alongside a SimpleBullet
 * component on the same object. Type2Bullet either flies, pauses and then homes on the player, or
 * travels straight to targetPos and bursts there. Type3Bullet swings back and forth along a parsed
 * offset and bursts when the player comes close. WaveBullet spawns pairs of sideways sub-bullets
 * as it flies. Init on the first two caches the player and resets their state, so it must run
 * after the fields are set on each spawn. A burst spawns an effect from the FX pool, damages the
 * player if close enough, and despawns the bullet to the Bullets pool.
 */
using System.Globalization;
using UnityEngine;
using PathologicalGames;

//----------------Type2----------------
public class Type2Bullet : MonoBehaviour
{
	private Transform tran;
	public SimpleBullet sb;
	
	public Health hp;
	
	public Vector3 targetPos = Vector3.zero;
	public float o = 0f;
	public float c = 0f;
	public float k = 0f;
	
	private Transform player;
	private Transform fx;
	
	private float cacheSpeed;
	private float time;
	private float radSpeed;
	
	/// <summary>
	/// Awake runs once per instance, so the onDead subscription is added only once even though the
	/// pooled bullet is reused.
	/// </summary>
	void Awake()
	{
		this.tran = transform;
		this.hp.onDead += this.HandleonDead;
	}
	
	public void Init()
	{
		this.player = Player.current.transform;
		this.time = 0f;
		// c is treated as degrees per second, and RotateTowards needs radians: c = 90 gives about
		// 1.571 rad/s.
		this.radSpeed = this.c * Mathf.Deg2Rad;
		this.tran.eulerAngles = new Vector3(0f, 0f, 180f);
		// The float o is truncated to pick a mode; values outside 0 to 2 leave speed and facing
		// untouched.
		switch((int)this.o)
		{
		case 0:
			this.cacheSpeed = this.sb.speed;
			this.sb.speed = 15f;
			break;
		case 1:
			this.cacheSpeed = this.sb.speed;
			this.sb.speed = 15f;
			break;
		case 2:
			this.cacheSpeed = this.sb.speed;
			this.sb.speed = 0f;
			// Casting to Vector2 drops z, so the bullet turns only in the 2D plane toward the
			// target.
			this.tran.up = (Vector2)(this.targetPos - this.tran.position);
			break;
		}
	}
	
	void Update()
	{
		this.time += Time.deltaTime;
		switch((int)this.o)
		{
		case 0:
		case 1:
			// Timeline for modes 0 and 1: it flies at 15 for the first second, stands still from 1
			// to 2 seconds, and after 2 seconds resumes the cached speed and turns toward the
			// player.
			if(this.time > 2f)
			{
				this.sb.speed = this.cacheSpeed;
				Vector3 v = (Vector2)(this.player.position - this.tran.position);
				// It turns only while the player is within 135 degrees of the heading; once it has
				// passed the player it keeps its course instead of looping back.
				if(Vector3.Angle(v, this.tran.up) < 135f)
				{
					this.tran.up = Vector3.RotateTowards(this.tran.up, v, Time.deltaTime * this.radSpeed, 0f);
				}
			}
			else if(this.time > 1f)
			{
				this.sb.speed = 0f;
			}
			break;
		case 2:
			if(this.tran.position != this.targetPos)
			{
				// It moves at the cached original speed; MoveTowards lands exactly on targetPos,
				// so the else branch runs on the frame of arrival.
				this.tran.position = Vector3.MoveTowards(this.tran.position, this.targetPos, Time.deltaTime * this.cacheSpeed);
			}
			else
			{
				this.fx = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs["StarFX1"]);
				this.fx.position = this.tran.position;
				if(Vector2.Distance(Player.current.transform.position, this.tran.position) < 9.6f)
				{
					Player.current.hp.GetDamage(this.sb.damage);
				}
				PoolManager.Pools["Bullets"].Despawn(this.tran);
			}
			break;
		}
	}
	
	private void HandleonDead(Health hp)
	{
		// k picks the death burst: 0 only despawns, 1 uses StarFX1 with a 9.6 damage radius, and 2
		// uses StarFX2 with a 16 radius.
		switch((int)this.k)
		{
		case 0:
			break;
		case 1:
			this.fx = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs["StarFX1"]);
			this.fx.position = this.tran.position;
			if(Vector2.Distance(Player.current.transform.position, this.tran.position) < 9.6f)
			{
				Player.current.hp.GetDamage(this.sb.damage);
			}
			break;
		case 2:
			this.fx = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs["StarFX2"]);
			this.fx.position = this.tran.position;
			if(Vector2.Distance(Player.current.transform.position, this.tran.position) < 16f)
			{
				Player.current.hp.GetDamage(this.sb.damage);
			}
			break;
		}
		PoolManager.Pools["Bullets"].Despawn(this.tran);
	}
}
//--------------Type2 End--------------

//----------------Type3-----------------
public class Type3Bullet : MonoBehaviour
{
	private Transform tran;
	
	#region Var

	public SimpleBullet sb;
	public float b = 0f;
	public float k = 0f;
	public float s = 0f;
	
	public string i;
	
	#endregion
	
	private Transform player;
	private Transform fx;
	
	private float dis;
	
	private bool randomPos;
	
	private float cacheSpeed;
	private Vector3 movement = Vector3.zero;
	private Vector3 move = Vector3.zero;
	private Vector3 deltaMove = Vector3.zero;

	void Awake()
	{
		this.tran = transform;
	}
	
	public void Init()
	{
		this.player = Player.current.transform;
		this.tran.eulerAngles = new Vector3(0f, 0f, 180f);
		string[] args = this.i.Split(',');
		// i holds two comma-separated numbers parsed with invariant culture, so a dot is the
		// decimal mark; y is negated and both are scaled by 64, so "1,0.5" gives (64, -32, 0).
		this.movement = new Vector3(float.Parse(args[0], CultureInfo.InvariantCulture), -float.Parse(args[1], CultureInfo.InvariantCulture)) * 64f;
		this.move = Vector3.zero;
	}
	
	void Update()
	{
		this.dis = Vector2.Distance(this.tran.position, this.player.position);
		// Once the player is closer than b, the bullet bursts.
		if(this.dis < this.b)
		{
			HandleonDead();
		}
		// move adds up the distance travelled along movement at s units per second; when its
		// length reaches that of movement, the direction flips and move restarts, so the bullet
		// swings between its start point and the offset.
		if(this.move.sqrMagnitude < this.movement.sqrMagnitude)
		{
			this.deltaMove = this.movement.normalized * Time.deltaTime * this.s;
			this.move += this.deltaMove;
			this.tran.position += this.deltaMove;
		}
		else
		{
			this.movement = -this.movement;
			this.move = Vector3.zero;
		}
		// The bullet despawns once it drifts below y = -70.
		if(this.tran.position.y < -70f)
		{
			PoolManager.Pools["Bullets"].Despawn(this.tran);
		}
	}
	
	private void HandleonDead()
	{
		// This uses the same scheme as Type2Bullet but with mine effects: k = 1 damages within 16
		// and k = 2 within 22.4.
		switch((int)this.k)
		{
		case 0:
			break;
		case 1:
			this.fx = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs["MineFX2"]);
			this.fx.position = this.tran.position;
			if(Vector2.Distance(Player.current.transform.position, this.tran.position) < 16f)
			{
				Player.current.hp.GetDamage(this.sb.damage);
			}
			break;
		case 2:
			this.fx = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs["MineFX3"]);
			this.fx.position = this.tran.position;
			if(Vector2.Distance(Player.current.transform.position, this.tran.position) < 22.4f)
			{
				Player.current.hp.GetDamage(this.sb.damage);
			}
			break;
		}
		PoolManager.Pools["Bullets"].Despawn(this.tran);
	}
}
//---------------Type3 End--------------

//-----------------Wave-----------------
public class WaveBullet : MonoBehaviour
{
	public SimpleBullet sb;
	
	#region Var

	public float damage;
	public float a = 0f;
	public float c = 0f;
	
	#endregion
	
	private float deltaDis;
	
	private Transform tran;
	private SimpleBullet subBullet;

	private SpawnPool bulletPool
	{
		get
		{
			return PoolManager.Pools["Bullets"];
		}
	}
	
	void Awake()
	{
		this.tran = transform;
	}
	
	/// <summary>
	/// The pool calls this on each reuse, so the spacing count restarts for every new wave bullet.
	/// </summary>
	void OnSpawned()
	{
		this.deltaDis = 0f;
	}

	void Update()
	{
		// deltaDis is the distance flown since the last pair, and a pair fires every a units:
		// speed 20 with a = 10 fires one pair every half second. Any excess past a is dropped when
		// it resets to zero.
		this.deltaDis += Time.deltaTime * this.sb.speed;
		if(this.deltaDis >= this.a)
		{
			this.deltaDis = 0f;
			Transform left = this.bulletPool.Spawn(this.bulletPool.prefabs["EnemyBullet"]);
			left.position = this.tran.position;
			// The pair fires perpendicular to the heading, one along -right and one along right,
			// each at speed c with this bullet's damage and hitId 3.
			left.transform.up = -this.tran.right;
			this.subBullet = left.GetComponent<SimpleBullet>();
			this.subBullet.speed = this.c;
			this.subBullet.damage = this.damage;
			this.subBullet.hitId = 3;
			
			Transform right = this.bulletPool.Spawn(this.bulletPool.prefabs["EnemyBullet"]);
			right.position = this.tran.position;
			right.transform.up = this.tran.right;
			this.subBullet = right.GetComponent<SimpleBullet>();
			this.subBullet.speed = this.c;
			this.subBullet.damage = this.damage;
			this.subBullet.hitId = 3;
		}
	}

}
//---------------Wave End---------------
