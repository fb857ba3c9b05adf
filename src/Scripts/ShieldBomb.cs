/*
 * After delay seconds, spawns the ShieldBombSpread effect at its position and despawns itself;
 * OnDespawned cancels the timer, so an early despawn does not spawn the effect later.
 */
using UnityEngine;

public class ShieldBomb : MonoBehaviour 
{
	public float delay;
	
	void OnSpawned()
	{
		Invoke("Disappear",delay);
	}
	
	void OnDespawned()
	{
		CancelInvoke("Disappear");
	}
	
	void Disappear()
	{
		var spread = PathologicalGames.PoolManager.Pools["FX"].Spawn( PathologicalGames.PoolManager.Pools["FX"].prefabs["ShieldBombSpread"] );
		spread.position = transform.position;
		PathologicalGames.PoolManager.Pools["Bullets"].Despawn( transform );
	}
}
