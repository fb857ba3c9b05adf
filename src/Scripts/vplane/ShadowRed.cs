/*
 * A kamikaze helper that homes in on the enemy GameControl targets. It flies forward and turns
 * toward the target while the target is active. It despawns on touching anything not tagged
 * Player, on death, after distance units, after life seconds, or on leaving the area, and every
 * despawn spawns a Star7 carrying its damage.
 */
using UnityEngine;
using PathologicalGames;

public class ShadowRed : ShadowPlane {

    public Health hp;
    private Transform target;

    public float damage = 0.7f;
    public float life = 5f;
    public float distance = 200;
    public float aliveWidth = 35f;
    private float aliveHeight = 70f;
	private float[] damages = {2.07f, 2.42f, 2.76f};
	private float hpValue = 500;

    public float radius;
    private float deltaDistance;
    private float deltaLifetime;
    private float rotateSpeed = 10;

    protected override void OnSpawned()
    {
        collider2D.enabled = true;
        tran.position = new Vector3(Random.Range(-30, 30), -60, 0);
        target = GameControl.instance.GetTargetEnermy();
		// Health is set to 1000 on each spawn, replacing the field default.
		hpValue = 1000;
        hp.maxEHP = hpValue;
        hp.maxCHP = 100;
        hp.FullHP();
        hp.onDead += OnDead;

		// With talent 1, power level 1 to 3 picks from the table, e.g. 2.42 times base attack at
		// level 2.
		damage = PlayerData.Instance.GetUseGenius (1) > 0 ? damages[GameControl.instance.powerLevel - 1] : 0.7f; 
		damage *= Player.current.atk_base;

        // Reset because pooled instances are reused.
        deltaDistance = 0;
        deltaLifetime = 0;
    }

    private void OnDead(Health hp)
    {
        // Keeps an already inactive plane from being despawned again.
        if (gameObject.activeInHierarchy)
        {
            pool.Despawn(tran);
        }
    }

    private void OnTriggerEnter2D(Collider2D co)
    {
        if (co.tag == "Player")
        {
            return;
        }
        pool.Despawn(tran);
    }

    void Update()
    {
        deltaLifetime += Time.deltaTime;
        deltaDistance += speed * Time.deltaTime;
        if (target && target.gameObject.activeInHierarchy)
        {
            // Turns at most rotateSpeed radians per second and uses only the 2D offset.
            tran.up = Vector3.RotateTowards(tran.up, (Vector2)(target.position - tran.position), Time.deltaTime * rotateSpeed, 0);
        }
        tran.Translate(Vector3.up * speed * Time.deltaTime);
        if (deltaDistance > distance)
        {
            pool.Despawn(tran);
        }
        else if (deltaLifetime > life)
        {
            pool.Despawn(tran);
        }
        else if (tran.position.x > aliveWidth || tran.position.x < -aliveWidth
                || tran.position.y > aliveHeight || tran.position.y < -aliveHeight)
        {
            pool.Despawn(tran);
        }
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();
        // Removing the handler added in OnSpawned keeps reuse from subscribing it twice.
        hp.onDead -= OnDead;
        Transform t = PoolManager.Pools["Bullets"].Spawn(PoolManager.Pools["Bullets"].prefabs["Star7"]);
        t.position = tran.position;
        SimpleStar ss = t.GetComponent<SimpleStar>();
        ss.damage = damage;
    }
}
