/*
 * Runs a special attack: every 0.5 s until the player's ex mode time ends, it spawns a LightStar
 * 40 units above itself carrying a tenth of the player's ex damage.
 */
using UnityEngine;

public class LightEx : MonoBehaviour 
{
	public float damage;
	
	void OnSpawned()
	{
		damage = GameControl.instance.player.exDamge/10;
		Attack();
		Invoke("Disappear", Player.current.exModeTime);
	}
	
	void Disappear()
	{
		PathologicalGames.PoolManager.Pools["Bullets"].Despawn(transform);
	}
	
	void OnDespawned()
	{
		// Attack reschedules itself each time it runs, so without this cancel it would keep firing
		// after the despawn.
		CancelInvoke("Attack");
		CancelInvoke("Disappear");
	}
	
	void Attack()
	{
		Invoke("Attack",0.5f);
		var star = PathologicalGames.PoolManager.Pools["Bullets"].Spawn( PathologicalGames.PoolManager.Pools["Bullets"].prefabs["LightStar"] );
		star.position = transform.position + new Vector3(0,40);
		
		var simple = star.GetComponent<SimpleStar>();
		simple.damage = damage;
	}

}
