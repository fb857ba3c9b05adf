/*
 * Controls a pooled enemy plane. On spawn it registers with GameControl and hooks Health events.
 * SetHP then loads stats from ai.stageData, creates an HP bar for types above 1, and attaches
 * either a shooter or, for attack types of 20000 and up, a BossBehaviour. When health runs out,
 * OnDead returns the object to the Planes pool, rolls item and card drops, tears down shooters,
 * effects and the HP bar, plays death effects and adds score. Most steps run only in the Main
 * level, and fixed values are used elsewhere.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class Enemy : MonoBehaviour
{
	public SimpleAI ai;
	public Health hp;
	public int score = 0;
	public int type = 0;//0.Ground 1.Plane 2.Boss
	public int enableBatteryCount = 0;
	public Rect[] areas;
	public Transform[] batterys;
	public List<Transform> shooters;

	private bool isBoss;
	private bool isDead;
	private int appearance;
	public bool canDropItem;
	public float backfire = 0;//支援6708-反冲伤害
	
	private List<Transform> fxList = new List<Transform>();

	private SpawnPool shooterPool
	{
		get
		{
			return PoolManager.Pools["Shooters"];
		}
	}

	void OnSpawned()
	{
		this.isBoss = false;
		this.movingStopped = false;
		this.isDead = false;
		backfire = 0;
		if(Application.loadedLevelName.Equals("Main"))
		{
			GameControl.instance.enemyList.Add(gameObject);
		}
		// Handlers are added on every spawn and removed in OnPlaneDead, so a reused instance does
		// not stack duplicate subscriptions.
		this.hp.onDead += this.OnDead;
		
		this.hp.onHurt += HandleonHurt;

		
		if (this.ai)
		{
			this.ai.Init();
		}
	}

    void HandleonHurt(Health hp)
    {
        if (CopilotData.Instance.type == 4)
        {
            // The crit chance in percent is args[0], scaled by 1 for appearance 41 to 44 and by
            // 0.2 otherwise, so args[0] = 50 at appearance 30 gives a 10% chance. backfire is
            // recalculated on every hurt and falls back to 0 when the roll fails.
            bool isCrit = Random.Range(0, 100) < CopilotData.Instance.args[0] * (ai.stageData.appearance > 40 && ai.stageData.appearance < 45 ? 1 : 0.2f);
            backfire = isCrit ? (CopilotData.Instance.args[1] * ai.stageData.atk + Player.current.atk_base * CopilotData.Instance.args[2]) / 100 : 0;
        }
    }

	Transform SpawnFX(string fxName)
	{
		Transform fx = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs[fxName]);
		// The effect starts at the enemy's origin; callers that then set parent to null detach it,
		// so it stays where the enemy was.
		fx.parent = transform;
		fx.localPosition = Vector3.zero;
		return fx;
	}
	
	Transform SpawnFXInAreas(string fxName)
	{
		Transform fx = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs[fxName]);
		fx.parent = transform;
		if(this.areas.Length < 1)
		{
			fx.localPosition = Vector3.zero;
		}
		else
		{
			Rect area = this.areas[Random.Range(0, this.areas.Length)];
			fx.localPosition = new Vector3(Random.Range(area.xMin, area.xMax), Random.Range(area.yMin, area.yMax));
		}
		return fx;
	}
	
	void SpawnDeadFX()
	{
		// Types above 1 get the large explosion and a camera shake, and bosses get a stronger
		// shake plus debris. Smaller types get Explode1 unless appearance is 102, which gets no
		// effect or sound.
		if(this.type > 1)
		{
			SpawnFX("Explode2").parent = null;
			MediaPlayer.PlaySound("机体残骸爆炸音效1");
			if(this.isBoss)
			{
				SpawnFX("Pieces").parent = null;
				GameControl.instance.sCamera.Shake(1f, 10, 0.07f);
			}
			else
			{
				GameControl.instance.sCamera.Shake();
			}
		}
		else if(this.appearance != 102)
		{
			SpawnFX ("Explode1").parent = null;
			MediaPlayer.PlaySound("机体残骸爆炸音效1");
		}
	}
	
	public void ClearShooters()
	{
		for(int i = 0;i < this.shooters.Count;i++)
		{
			// The null and IsSpawned checks skip shooters that were already destroyed or returned,
			// so none is despawned twice.
			if(this.shooters[i] && this.shooterPool.IsSpawned(this.shooters[i]))
			{
				this.shooterPool.Despawn(this.shooters[i]);
			}
		}
		this.shooters.Clear();
	}
	
	public void OnPlaneDead()
	{
		// isDead stops the teardown from running twice for the same spawn.
		if(this.isDead)
		{
			return;
		}
		this.isDead = true;

		this.hp.onDead -= OnDead;
		this.hp.onHurt -= HandleonHurt;

		this.ai.OnPlaneDead(transform);
		if(!Application.loadedLevelName.Equals("Main"))
		{
			return;
		}
		
		ClearShooters();
		
		for(int i = 0;i < this.fxList.Count;i++)
		{
			if(PoolManager.Pools["FX"].IsSpawned(this.fxList[i]))
			{
				PoolManager.Pools["FX"].Despawn(this.fxList[i]);
			}
		}
		this.fxList.Clear();
		
		GameControl.instance.RemoveObj(gameObject);

		CancelInvoke("ContinuedMoving");

		// ai is cleared here, so anything that reads ai must run before this method.
		ai = null;

		canDropItem = false;



		if(this.hp.hpBar)
		{
			PoolManager.Pools["Items"].Despawn(this.hp.hpBar.tran);
			this.hp.hpBar = null;
		}
	}
	
	void OnDropItem()
	{
        bool drop = true;
		// dropItem is a comma-separated list of id-count or id-count-percent entries. "3-2-50"
		// gives two rolls, each spawning Item3 when Random.Range(0,100) is below 50, which is 50%
		// each.
		if(ai.stageData.dropItem != string.Empty)
		{
			string[] items = ai.stageData.dropItem.Split(',');
			for(int j = 0; j < items.Length; j++)
			{
				string[] itemArgs = items[j].Split('-');
				int num = int.Parse(itemArgs[1]);
				for(int i = 0; i < num; i++)
				{
					if(itemArgs.Length == 3)
					{
						drop = Random.Range(0,100) < int.Parse(itemArgs[2]);
					}
					else
					{
						drop = true;
					}

					if(drop)
					{
						PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["Item" + itemArgs[0]]).position = (Vector2)this.transform.position;
					}
				}

			}
		}

        // Non-boss type 2 enemies can also roll Item1021 and Item1031, using the player's rates as
        // probabilities.
        if (type == 2 && !isBoss)
        {
            if (Player.current.rate1021 > 0f && UnityEngine.Random.Range(0f, 1f) < Player.current.rate1021)
            {
                PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["Item1021"]).position = (Vector2)transform.position;
            }
            if (Player.current.rate1031 > 0f && UnityEngine.Random.Range(0f, 1f) < Player.current.rate1031)
            {
                PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["Item1031"]).position = (Vector2)transform.position;
            }
        }

		if(!isBoss)
		{
			return;
		}

        List<int> ids = new List<int>(CopilotData.GetDropList());
        // Only bosses get card drops, and their ids are offset by 1200 to name the item prefab. In
        // mode 0 the chance is 30% while today's count is under the daily limit. In mode 2, ids
        // already dropped are excluded, and the chance falls from 30% to 15% after the first
        // recorded drop.
        if (GameControl.instance.gameMode == 0)
        {
            if (ids.Count > 0 && CopilotData.todayDropList.Count < CopilotData.dropCountPerDay && UnityEngine.Random.Range(0f, 1f) < 0.3f)
            {
                int id = ids[UnityEngine.Random.Range(0, ids.Count)] + 1200;
                Debug.Log("Drop card " + id);
                PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["Item" + id]).position = (Vector2)transform.position;
            }
		}
        else if (GameControl.instance.gameMode == 2)
        {
            List<int> droped = GameControl.instance.loader.dropAssistantList;
            for (int i = 0; i < droped.Count; i++)
            {
                ids.Remove(droped[i]);
            }
            if (ids.Count > 0 && UnityEngine.Random.Range(0f, 1f) < (droped.Count == 0 ? 0.3f : 0.15f))
            {
                int id = ids[UnityEngine.Random.Range(0, ids.Count)] + 1200;
                Debug.Log("Drop card " + id);
                droped.Add(id - 1200);
                PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["Item" + id]).position = (Vector2)transform.position;
            }
        }
	}
	
	void OnDead(Health hp)
	{
		// The order matters: OnDropItem reads ai.stageData before OnPlaneDead sets ai to null, and
		// SpawnDeadFX still reads the unchanged isBoss and type.
		PoolManager.Pools["Planes"].Despawn(transform);

		OnDropItem();

		OnPlaneDead();

		SpawnDeadFX();

		GameControl.instance.score+=score;
	}
	
	public void SetHP()
	{
		if(Application.loadedLevelName.Equals("Main"))
		{
			this.appearance = this.ai.stageData.appearance;
			this.hp.maxEHP = this.ai.stageData.ehp;
			this.hp.maxCHP = this.ai.stageData.chp;
			this.hp.CRE = ai.stageData.cre;
			this.hp.ERE = ai.stageData.ere;
			this.hp.def = ai.stageData.def;
			// With integer division, appearance 40 to 49 gives a 0.6 shield.
			if(ai.stageData.appearance/10 == 4)
			{
				hp.shield = 0.6f;
			}
			this.hp.crystal_max = ai.stageData.crystal;
			this.hp.crystal_restore = ai.stageData.crystal_restore;
			this.hp.crystal_utility_max = ai.stageData.crystal_utility;
			if(this.type > 1)
			{
				Transform hpBar = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["HPbar"]);
				this.hp.hpBar = hpBar.GetComponent<HPBar>();
				this.hp.hpBar.target = transform;
				this.hp.hpBar.SetType(this.appearance);

			}
			this.score = this.ai.stageData.score;
			// An attackType below 20000 gets a regular shooter; 20000 and above marks a boss, adds
			// BossBehaviour and flags a boss wave.
			if(this.ai.stageData.attackType < 20000)
			{
				this.isBoss = false;
				SetBatterys();
			}
			else
			{
				this.isBoss = true;
                Debug.Log("isBoss");
				gameObject.AddComponent<BossBehaviour>().enemy = this;
				GameControl.instance.bossWave = true;
			}
		}
		else
		{
			this.score = 1200;
			this.hp.maxEHP = 200;
		}
		// Health is filled after the maxima are set, so the enemy starts full at the new values.
		this.hp.FullHP();
	}

	bool movingStopped;

	public void StopMoving(float duration)
	{
		// Cancelling first restarts the timer, so the latest call decides when movement resumes:
		// StopMoving(2) at t=0 and then StopMoving(1) at t=1.5 resumes at t=2.5. Only the first
		// call of a stop sets the AI state to 0.
		CancelInvoke("ContinuedMoving");
		if(!movingStopped)
		{
			this.ai.SetState(0);
			movingStopped = true;
		}
		Invoke("ContinuedMoving", duration);
	}

	void ContinuedMoving()
	{
		this.ai.ResetState();
		movingStopped = false;
	}
	
	/// <summary>
	/// GetIndex indexes this by cannonType - 1, so cannonType 1 selects OneShooter.
	/// </summary>
	public static string[] shooterNames = {"OneShooter", "ShotShooter", "MultiShooter", "ScatterShooter", "PointShooter", "DisappearShooter", "LaserShooter", "ShrapnelShooter", "CircleShooter", "MineShooter", "RegularShooter", "PartitionShooter", "ShapeShooter", "TaiJiShooter", "DoubleShooter", "BoomerangShooter", "DestroyableShooter", "WaveShooter", "CrawlShooter", "DeathShooter", "MessShooter", "RotateShooter", "SprayShooter", "KnifeShooter", "RingShooter", "TaiJiShooter2", "LaserShooter2", "MeteorShooter", "PhoenixShooter", "GreatShooter", "ArrangeShooter"};

	public void SetBatterys()
	{
		this.shooters = new List<Transform>();
		// The shooter sits at the enemy's origin, rotated 180 degrees about z. In Main it also
		// gets the attack type, damage and movement wait time before it starts shooting.
		Transform shooter = this.shooterPool.Spawn(this.shooterPool.prefabs[Enemy.shooterNames[this.GetIndex()]]);
		shooter.parent = transform;
		shooter.localPosition = Vector3.zero;
		shooter.eulerAngles = new Vector3(0f, 0f, 180f);
		this.shooters.Add(shooter);
		SimpleShooter sShooter = shooter.GetComponent<SimpleShooter>();
		sShooter.mainPlane = this;
		if(Application.loadedLevelName.Equals("Main"))
		{
			sShooter.aType = AttackType.GetInstance(ai.stageData.attackType);
			sShooter.damage = ai.stageData.atk;
			sShooter.StartShoot(ai.moveType.waitTime);
		}
	}
	
	int GetIndex()
	{
		// Outside Main the first shooter name is always used.
		if(!Application.loadedLevelName.Equals("Main"))
		{
			return 0;
		}
		return AttackType.GetInstance(ai.stageData.attackType).cannonType - 1;
	}
}
