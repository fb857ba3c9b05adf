/*
 * Flies one enemy carrier through three points read from p1, p2 and p3. It starts on the first,
 * moves to the second and holds there, then moves to the third and returns itself to the pool.
 * Outside the Menu scene, Init spawns a child plane whose Enemy points back at this AI. Update
 * does nothing until `state` becomes 1, which Init does not set.
 */
using UnityEngine;

public class AI1 : SimpleAI {

	Vector3 targetPos;
	Vector3[] tps = new Vector3[3];

	bool flip;

	public override void Init (){
		base.Init ();

		tps[0] = StringToPos (p1);
		tps[1] = StringToPos (p2);
		tps[2] = StringToPos (p3);

		tran.position = tps[0];

		//spawn plane
		Transform temp;
		if (Application.loadedLevelName == "Menu") {
			temp = tran;
		} else {
			temp = pool.Spawn (pool.prefabs [GetPlane ()]);
			planes.Add (temp);
			temp.parent = tran;
			Enemy sEnemy = temp.GetComponent<Enemy> ();
			sEnemy.ai = this;
			sEnemy.canDropItem = canDrop;
			temp.localPosition = Vector3.zero;
			sEnemy.SetHP ();
		}
		deltaTime = 0;
	}

	// Update is called once per frame
	void Update () {
		switch(state){
		case 1:
			if (tran.position != tps [1]) {
				tran.position = Vector3.MoveTowards (tran.position, tps [1],
					Time.deltaTime * speed * coefficient);
				tran.up = tran.position - tps [1];
			} else {
				deltaTime = 0;
				state = 2;
			}
			break;
		case 2:
			// The hold time in seconds is parsed from `position` on every frame; with "2" the
			// carrier waits about two seconds before entering state 3.
			if (deltaTime <= float.Parse (position)) {
				deltaTime += Time.deltaTime;
			} else {
				deltaTime = 0;
				state = 3;
			}
			break;
		case 3:
			if (tran.position != tps [2]) {
				tran.position = Vector3.MoveTowards (tran.position, tps [2],
					Time.deltaTime * speed * coefficient);
				tran.up = -tps [2] + tran.position;
			} else {
				deltaTime = 0;
				state = 0;
				if (pool.IsSpawned (tran)) {
					AIDead ();
					pool.Despawn (tran);
				}
			}
			break;
		}
	}
}
