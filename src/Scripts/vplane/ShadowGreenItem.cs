/*
 * A green shadow variant with fixed numbers. Its shooter deals 7 per bullet every 0.2 s while the
 * plane moves to a random height, until the base Disappear timer fires.
 */
using UnityEngine;

public class ShadowGreenItem : ShadowPlane {

	public SimpleShooter shooter;
	private Vector3 target;

	protected override void OnSpawned ()
	{
		base.OnSpawned();
		
		target = new Vector3 (tran.position.x,Random.Range (-44,-19));

		shooter.damage = 7;
		shooter.b = 0.2f;
		shooter.StartShoot();
	}

	protected override void OnDespawned ()
	{
		CancelInvoke ("Disappear");
	}

	void Update () {
		
		if (tran.position != target) tran.position = Vector2.MoveTowards (tran.position, target, speed*Time.deltaTime);

		
	}
}
