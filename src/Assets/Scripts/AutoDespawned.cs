/*
 * Returns the object to its named pool delay seconds after each spawn; despawning early cancels
 * the pending timer.
 */
using UnityEngine;
using PathologicalGames;

public class AutoDespawned : MonoBehaviour 
{
	public float delay;
	public string poolName = "Bullets";
	
	void OnSpawned()
	{
		Invoke("Disappear", delay);
	}
	
	void OnDespawned()
	{
		CancelInvoke("Disappear");
	}
	
	private void Disappear()
	{
		PoolManager.Pools[poolName].Despawn(transform);
	}
}
