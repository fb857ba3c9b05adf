/*
 * Spawns the laser emitters for one attack pattern, picked by an integer parsed from the first
 * entry's specialType. Subtypes 3 to 7 spawn Hexagram objects from the Shooters pool; 6 and 7
 * first reroll rotateAngles and pass each Hexagram its index and this AI. Every other subtype
 * spawns one LaserShooter3 per list entry, positions it, records it in planes and configures it
 * through SetShooter. It then schedules AIDead, which despawns those shooters and then this AI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class AILaser : SimpleAI
{
	public List<LaserAttackType> list;

	public Vector3[] rotateAngles = new Vector3[4];
	
	private SpawnPool shooterPool { get { return PoolManager.Pools["Shooters"]; } }
	
	public override void Init()
	{
		isDead = false;
		// list must hold at least one entry, and its first entry alone picks the pattern for every
		// shooter.
		subType = int.Parse(list[0].specialType);
		
		state = 1;
		Transform shooter;
		LaserShooter3 laser;
		int num = list.Count;
		float delta = 0f;
		switch(subType)
		{
		case 3:
			shooter = shooterPool.Spawn(shooterPool.prefabs["Hexagram"]);
			Hexagram hex = shooter.GetComponent<Hexagram>();
			hex.subType = subType;
			hex.Init();
			break;
		case 4:
			for(int i = 0; i < 3; ++i)
			{
				shooter = shooterPool.Spawn(shooterPool.prefabs["Hexagram"]);
				Hexagram hex1 = shooter.GetComponent<Hexagram>();
				hex1.subType = subType;
				hex1.Init();
			}
			break;
		case 5:
			for(int i = 0; i < 3; ++i)
			{
				shooter = shooterPool.Spawn(shooterPool.prefabs["Hexagram"]);
				Hexagram hex1 = shooter.GetComponent<Hexagram>();
				hex1.subType = subType;
				hex1.Init();
			}
			break;
		case 6:
			RandomRotateAngles();
			for(int i = 0; i < 4; ++i)
			{
				shooter = shooterPool.Spawn(shooterPool.prefabs["Hexagram"]);
				Hexagram hex2 = shooter.GetComponent<Hexagram>();
				hex2.subType = subType;
				hex2.index = i;
				hex2.ai = this;
				hex2.Init();
			}
			break;
		case 7:
			StartCoroutine(Type7Coroutine());
			break;
		default:
			for(int i = 0; i < num; ++i)
			{
				shooter = shooterPool.Spawn(shooterPool.prefabs["LaserShooter3"]);
				switch(subType)
				{
				case 0:
				case 2:
					shooter.position = StringToPos(list[i].position);
					break;
				case 1:
					shooter.position = StringToPosRelative(list[i].position);
					break;
				case 8:
					float px = 0;
					float py = 0;
					// Random.Range with ints excludes the upper bound, so side is 0 to 3: top (y
					// 64), bottom (y -64), left (x -38) or right (x 38), with the other coordinate
					// random.
					int side = Random.Range(0, 4);
					switch(side)
					{
					case 0:
						px = Random.Range(-32, 32);
						py = 64;
						break;
					case 1:
						px = Random.Range(-32, 32);
						py = -64;
						break;
					case 2:
						px = -38f;
						py = Random.Range(-58, 58);
						break;
					case 3:
						px = 38f;
						py = Random.Range(-58, 58);
						break;
					}
					shooter.position = new Vector3(px, py);
					break;
				}
				
				planes.Add(shooter);
				
				laser = shooter.GetComponent<LaserShooter3>();
				SetShooter(laser, list[i]);
			}
			// Timing follows list[0].c only: with c = 3, AIDead runs 2 + 3 + 0.5 = 5.5 seconds
			// after Init.
			Invoke("AIDead", 2f + list[0].c + 0.5f);
			break;
		}
		deltaTime = 0f;
	}

	private IEnumerator Type7Coroutine()
	{
		// Four waves two seconds apart, alternating type 0 and type 1.
		for(int i = 0; i < 4; ++i)
		{
			CreateType7(i % 2);
			yield return new WaitForSeconds(2f);
		}
	}

	private void CreateType7(int type)
	{
		RandomRotateAngles();
		for(int i = 0; i < 4; ++i)
		{
			// Type 0 skips indices 0 and 3, spawning 1 and 2; type 1 skips 1 and 2, spawning 0 and
			// 3.
			if(type == i || type + i == 3) continue;
			Transform shooter = shooterPool.Spawn(shooterPool.prefabs["Hexagram"]);
			Hexagram hex = shooter.GetComponent<Hexagram>();
			hex.subType = subType;
			hex.index = i;
			hex.ai = this;
			hex.Init();
		}
	}
	
	private Vector3 StringToPosRelative(string input)
	{
		Vector3 org = new Vector3();
		if(Player.current)
			org = Player.current.transform.position;

		// Expects "x,y" in units of 64 with y pointing down: "1,2" gives the player position plus
		// (64, -128); with no current player the origin is used.
		string[] xy = input.Split(',');
		return org + new Vector3(float.Parse(xy[0]), -float.Parse(xy[1])) * 64f;
	}
	
	/// <summary>
	/// 将4侧旋转角度重新随机
	/// </summary>
	public void RandomRotateAngles()
	{
		// Rolls integers 30 to 84 and pairs the sides so [0]+[3] is always -135 degrees and
		// [1]+[2] is +135; a roll of 40 gives [0] = -40 and [3] = -95.
		rotateAngles[0] = -new Vector3(0, 0, Random.Range(30, 85));
		rotateAngles[3] = -new Vector3(0, 0, 135) - rotateAngles[0];
		rotateAngles[1] = new Vector3(0, 0, Random.Range(30, 85));
		rotateAngles[2] = new Vector3(0, 0, 135) - rotateAngles[1];
	}
	
	private void SetShooter(LaserShooter3 sShooter, LaserAttackType lType)
	{
		sShooter.o = lType.o;
		sShooter.a = lType.a;
		sShooter.b = 999f;
		sShooter.c = lType.c;
		sShooter.k = lType.k;
		sShooter.damage = GameControl.instance.loader.GetMode2Data().atk * 2f;
		if(subType == 2)
			sShooter.k += Random.Range(-90, 0);
		sShooter.interval = lType.i;
		sShooter.speed = lType.s;
		sShooter.ai = this;
		if(subType == 1)
		{
			sShooter.StartShoot(0f);
		}
		else
		{
			sShooter.StartShoot(2f);
		}
	}
	
	public override void AIDead()
	{
		isDead = true;
		for(int i = planes.Count - 1; i >= 0; --i)
		{
			shooterPool.Despawn(planes[i]);
		}
		planes.Clear();
		
		pool.Despawn(tran);
	}
	
	void Update()
	{
		
	}
}
