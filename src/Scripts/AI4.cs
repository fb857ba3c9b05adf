/*
 * Moves a column of pooled planes as one group from the p1 point to the p2 point and closes ranks
 * when a member dies. Init spawns the planes as children of the group transform. Update slides
 * that transform toward the end point, and OnPlaneDead pulls later survivors forward.
 */
using UnityEngine;
using System.Collections;

public class AI4 : SimpleAI {

	private Transform[] cachedPlanes;
	private Vector3[] paths = new Vector3[2];

	public override void Init(){
		base.Init();
		int count = 0;
		paths[0] = StringToPos(p1);
		paths[1] = StringToPos(p2);
		Transform t;
		Enemy enemy;
		// The gap between neighbours is p3 times 60. For p3 "0.5" that gives 30, so plane 2 sits
		// 60 units from plane 0 along direction.
		float length = float.Parse(p3) * 60;
		count = int.Parse(position);
		cachedPlanes = new Transform[count];
		Vector3 direction = paths[0] - paths[1];
		tran.position = paths[0];
		tran.up = -paths[1] + tran.position;
		for(int i = 0; i<count;i++){
			t = pool.Spawn(pool.prefabs[GetPlane()]);
			planes.Add(t);
			t.parent=tran;
			enemy = t.GetComponent<Enemy>();
			enemy.ai = this;
			// Only the last plane in the column can drop an item.
			enemy.canDropItem = canDrop && (i == count-1);
			cachedPlanes[i] = t;
			t.localPosition = direction*i*length/direction.magnitude;
			t.localEulerAngles = Vector3.zero;
			enemy.SetHP();
		}
	}

	public override void OnPlaneDead (Transform plane)
	{
		base.OnPlaneDead(plane);
		for(int i = 0 ; i < cachedPlanes.Length ; i ++){
			if(plane == cachedPlanes[i]){
				SetPos(i);
			}
		}
	}

	private void SetPos(int i) {
		int cachedNext = - 1;
		// Each survivor found tweens into the slot of the plane before it, and the chain repeats
		// from that survivor. With planes 0 to 3 and plane 1 dead, plane 2 moves to slot 1 and
		// plane 3 to slot 2.
		for(int j = i+1 ; j < cachedPlanes.Length ; j ++){
			if(cachedPlanes[j].gameObject.activeInHierarchy){
				cachedNext = j;
				break;
			}
		}
		if(cachedNext != -1){
			Hashtable value = new Hashtable();
			value.Add("easeType",iTween.EaseType.linear);
			value.Add("speed",(speed*coefficient));
			value.Add("islocal",true);
			value.Add("is2d",true);
			value.Add("orienttopath",true);
			value.Add("position",cachedPlanes[i].localPosition);
			iTween.MoveTo(cachedPlanes[cachedNext].gameObject,value);
			SetPos(cachedNext);
		}
	}

	private void Update () {
		if(tran.position!=paths[1]){
			tran.position = Vector3.MoveTowards(tran.position,paths[1],Time.deltaTime*speed*coefficient);
		}
	}
}
