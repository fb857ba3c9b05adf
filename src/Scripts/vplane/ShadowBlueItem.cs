/*
 * A blue shadow variant that skips the parent's heal, talent-based duration and shields. It only
 * starts tracing the player and schedules Disappear after duration.
 */
using UnityEngine;

public class ShadowBlueItem : ShadowBlue {

	protected override void OnSpawned ()
	{
		tran.position = new Vector3(Random.Range(-30,30),-60,0);

		state = State.Trace;
		bulletPool = PathologicalGames.PoolManager.Pools ["Bullets"];
		target = GameControl.instance.player.transform;

		Invoke ("Disappear", duration);
	}

	protected override void OnDespawned ()
	{
		CancelInvoke ("Disappear");
	}
	
}
