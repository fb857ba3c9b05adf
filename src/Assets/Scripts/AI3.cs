/*
 * Runs one of five movement patterns chosen by subType. Types 1 to 3 move a single plane through
 * waypoints with a state machine in Update. Types 4 and 5 spawn five planes that fly from their
 * start points into formation slots, then rotate among those slots about every two seconds through
 * iTween. Whenever the carrier's own y falls below -80, Update resets the state and returns the
 * carrier to the pool.
 */
using UnityEngine;
using System.Collections;

//p1 up-path
//p2 down-path
//p3 angle

public class AI3 : SimpleAI {
	Vector3[] paths = new Vector3[4];
	Hashtable args;
	Vector3[] poses;
	Transform[] cachedPlanes;
	Vector3 angleSpeed = new Vector3 (0, 0, -15);

	int changePosIndex;
	Vector3 targetPoint;
	float p;
	float a;
	Enemy sEnemy;

	/// <summary>
	/// Each entry is two coordinate strings split on '#': the plane's spawn point, then its
	/// formation slot.
	/// </summary>
	string[] poses4 = new string[]{"0.2,-0.05#0.15,0.6", "0.5,-0.05#0.5,0.3",
		"0.8,-0.05#0.85,0.6", "0.65,-0.05#0.65,0.95", "0.35,-0.05#0.35,0.95"};

	public override void Init () {
		base.Init ();

		//spawn plane
		int count = 0;
		Transform temp;
		float angle = 0;
		changePosIndex = 0;
		tran.position = new Vector3 (0, 60, valueZ);
		tran.eulerAngles = new Vector3 (0, 0, angle);

		switch(subType){
		case 1:
		case 2:
		case 3:
			paths[0] = StringToPos (p1);
			paths [1] = StringToPos (p2);
			if (subType != 3) {
				paths [2] = StringToPos (p3);
				paths [3] = StringToPos (position);
			} else {
				// subType 3 walks legs of length position*60, starting at a heading of p3 degrees;
				// for example, position "0.5" and p3 "0" give 30 units along +x, then along -y, -x
				// and +y.
				p = float.Parse (position) * 60;
				a = float.Parse (p3) * Mathf.Deg2Rad;
			}
			targetPoint = paths[1];
			//spawn plane
			if (Application.loadedLevelName == "Menu") {
				temp = tran;
			} else {
				temp = pool.Spawn (pool.prefabs [GetPlane ()]);
				planes.Add (temp);
				temp.parent = tran;
				sEnemy = temp.GetComponent<Enemy> ();
				sEnemy.ai = this;
				sEnemy.canDropItem = canDrop;
				temp.localPosition = Vector3.zero;
				sEnemy.SetHP ();
			}
			tran.position = paths[0];
			break;
		case 4:
			count = 5;
			poses = new Vector3[count];
			cachedPlanes = new Transform[count];
			for (int i = 0; i < count; i++) {
				temp = pool.Spawn (pool.prefabs [GetPlane ()]);
				planes.Add (temp);
				temp.parent = tran;
				sEnemy = temp.GetComponent<Enemy> ();
				sEnemy.ai = this;
				// Of the five planes, only the last may drop an item.
				sEnemy.canDropItem = canDrop && i == count - 1;
				temp.position = StringToPos (poses4[i].Split('#')[0]);
				poses [i] = StringToPos (poses4[i].Split('#')[1]);
				cachedPlanes [i] = temp;
				sEnemy.SetHP ();
			}
			break;
		case 5:
			count = 5;
			poses = new Vector3[count];
			cachedPlanes = new Transform[count];
			for (int i = 0; i < count; i++) {
				temp = pool.Spawn (pool.prefabs [GetPlane ()]);
				planes.Add (temp);
				temp.parent = tran;
				sEnemy = temp.GetComponent<Enemy> ();
				sEnemy.ai = this;
				sEnemy.canDropItem = canDrop && i == count - 1;
				temp.position = StringToPos (poses4[i].Split('#')[0]);
				poses [i] = StringToPos (poses4[i].Split('#')[1]);
				cachedPlanes [i] = temp;
				sEnemy.SetHP ();
			}
			break;
		}

		tran.eulerAngles = new Vector3 (0, 0, angle);

		deltaTime = 0;
	}

