/*
 * Each frame casts a circle along the local up axis against mask and sizes the beam, a sliced
 * sprite and/or laserObj scale. With no hit the beam is drawn at full length. With a hit and no
 * castAll it is clipped to the first hit. OnHit places a particle emitter at the beam end, keeps
 * pooled hit FX at the extra hits when castAll is set, and every waitTime seconds damages each hit
 * Health. A width state machine runs on top. AnimateOn grows the beam through states 1 and 2 while
 * switching heads. AnimateOff shrinks it in state 3 and then hides the object.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
///SimpleLaser
/// </summary>
public class SimpleLaser : MonoBehaviour
{
    public tk2dSlicedSprite sprite;
    public Transform laserObj;
	public float width;
	public float length;
	public string targetTag;
	public float damage;
    public bool castAll;
    public string fxName;
    public GameObject[] heads;

	Transform tran;
	LayerMask mask;
    /// <summary>
    /// Both buffers hold 10, capping a cast at 10 results; hitFxs lines up with hits by index.
    /// </summary>
    RaycastHit2D[] hits = new RaycastHit2D[10];
    Transform[] hitFxs = new Transform[10];
	int hitCount;
	public int hitId;
	float deltaTime;
	public float waitTime = 0.1f;
	Health hp;
	float distance;
    public ParticleSystem ps;

    /// <summary>
    /// The current animated width, used by every sizing call. Start sets it to width, so a beam
    /// that is never animated shows at full width.
    /// </summary>
    float nowWidth;
    float animateTime = 1.5f;
    float time1 = 0.8f;
    float time2 = 0.2f;
    float time3 = 0.3f;
    /// <summary>
    /// Starts above animateTime (2 against 1.5), so before any AnimateOn the animation gate in
    /// OnHit is open and damage applies at once.
    /// </summary>
    float nowAnimateTime = 2f;
    bool forward;
    /// <summary>
    /// 0 is idle, 1 grows, 2 widens and 3 shrinks; only AnimateOn and AnimateOff move it out of 0.
    /// </summary>
    int state;
    
    SpawnPool _fxPool;
    SpawnPool fxPool
    {
        get
        {
            if (_fxPool == null)
            {
                _fxPool = PoolManager.Pools["FX"];
            }
            return _fxPool;
        }
    }

	void Start()
	{
		tran = transform;
		if (targetTag == "Player")
		{
			mask = 1 << 9;
		}
		else
		{
			mask = 1 << 10 | 1 << 11 | 1 << 13;
		}

        if (Application.loadedLevelName.Equals("Main") && GameControl.instance.gameMode == GameControl.GameMode.Survive)
        {
            mask |= 1 << 12;
        }

        nowWidth = width;
	}

	void OnDespawned()
	{
        // Damage is zeroed, so a reused laser deals nothing until a caller sets damage again.
        damage = 0f;

		if (Application.loadedLevelName == "Main")
		{
			for (int i = 1; i < hitFxs.Length; i++)
			{
				if (fxPool.IsSpawned(hitFxs[i]))
				{
					fxPool.Despawn(hitFxs[i]);
				}
			}
		}

        // Restores the defaults that AnimateOn(float) may have overwritten.
        time1 = 0.8f;
        time2 = 0.2f;

        if (heads.Length > 1)
        {
            heads[0].SetActive(false);
            heads[1].SetActive(false);
        }
	}

	void Update()
	{
		//check collider hit		
		hitCount = Physics2D.CircleCastNonAlloc(tran.position, width / 20, tran.up, hits, length / 10f, mask.value);
		if (hitCount > 0)
		{
			OnHit(hits, hitCount);
		}
		else
		{
            if (sprite)
            {
                sprite.dimensions = new Vector2(nowWidth, length);
            }
            if (laserObj)
            {
                laserObj.localScale = new Vector3(nowWidth, length);
            }
			// Presetting the tick timer to waitTime lets the first frame that finds a hit deal
			// damage at once.
			deltaTime = waitTime;
            if (ps)
            {
                ps.transform.localPosition = new Vector3(0f, length / 10f, 0f);
                ps.enableEmission = true;
            }
			for (int i = 1; i < hitFxs.Length; i++)
			{
				if (fxPool.IsSpawned(hitFxs[i]))
				{
					fxPool.Despawn(hitFxs[i]);
				}
			}
		}

        switch (state)
        {
            case 1:
                if (nowAnimateTime < animateTime)
                {
                    nowAnimateTime += Time.deltaTime;
                    // State 1 ends at a tenth of width, while state 2 starts at a fifth, so the
                    // width jumps when the state changes.
                    nowWidth = Mathf.Lerp(0f, width * 0.1f, nowAnimateTime / animateTime);
                    if (sprite)
                    {
                        sprite.dimensions = new Vector2(nowWidth, length);
                    }
                    if (laserObj)
                    {
                        laserObj.localScale = new Vector3(nowWidth, length);
                    }
                }
                else
                {
                    state = 2;
                    nowAnimateTime = 0f;
                    animateTime = time2;

                    if (heads.Length > 1)
                    {
                        heads[0].SetActive(false);
                        heads[1].SetActive(true);
                    }
                }
                break;
            case 2:
                if (nowAnimateTime < animateTime)
                {
                    nowAnimateTime += Time.deltaTime;
                    nowWidth = Mathf.Lerp(width * 0.2f, width, nowAnimateTime / animateTime);
                    if (sprite)
                    {
                        sprite.dimensions = new Vector2(nowWidth, length);
                    }
                    if (laserObj)
                    {
                        laserObj.localScale = new Vector3(nowWidth, length);
                    }
                }
                else
                {
                    state = 0;
                }
                break;
            case 3:
                if (nowAnimateTime < animateTime)
                {
                    nowAnimateTime += Time.deltaTime;
                    nowWidth = Mathf.Lerp(width, width * 0.3f, nowAnimateTime / animateTime);
                    if (sprite)
                    {
                        sprite.dimensions = new Vector2(nowWidth, length);
                    }
                    if (laserObj)
                    {
                        laserObj.localScale = new Vector3(nowWidth, length);
                    }
                }
                else
                {
                    state = 0;
                    // Reaching the end of state 3 hides the object through Disappear.
                    Disappear();
                }
                break;
        }
	}

    public void AnimateOn()
    {
        if (heads.Length > 1)
        {
            heads[0].SetActive(true);
            heads[1].SetActive(false);
        }
        nowWidth = 0f;
        nowAnimateTime = 0f;
        animateTime = time1;
        state = 1;
        gameObject.SetActive(true);
        if (sprite)
        {
            sprite.dimensions = new Vector2(nowWidth, length);
        }
        if (laserObj)
        {
            laserObj.localScale = new Vector3(nowWidth, length);
        }
    }

    /// <summary>
    /// Splits duration 80/20 between growing and widening; 1 second gives 0.8 and 0.2. The values
    /// persist until OnDespawned.
    /// </summary>
    public void AnimateOn(float duration)
    {
        time1 = duration * 0.8f;
        time2 = duration * 0.2f;

        AnimateOn();
    }

    /// <summary>
    /// Shrinking always starts from full width, whatever width the beam had.
    /// </summary>
    public void AnimateOff()
    {
        nowWidth = width;
        nowAnimateTime = 0f;
        animateTime = time3;
        state = 3;
        if (sprite)
        {
            sprite.dimensions = new Vector2(nowWidth, length);
        }
        if (laserObj)
        {
            laserObj.localScale = new Vector3(nowWidth, length);
        }
    }

    void Disappear()
    {
        if (heads.Length > 1)
        {
            heads[0].SetActive(false);
            heads[1].SetActive(false);
        }
        gameObject.SetActive(false);
    }

    void OnHit(RaycastHit2D[] hits, int hitCount)
	{
		// The distance is scaled by 10 into sprite units so it can be compared with width and
		// length.
		distance = 10f * Vector2.Distance(tran.position, hits[0].point);

        // Without castAll only the first hit counts. For width 20 and length 300, a hit 5 world
        // units away gives distance 50 and a beam 50 long; the damage loop below then runs once.
        if (!castAll)
        {
            hitCount = 1;
            if (sprite)
            {
                sprite.dimensions = new Vector2(nowWidth, Mathf.Clamp(distance, width, length));
            }
            if (laserObj)
            {
                laserObj.localScale = new Vector3(nowWidth, Mathf.Clamp(distance, width, length));
            }
        }
		else if (fxName.Length > 0)
		{
			for (int i = 1; i < hitCount; i++)
			{
				if (!fxPool.IsSpawned(hitFxs[i]))
				{
					hitFxs[i] = fxPool.Spawn(fxPool.prefabs[fxName]);
					hitFxs[i].parent = tran;
				}
				hitFxs[i].localPosition = new Vector3(0f, hits[i].point.y - tran.position.y);
			}
			for (int i = hitCount; i < hitFxs.Length; i++)
			{
				if (fxPool.IsSpawned(hitFxs[i]))
				{
					fxPool.Despawn(hitFxs[i]);
				}
			}
		}

        if (ps)
        {
            ps.transform.localPosition = new Vector3(0f, distance / 10f);
            ps.enableEmission = true;
        }

        // No damage ticks while a width animation is still running.
        if (nowAnimateTime < animateTime)
            return;

		deltaTime += Time.deltaTime;
		if (deltaTime > waitTime)
		{
			deltaTime = 0f;
			// Only the first hit is checked against the player, and hitId indexes enemyHits as it
			// stands.
			if (Application.loadedLevelName.Equals("Main") && hits[0].transform.gameObject == GameControl.instance.player)
			{
				GameControl.instance.enemyHits[hitId] ++;
                GameControl.instance.lastHitId = hitId;
			}

			for (int i = 0; i < hitCount; i++)
			{
				hp = hits[i].transform.GetComponent<Health>();
				if (hp)
				{
					hp.GetDamage(damage);
				}
			}
		}
	}
}
