/*
 * Moves an enemy carrier along an iTween path at constant speed, then despawns it when the tween
 * finishes. subType 2 uses a fixed heart-shaped route shifted vertically; any other subType uses
 * the three points p1, p2 and p3. SetState and ResetState pause and resume that tween around the
 * base class's state change.
 */
using UnityEngine;
using System.Collections;

public class AI2 : SimpleAI {
	Vector3[] paths = new Vector3[3];
	Vector3[] heartPath = new Vector3[]{new Vector3(-30, 0), new Vector3(0, -25), new Vector3(15, -10), new Vector3(10, 0),
		new Vector3(0, -5), new Vector3(-10, 0), new Vector3(-15, -10), new Vector3(0, -25), new Vector3(30, 0)};
	
	Hashtable args;
	Enemy sEnemy;

	public override void Init () {
		base.Init ();

		args = new Hashtable();

		args.Add ("easeType", iTween.EaseType.linear);
		args.Add ("speed", speed * coefficient);
		args.Add ("oncomplete", "OnMoveEnd");
		args.Add ("is2d", true);
		args.Add ("orienttopath", true);

		if (subType == 2) {
			Vector3[] newHeartPath = new Vector3[heartPath.Length];
			for (int i = 0; i < heartPath.Length; i++) {
				// Shifts every heart point by y = 50 - position*60 and sets z to valueZ; with
				// position "0.5" the offset is 20, so the first point becomes (-30, 20, valueZ).
				newHeartPath [i] = heartPath [i] + new Vector3 (0, 50 - float.Parse (position) * 60, valueZ);
			}
			tran.position = newHeartPath [0];
			args.Add ("path", newHeartPath);
		} else {
			tran.position = StringToPos (p1);
			paths [0] = tran.position;
			paths [1] = StringToPos (p2);
			paths [2] = StringToPos (p3);
			args.Add ("path", paths);
		}

		//spawn plane
		Transform temp;
		temp = pool.Spawn (pool.prefabs [GetPlane ()]);
		planes.Add (temp);
		temp.parent = tran;
		sEnemy = temp.GetComponent<Enemy> ();
		sEnemy.ai = this;
		sEnemy.canDropItem = canDrop;
		temp.localPosition = Vector3.zero;
		sEnemy.SetHP ();

		iTween.MoveTo (gameObject, args);
	}

	void OnMoveEnd () {
		if (pool.IsSpawned (tran)) {
			AIDead ();
			pool.Despawn (tran);
		}
	}

	public override void SetState (int state)
	{
		base.SetState (state);
		iTween.Pause (gameObject);
	}

	public override void ResetState ()
	{
		base.ResetState ();
		iTween.Resume (gameObject);
	}
}
