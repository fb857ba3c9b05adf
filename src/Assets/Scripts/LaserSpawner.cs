/*
 * Plays a random run of laser attack patterns and ends with a "LaserEnd" meteorite. Start draws
 * the pattern list, then SwitchType loads each pattern's LaserAttackType rows and groups them into
 * steps. Each step is handed to a freshly spawned AILaser at the step's interval, and after the
 * last step the spawner waits a delay and moves to the next pattern. Once all patterns have run,
 * it spawns the meteorite and destroys this component.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class LaserSpawner : MonoBehaviour {
	public string type;
	Transform tran;

	int state;
	int nowIndex;
	Dictionary<int, List<LaserAttackType>> stepDic = new Dictionary<int, List<LaserAttackType>>();

	List<LaserAttackType> myAttackType;
	string[] typeList = new string[]{"71", "72", "73", "121", "122", "123", "41",
		"42", "43", "44", "51", "61", "62"};

	int[] list1 = new int[] {1, 2, 11, 21, 22, 31, 41, 43, 61, 71, 81, 111, 121};
	int[] list2 = new int[] {2, 3, 11, 12, 21, 22, 32, 42, 43, 51, 61, 72, 81, 91, 101, 111, 122};
	int[] list3 = new int[] {2, 3, 12, 13, 22, 23, 32, 42, 44, 51, 62, 73, 91, 92, 101, 111, 123};

	SpawnPool pool {
		get {
			return PoolManager.Pools ["Planes"];
		}
	}

	void Start () {
		tran = transform;
		CreateList ();
		SwitchType ();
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
		myAttackType = LaserAttackType.GetList (type);
		stepDic.Clear ();
		List<LaserAttackType> list = new List<LaserAttackType> ();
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
				list = new List<LaserAttackType> ();
				continue;
			}
			if (myAttackType [i + 1].step != string.Empty) {
				stepDic.Add (int.Parse (nowStep), list);
				list = new List<LaserAttackType> ();
			}
		}
		state = 0;
		UpdateState ();
	}

	void CreateList(){
		int count = 0;
		int[] arry = null;
		int nowDlv = GameControl.instance.loader.nowDlv;
		// Difficulty picks the pool: nowDlv below 4 draws 6 ids from list1, below 9 draws 7 from
		// list2, and otherwise 8 from list3.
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
			// The picked slot is refilled with the last unused id and the range shrinks, so no id
			// repeats; for example, picking index 4 of list1 (21) copies 121 into it and len drops
			// to 12. The field array itself is reordered.
			arry [ranIndex] = arry [--len];
			Debug.Log (typeList [i]);
		}
	}

	void UpdateState () {
		state++;
		if (state > stepDic.Count) {
			// The pause before the next pattern depends on the first row of the last step:
			// specialType 3 or 4 waits 4 s, 5 or 7 waits 6 s, and anything else switches at once.
			int specialType = int.Parse (stepDic [stepDic.Count] [0].specialType);
			float delay = 0f;
			switch (specialType) {
			case 3:
			case 4:
				delay = 4f;
				break;
			case 5:
				delay = 6f;
				break;
			case 7:
				delay = 6f;
				break;
			default:
				break;
			}
			Invoke ("SwitchType", delay);
			return;
		}
		SpawnAttackType (stepDic [state]);
		Invoke ("UpdateState", float.Parse (stepDic [state] [0].interval));
	}

	private void SpawnAttackType(List<LaserAttackType> list){
		Transform laser = pool.Spawn (pool.prefabs ["AILaser"]);
		AILaser shooter = laser.GetComponent<AILaser>();
		shooter.list = list;
		shooter.Init ();
	}
}
