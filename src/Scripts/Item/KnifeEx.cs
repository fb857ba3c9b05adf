/*
 * Runs a special attack: it fires a KnifeStar every 0.5 s carrying a twelfth of the player's ex
 * damage and plays one particle system every 0.3 s, until the player's ex mode time ends.
 */
using UnityEngine;

public class KnifeEx : MonoBehaviour 
{
	public float damage;
	public ParticleSystem[] psList;
	
	int index;
	
	void OnSpawned()
	{
		damage = GameControl.instance.player.exDamge/12;
		Attack();
		Invoke("Disappear", Player.current.exModeTime);
		InvokeRepeating("ShowFX",0,0.3f);
	}
	
	void Disappear()
	{
		PathologicalGames.PoolManager.Pools["Bullets"].Despawn(transform);
	}
	
	void OnDespawned()
	{
		CancelInvoke("Attack");
		CancelInvoke("Disappear");
		CancelInvoke("ShowFX");
	}
	
	void ShowFX()
	{
		// Each burst goes to a random whole-number offset within 15 by 10 units; index is not
		// reset on spawn, so the cycle continues where the last spawn stopped.
		psList[index].transform.localPosition = new Vector2(Random.Range(-15,15), Random.Range(-10,10));
		psList[index++].Play();
		
		if (index >= psList.Length) 
		{
			index = 0;
		}
	}
	
	void Attack()
	{
		Invoke("Attack",0.5f);
		var star = PathologicalGames.PoolManager.Pools["Bullets"].Spawn( PathologicalGames.PoolManager.Pools["Bullets"].prefabs["KnifeStar"] );
		star.position = transform.position;
		
		var simple = star.GetComponent<SimpleStar>();
		simple.damage = damage;
	}

}
