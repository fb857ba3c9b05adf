/*
 * Runs a boss's attack schedule. Start loads the BossAttackType rows for the stage's attackType
 * and groups them into numbered steps. UpdateState then cycles through the steps, launching every
 * attack in the current step and re-invoking itself after that step's interval. An attack is
 * either a shooter spawned from the "Shooters" pool, parented to the boss and listed in
 * enemy.shooters, or, for specialType "11", a wave of small planes from the "Planes" pool.
 * OnDespawned cancels the pending schedule and removes this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

public class BossBehaviour : MonoBehaviour {
	public Enemy enemy;//boss本身
	Transform tran;

	int state;
	Dictionary<int, List<BossAttackType>> stepDic = new Dictionary<int, List<BossAttackType>>();

	List<BossAttackType> myAttackType;

	SpawnPool shooterPool{
		get{
			return PoolManager.Pools ["Shooters"];
		}
	}

	SpawnPool pool {
		get {
			return PoolManager.Pools ["Planes"];
		}
	}

	void Start () {
		tran = transform;
		myAttackType = BossAttackType.GetList (enemy.ai.stageData.attackType.ToString ());
		List<BossAttackType> list = new List<BossAttackType> ();
		string temp;
		string nowStep = "error";
		// A row with a non-empty step opens a new group, and rows with a blank step join the group
		// before them, so steps "1", "", "2" give {1: [row0, row1], 2: [row2]}. The first row
		// needs a step number, or int.Parse meets the "error" placeholder and throws.
		for (int i = 0; i < myAttackType.Count; i++) {
			list.Add (myAttackType [i]);
			temp = myAttackType [i].step;
			if (temp != string.Empty) {
				nowStep = temp;
			}
			if (i + 1 >= myAttackType.Count) {
				stepDic.Add (int.Parse (nowStep), list);
				list = new List<BossAttackType> ();
				continue;
			}
			if (myAttackType [i + 1].step != string.Empty) {
				stepDic.Add (int.Parse (nowStep), list);
				list = new List<BossAttackType> ();
			}
		}
		UpdateState ();
	}

	void UpdateState () {
		state++;
		// Steps are read as keys 1..Count and wrap back to 1, so with three steps the order is 1,
		// 2, 3, 1 and so on. The delay comes from the first row of the step.
		if (state > stepDic.Count) {
			state = 1;
		}
		for (int i = 0; i < stepDic [state].Count; i++) {
			SpawnAttackType (stepDic [state] [i]);
		}
		Invoke ("UpdateState", float.Parse (stepDic [state] [0].interval));
	}

	protected Vector3 StringToPos(string input){
		if (input == string.Empty) {
			return Vector3.zero;
		}
		string[] posS = input.Split (',');
		return new Vector3 (float.Parse (posS [0]), float.Parse (posS [1]));
	}

	private void SpawnAttackType(BossAttackType type){
		if (type.specialType == "11") {
			StartCoroutine (SpawnPlane (type));
			return;
		}

		SimpleShooter shooter = AddShooter (type.cannonType, type.o, type.a, type.c, type.k, type.i, type.s, 0f, StringToPos(type.position));
		shooter.onShootFinished += HandleonShootFinished;
		if(type.specialType == "1"){
			shooter.targeted = true;
		}
	}

	void HandleonShootFinished (SimpleShooter shooter) {
		shooter.onShootFinished -= HandleonShootFinished;
		shooterPool.Despawn (shooter.transform);
	}

	IEnumerator SpawnPlane(BossAttackType type){
		for (int i = 0; i < type.o; i++) {
			if(!gameObject.activeInHierarchy){
				break;
			}
			StageData data = new StageData ();
			data.appearance = 50;
			data.attackType = type.cannonType;
			data.chp = type.a;
			data.atk = enemy.ai.stageData.atk;
			data.dropItem = string.Empty;
			MoveType moveType = new MoveType ();
			moveType.mode = "1-1";
			float posX = UnityEngine.Random.Range (0.1f, 0.9f);
			moveType.p1 = posX + ",-0.15";
			moveType.p2 = posX + ",0";
			moveType.p3 = posX + ",2";
			moveType.position = "0";
			moveType.speed = type.c * 60;
			// mode "1-1" yields 1, so each wave plane is an "AI1" prefab entering at a random x
			// between 0.1 and 0.9.
			int mode = int.Parse (moveType.mode.Split ('-') [0]);
			Transform planeTran = pool.Spawn (pool.prefabs ["AI" + mode]);
			SimpleAI ai = planeTran.GetComponent<SimpleAI> ();
			ai.stageData = data;
			ai.moveType = moveType;
			ai.canDrop = false;
			ai.valueZ = 0;
			ai.Init ();
			yield return new WaitForSeconds (type.i);
		}
		yield return null;
	}

	SimpleShooter AddShooter(int cannonType, float o, float a, float c, float k, float i, float s, float interval, Vector3 rePos){
		Transform shooterTran = shooterPool.Spawn(shooterPool.prefabs[Enemy.shooterNames[cannonType - 1]]);
		shooterTran.parent = tran;
		shooterTran.localPosition = rePos;
		// Casting to Vector2 drops z, which keeps the shooter on the z = 0 plane.
		shooterTran.position = (Vector2)shooterTran.position;
		shooterTran.up = Vector3.down;
		enemy.shooters.Add (shooterTran);

		SimpleShooter shooter = shooterTran.GetComponent<SimpleShooter> ();
		shooter.mainPlane = enemy;
		shooter.damage = enemy.ai.stageData.atk;
		AttackType aType = new AttackType ();
		aType.o = o;
		aType.a = a;
		aType.b = 999;
		aType.c = c;
		aType.k = k;
		aType.i = i;
		aType.s = s;
		shooter.aType = aType;
		shooter.StartShoot (enemy.ai.moveType.waitTime);
		return shooter;
	}

	void OnDespawned () {
		CancelInvoke ();
		Destroy (this);
	}
}
