/*
 * Plays a random run of missile patterns using shooters from the "Shooters" pool. Start draws the
 * pattern list, and SwitchType groups each pattern's MissileAttackType rows into steps.
 * UpdateState only spawns a step; the next step is scheduled when SetDelay is called, after the
 * step's interval plus the given delay. The public static Instance exposes this spawner; it is set
 * only after the first step has spawned and is cleared on destroy. After the last pattern, a
 * "LaserEnd" meteorite is spawned and the component is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class MissileSpawner : MonoBehaviour {
	public string type;
	Transform tran;
	public static MissileSpawner Instance;

	int state;
	int nowIndex;
	Dictionary<int, List<MissileAttackType>> stepDic = new Dictionary<int, List<MissileAttackType>>();

	List<MissileAttackType> myAttackType;
	string[] typeList = new string[]{"3", "3", "3", "3", "3", "3", "3", "3"};

	int[] list1 = new int[]{1, 2, 4, 11, 21, 23, 31, 41, 101, 104, 111, 114, 121, 201, 211, 221};
	int[] list2 = new int[]{2, 3, 4, 12, 22, 24, 32, 42, 102, 104, 112, 114, 122, 202, 211, 222};
	int[] list3 = new int[]{2, 3, 5, 13, 24, 25, 33, 43, 103, 104, 113, 115, 123, 203, 211, 222};

	string[] shooterNames = new string[]{"TypeShooter1", "TypeShooter2", "TypeShooter3", "TypeShooter4"};

	SpawnPool pool {
		get {
			return PoolManager.Pools ["Shooters"];
		}
	}

	void Start () {
		tran = transform;
		CreateList ();
		SwitchType ();
		Instance = this;
	}

	void OnDestroy(){
		Instance = null;
	}

	void SpawnMeteoriteEnd(){
		Transform me = PoolManager.Pools ["Bullets"].Spawn (PoolManager.Pools ["Bullets"].prefabs ["LaserEnd"]);
		me.position = new Vector3 (0, 60);
		me.eulerAngles = new Vector3 (0, 0, 180);
		Meteorite mo = me.GetComponent<Meteorite>();
		mo.type = 5;
		mo.angleSpeed = Random.Range(0, 10);
		mo.fxName = 0;
		mo.speed = 18;
		mo.Init();
		mo.damage = 0;
	}

	void SwitchType () {
		if (nowIndex >= typeList.Length) {
			Debug.Log ("End");
			SpawnMeteoriteEnd ();
			Destroy (this);
			return;
		}
		type = typeList [nowIndex++];
		myAttackType = MissileAttackType.GetList (type);
		stepDic.Clear ();
		List<MissileAttackType> list = new List<MissileAttackType> ();
		string step;
		string nowStep = "error";
		for (int i = 0; i < myAttackType.Count; i++) {
			list.Add (myAttackType [i]);
			step = myAttackType [i].step;
			if (step != string.Empty) {
				nowStep = step;
			}
			if (i + 1 >= myAttackType.Count) {
				stepDic.Add (int.Parse (nowStep), list);
				list = new List<MissileAttackType> ();
				continue;
			}
			if (myAttackType [i + 1].step != string.Empty) {
				stepDic.Add (int.Parse (nowStep), list);
				list = new List<MissileAttackType> ();
			}
		}
		state = 0;
		UpdateState ();
	}

	void CreateList(){
		int count = 0;
		int[] arry = null;
		int nowDlv = GameControl.instance.loader.nowDlv;
		// nowDlv below 4 draws 6 ids from list1, below 9 draws 7 from list2, and otherwise 8 from
		// list3, with no repeats.
		if (nowDlv < 4) {
			count = 6;
			arry = list1;
		} else if (nowDlv < 9) {
			count = 7;
			arry = list2;
		} else {
			count = 8;
			arry = list3;
		}
		int len = arry.Length;
		int ranIndex;
		typeList = new string[count];
		for (int i = 0; i < count; i++) {
			ranIndex = Random.Range (0, len);
			typeList [i] = arry [ranIndex].ToString ();
			arry [ranIndex] = arry [--len];
			Debug.Log (typeList [i]);
		}
	}

	public void SetDelay(float delay){
		Debug.Log ("setDelay " + delay);
		// Once every step has been spawned, a late call schedules nothing.
		if (state > stepDic.Count) {
			return;
		}
		Invoke ("UpdateState", float.Parse (stepDic [state] [0].interval) + delay);
	}

	void UpdateState () {
		state++;
		if (state > stepDic.Count) {
			Invoke ("SwitchType", 0f);
			return;
		}
		SpawnAttackType (stepDic [state]);
	}

	private void SpawnAttackType(List<MissileAttackType> list){
		for (int i = 0; i < list.Count; i++) {
			// Every shooter in a step uses the cannon type from the step's first row, and only the
			// first shooter has callBack set.
			AddShooter (int.Parse (list [0].specialType), list [i].o, list [i].a, list [i].b, list [i].c, list [i].k, list [i].i, list [i].s, 0f, StringToPos(list [i].position), i == 0);
		}
	}
		
	protected Vector3 StringToPos(string input){
		string[] posS = input.Split (',');
		// Maps fractions to world space: x spans -32 to 32, and y falls from 58 by 64 per unit, so
		// "0.5,0.25" gives (0, 42, 0).
		return new Vector3 (-32 + 64 * float.Parse (posS [0]), 58 - 64 * float.Parse (posS [1]), 0);
	}

	private SimpleShooter AddShooter(int cannonType, float o, float a, float b, float c, float k, string i, float s, float interval, Vector3 rePos, bool callBack){
		Transform shooterTran = pool.Spawn(pool.prefabs[shooterNames[cannonType - 1]]);
		shooterTran.parent = pool.transform;
		shooterTran.position = rePos;
		shooterTran.up = Vector3.down;

		SimpleShooter shooter = shooterTran.GetComponent<SimpleShooter> ();
		// Damage is twice the mode-2 attack value. The row's string i goes to shooter.i while
		// aType.i stays 0, and StartShoot(0f) starts without a wait.
		shooter.damage = GameControl.instance.loader.GetMode2Data ().atk * 2;
		AttackType aType = new AttackType ();
		aType.o = o;
		aType.a = a;
		aType.b = b;
		aType.c = c;
		aType.k = k;
		aType.i = 0;
		aType.s = s;
		shooter.aType = aType;
		shooter.i = i;
		shooter.callBack = callBack;

		shooter.StartShoot (0f);
		return shooter;
	}
}
