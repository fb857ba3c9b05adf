/*
 * A helper plane that heals the main plane, may drop shields, and circles above the player. Update
 * runs three states: Trace moves toward the player until within radius, Match parents it to the
 * player and picks a start angle, and Patrol swings it back and forth along an arc.
 */
using UnityEngine;
using System.Collections;

public class ShadowBlue : ShadowPlane {

	public float cureValue;

	protected enum State{
		Trace,
		Match,
		Patrol,
	}

	public bool forward;
	public float nowAngle;
	public float radius = 10;
	protected Transform target;

	protected State state;

	private Transform myShield;
	protected PathologicalGames.SpawnPool bulletPool;

	protected override void OnSpawned ()
	{
		// Set before base.OnSpawned because the base schedules Disappear with duration; each level
		// of talent 4 adds 3 seconds.
		duration = 6 + PlayerData.Instance.GetUseGenius(4) * 3;		//天赋
		base.OnSpawned ();

		cureValue = Player.current.hp.maxEHP * 0.1f;

		state = State.Trace;
		bulletPool = PathologicalGames.PoolManager.Pools ["Bullets"];
		target = GameControl.instance.player.transform;

		StartCoroutine (DelayOneFrame ());	//用来保证天赋恢复到的生命值覆盖掉基础的生命值
		// Only with talent 7: shields start after 2 s and repeat every 4.5 s, 8 units above this
		// plane.
		if (PlayerData.Instance.GetUseGenius(7) > 0)
			InvokeRepeating ("SpawnShield", 2, 4.5f);			//天赋

	}

	protected override void OnDespawned ()
	{
		base.OnDespawned ();
		CancelInvoke ("SpawnShield");
	}

	IEnumerator DelayOneFrame(){
		yield return null;
		// Heals talent-4 level times 10% of maximum E health, so level 0 heals nothing.
		mainPlane.hp.GetCure (PlayerData.Instance.GetUseGenius (4) * cureValue);
	}

	private void SpawnShield(){
		myShield = bulletPool.Spawn (bulletPool.prefabs ["Shield4"]);
		myShield.position = tran.position + new Vector3 (0,8,0);
	}

	void Update(){
		switch (state) {
		case State.Trace:
			{
				if(Vector2.Distance(tran.position,target.position) > radius){
					tran.position = Vector2.MoveTowards(tran.position,target.position,speed*Time.deltaTime);
				}else{
					state = State.Match;
				}
				break;
			}
		case State.Match:
			{
				// If a blue shadow is already on the player, this one mirrors its angle and
				// direction so the two move opposite each other. Otherwise it starts at 110
				// degrees on the side it arrived from.
				var shadow = target.GetComponentInChildren<ShadowBlue>();
				if(shadow == null){
					tran.parent = target;
					forward = tran.localPosition.x > 0;
					nowAngle = (forward?110:-110) * Mathf.Deg2Rad;
				}else{
						tran.parent = target;
						forward = !shadow.forward;
						nowAngle = -shadow.nowAngle;
				}
				state = State.Patrol;
				break;
			}
		case State.Patrol:
			{
				// The angle changes by speed / radius radians per second, so the plane moves at
				// speed along the circle. Angle 0 is straight above the player, and the swing
				// turns back at 110 degrees on each side.
				nowAngle += speed/radius*Time.deltaTime * (forward ? -1 : 1);
				if(nowAngle > 110 * Mathf.Deg2Rad){
					forward = true;
				}else if(nowAngle < -110 * Mathf.Deg2Rad){
					forward = false;
				}
				tran.localPosition = radius * new Vector3(Mathf.Sin(nowAngle),Mathf.Cos(nowAngle));
				break;
			}
		}
    }
}