	void OnMoveEnd () {
		if (pool.IsSpawned (tran)) {
			AIDead ();
			pool.Despawn (tran);
		}
	}

	void SetPlanesDirection () {
		for (int i = 0; i < planes.Count; i++) {
			planes [i].up = Vector3.up;
		}
	}

	/// <summary>
	/// Plane i tweens to slot (i + changePosIndex + gap) % 5, and the offset then advances by gap;
	/// with changePosIndex 4 and gap 2, plane 0 goes to slot 1 and the offset becomes 1. Planes
	/// already despawned are skipped.
	/// </summary>
	void ChangePlanesPosition (int gap) {
		for (int i = 0; i < cachedPlanes.Length; i++) {
			if (pool.IsSpawned (cachedPlanes [i])) {
				args = new Hashtable ();
				args.Add ("easeType", iTween.EaseType.linear);
				args.Add ("speed", 78 * coefficient);
				args.Add ("position", poses [(i + changePosIndex + gap) % poses.Length]);
				iTween.MoveTo (cachedPlanes [i].gameObject, args);
			}
		}
		changePosIndex = (changePosIndex + gap) % poses.Length;
	}

	void Update () {
		if (tran.position.y > -80) {
			switch (subType) {
			case 1:
			case 2:
			case 3:
				switch (state) {
				case 1:
					if (tran.position != targetPoint) {
						tran.position = Vector3.MoveTowards (tran.position, targetPoint,
							Time.deltaTime * speed * coefficient);
					} else {
						// subType 3 stays in state 1: each arrival sets a new target one leg away
						// and turns the heading 90 degrees clockwise, so the plane traces a
						// square.
						if (subType == 3) {
							state = 1;
							targetPoint = tran.position + new Vector3 (p * Mathf.Cos (a), p * Mathf.Sin (a));
							a -= Mathf.PI / 2f;
							Debug.Log ("TargetPoint = " + targetPoint);
						} else {
							targetPoint = paths [2];
							state = 2;
						}
					}
					break;
				case 2:
					if (tran.position != targetPoint) {
						tran.position = Vector3.MoveTowards (tran.position, targetPoint,
							Time.deltaTime * speed * coefficient);
					} else {
						state = 3;
						targetPoint = paths [3];
					}
					break;
				case 3:
					if (tran.position != targetPoint) {
						tran.position = Vector3.MoveTowards (tran.position, targetPoint,
							Time.deltaTime * speed * coefficient);
					} else {
						// After reaching paths[1] once, subType 1 shuttles between paths[2] and
						// paths[3], while subType 2 loops back through paths[1], paths[2] and
						// paths[3].
						if (subType == 1) {
							targetPoint = paths [2];
							state = 2;
						} else if (subType == 2) {
							state = 1;
							targetPoint = paths [1];
						}
					}
					break;
				}
				break;
			case 4:
				// For the first 1.5 seconds the planes move straight to their starting slots.
				// After that, deltaTime cycles between 1.5 and 3.5, so this loop never runs again
				// and ChangePlanesPosition fires about every two seconds.
				if (deltaTime < 1.5f) {
					for (int i = 0; i < cachedPlanes.Length; i++) {
						cachedPlanes [i].position = Vector3.MoveTowards (cachedPlanes [i].position, poses [i], 
							speed * coefficient * Time.deltaTime);
					}
				}
				deltaTime += Time.deltaTime;
				if (deltaTime > 3.5f) {
					deltaTime = 1.5f;
					ChangePlanesPosition (1);
				}
				break;
			case 5:
				if (deltaTime < 1.5f) {
					for (int i = 0; i < cachedPlanes.Length; i++) {
						cachedPlanes[i].position = Vector3.MoveTowards (cachedPlanes[i].position, poses[i], 
							speed * coefficient * Time.deltaTime);
					}
				}
				deltaTime += Time.deltaTime;
				if (deltaTime > 3.5f) {
					deltaTime = 1.5f;
					ChangePlanesPosition (2);
				}
				break;
			}
		} else {
			Debug.Log ("end");
			deltaTime = 0f;
			state = 0;
			if (pool.IsSpawned (tran)) {
				AIDead ();
				pool.Despawn (tran);
			}
		}
	}
}
