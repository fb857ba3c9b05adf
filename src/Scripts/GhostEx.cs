/*
 * Runs a special attack: on spawn it fires a GhostStar every 0.5 s carrying a tenth of the
 * player's ex damage, swaps its particle effects after 0.5 s, and despawns after the player's ex
 * mode time.
 */
using UnityEngine;

public class GhostEx : MonoBehaviour 
{
	public float damage;
	public ParticleSystem[] psList;
	
	void OnSpawned()
	{
		damage = GameControl.instance.player.exDamge/10;
		Attack();
		Invoke("Disappear", Player.current.exModeTime);
		Invoke("ShowFX",0.5f);
	}
	
	void Disappear()
	{
		PathologicalGames.PoolManager.Pools["Bullets"].Despawn(transform);
	}
	
	void OnDespawned()
	{
		// Stops the self-rescheduling Attack loop and restores the first and third effect objects,
		// so the next spawn starts with the same look; psList needs at least three entries.
		CancelInvoke("Attack");
		CancelInvoke("Disappear");
		CancelInvoke("ShowFX");
		
		psList[0].gameObject.SetActive(true);
		psList[2].gameObject.SetActive(false);
	}
	
	void ShowFX()
	{
		psList[0].gameObject.SetActive(false);
		psList[1].Play();
		psList[2].gameObject.SetActive(true);
	}
	
	void Attack()
	{
		Invoke("Attack",0.5f);
		var star = PathologicalGames.PoolManager.Pools["Bullets"].Spawn( PathologicalGames.PoolManager.Pools["Bullets"].prefabs["GhostStar"] );
		star.position = transform.position;
		 
		var simple = star.GetComponent<SimpleStar>();
		simple.damage = damage;
	}

}
