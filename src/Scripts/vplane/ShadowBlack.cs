/*
 * A helper plane that follows the main plane until within 6 units. Three times a second it fires a
 * homing missile from every shoot point at the enemy GameControl picks as target.
 */
using UnityEngine;

public class ShadowBlack : ShadowPlane {

	private Transform target
	{
		get {return mainPlane.transform;}
	}

	public Transform[] shootPoint;
	private float damage = 0;
	private float waitTime = 0;

	private PathologicalGames.SpawnPool bulletPool;

	private float radius = 6;

	/// <summary>
	/// Does not call the base method, so no Disappear timer is scheduled.
	/// </summary>
	protected override void OnSpawned ()
	{
		bulletPool = PathologicalGames.PoolManager.Pools ["Bullets"];
		tran.position = new Vector3(Random.Range(-30,30),-60,0);
		// Missile damage is 0.6% of the player's base attack, fixed at spawn.
		damage = 0.006f * Player.current.atk_base;
		waitTime = 0.33333334f;
		// The first salvo comes after 1 second; OnDespawned cancels the repeat.
		InvokeRepeating ("SpawnMissile", 1, waitTime);
	}

	protected override void OnDespawned ()
	{
		base.OnDespawned ();
		CancelInvoke ("SpawnMissile");
	}

	private void SpawnMissile(){
		for(int i =0;i<shootPoint.Length;i++){
			var missile = bulletPool.Spawn(bulletPool.prefabs["MissileBlack"]);
			missile.position = shootPoint[i].position;
			missile.eulerAngles = shootPoint[i].eulerAngles;
			SimpleMissile sm = missile.GetComponent<SimpleMissile>();
			sm.target = GameControl.instance.GetTargetEnermy();
            sm.bullet.damage = damage;
		}
	}

	void Update(){
		if(Vector2.Distance(tran.position,target.position) > radius)
			tran.position = Vector2.MoveTowards(tran.position,target.position,speed*Time.deltaTime);
	}
}
