/*
 * Pooled rock whose Init, driven by type 1 to 5, sets the bullet's speed, damage, hit id and
 * radius, fills Health and optionally attaches an FX child; the sprite spins at angleSpeed. Only
 * type 5 scores, scales hp and damage from the mode data, is briefly invincible and drops loot
 * when killed. Init adds the onDead handler and OnDespawned removes it, so Init should run once
 * per spawn.
 */
using UnityEngine;
using PathologicalGames;

public class Meteorite : MonoBehaviour
{
	public static string[] fxNames = new string[] {"MeteoriteFX1", "MeteoriteFX2", "MeteoriteFX3", "MeteoriteFX4"};

	/// <summary>
	/// 0 1A
	/// 1 2A
	/// 2 2B
	/// 3 S
	/// 4 Boss
	/// </summary>
	public static float[] radius = new float[] { 9f, 5f, 5f, 2.5f, 11f };
	
	private static string[] loot = new string[]
	{
		"1004-3-100,1121-2-100,1101-1-50,1131-1-10",
		"1004-4-100,1121-2-100,1101-1-100,1102-1-50,1131-1-10",
		"1004-3-100,1121-2-100,1101-2-100,1102-1-50,1103-1-25,1131-1-10",
		"1004-3-100,1121-3-100,1101-1-50,1103-1-25,1131-1-10",
		"1004-3-100,1121-3-100,1101-1-100,1103-1-25,1104-1-20,1131-1-10",
		"1004-3-100,1121-3-100,1101-2-100,1104-1-20,1131-1-34",
		"1004-4-100,1121-3-100,1101-1-50,1102-1-13,1104-1-20,1131-1-34",
		"1004-4-100,1121-3-100,1101-1-100,1102-1-12,1131-1-34",
		"1004-3-100,1121-2-100,1101-2-100,1102-1-12,1103-1-6,1131-1-41",
		"1004-4-100,1121-2-100,1101-1-50,1103-1-6,1131-1-41",
		"1004-2-100,1121-2-100,1101-1-50,1103-1-6,1104-1-5,1131-1-41",
		"1004-3-100,1121-2-100,1101-1-100,1104-1-5,1131-1-48",
		"1004-1-100,1121-3-100,1101-1-50,1104-1-5,1131-1-48",
		"1004-6-100,1121-3-100,1131-1-54",
		"1004-3-100,1121-3-100,1131-1-54",
		"1004-5-100,1121-3-100,1131-1-54",
		"1004-5-100,1121-3-100,1131-1-54",
		"1004-5-100,1121-3-100,1131-1-54",
		"1004-5-100,1121-3-100,1131-1-54",
		"1004-5-100,1121-3-100,1131-1-54"
	};
	
	public int type;

	public float angleSpeed;
	public int fxName;

	/// <summary>
	/// 行动数据
	/// </summary>
	public float speed;
	public float hp;
	public float damage;
	public int score;
	
	public tk2dSprite sprite;
	public SimpleBullet sb;
	public Health health;

	protected Transform rock;
	protected Transform fx;
	
	public virtual void Init()
	{
		rock = sprite.transform;
		rock.localEulerAngles = Vector3.zero;
		
		// fxName 0 means no effect; 1 to 4 pick fxNames[fxName - 1].
		if(fxName != 0)
		{
			fx = PoolManager.Pools["FX"].Spawn(PoolManager.Pools["FX"].prefabs[fxNames[fxName - 1]]);
			
			fx.parent = transform;
			fx.localPosition = Vector3.zero;
			fx.localEulerAngles = Vector3.zero;
		}
		
		sb.speed = speed;
		sb.damage = damage;
		
		// Type 5 keeps whatever hitId the bullet already has.
		if(type != 5)
		{
			sb.hitId = 25 + type;
		}
		// type indexes radius from 1, so type 5 uses 11, and the collider is sized to match.
		sb.radius = radius[type - 1];
		
		(collider2D as CircleCollider2D).radius = sb.radius;
		
		health.maxEHP = 0;
		health.maxCHP = hp;
		health.FullHP();
		health.onDead += HandleonDead;
		
		switch(type)
		{
		case 1:
		case 2:
		case 3:
		case 4:
			score = 0;
			break;
		case 5:
			// damageLevel 2 gives 3000 points.
			score = (GameControl.instance.damageLevel) * 1500;
			health.maxCHP = GameControl.instance.loader.GetMode2Data().hp * 0.5f;
			health.FullHP();
			sb.damage = damage = GameControl.instance.loader.GetMode2Data().atk * 0.1f;
			// Invincible for one second; a new call restarts the timer.
			SetInvincible();
			break;
		}
	}
	
	private void SetInvincible()
	{
		CancelInvoke("SetInvincibleFalse");
		Invoke("SetInvincibleFalse", 1f);
		health.mode3Invincible = true;
	}
	
	private void SetInvincibleFalse()
	{
		health.mode3Invincible = false;
	}
	
	private void HandleonDead(Health hp)
	{
		GameControl.instance.score += score;
		if(type == 5)
		{
			SpawnMeteoriteItem();
		}
		PoolManager.Pools["Bullets"].Despawn(transform);
		
		GameControl.instance.destroyBatteryCount++;
	}
	
	protected virtual void OnDespawned()
	{
		health.onDead -= HandleonDead;
		
		if(fx)
		{
			PoolManager.Pools["FX"].Despawn(fx);
			fx = null;
		}
		if(type == 5)
		{
			// Runs on every despawn of a type 5 rock, whether it was killed or not.
			GameControl.instance.OnMeteoriteEnd();
		}
		
		CancelInvoke("SetInvincibleFalse");
	}
	
	private void SpawnMeteoriteItem()
	{
		// nowDlv picks the table row counting from 1, so it must be 1 to 20.
		string lootString = Meteorite.loot[GameControl.instance.loader.nowDlv - 1];
		bool canSpawn = true;
		
		if(lootString != string.Empty)
		{
			string[] items = lootString.Split(',');
			for(int i = 0; i < items.Length; ++i)
			{
				// Each entry is a prefab id, a count and a percent chance: "1004-3-100" tries
				// three times to spawn Item1004, and each try passes when Random.Range(0, 100) is
				// below 100. With no third part, every try spawns.
				string[] info = items[i].Split('-');
				int number = int.Parse(info[1]);
				for(int j = 0; j < number; ++j)
				{
					if(info.Length == 3)
						canSpawn = Random.Range(0, 100) < int.Parse(info[2]);
					else
						canSpawn = true;
					
					if(canSpawn)
						PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["Item" + info[0]]).position = (Vector2)transform.position;
				}
			}
		}
	}
	
	protected void Update()
	{
		rock.eulerAngles += new Vector3(0, 0, angleSpeed * Time.deltaTime);
	}
}
