/*
 * Whenever this object is despawned, it drops a Mode3Item1 from the Items pool at its own
 * position.
 */
using UnityEngine;

public class Mode3Target : MonoBehaviour 
{
	PathologicalGames.SpawnPool itemPool {  get { return PathologicalGames.PoolManager.Pools["Items"]; } }

	void OnDespawned()
	{
		var t = itemPool.Spawn( itemPool.prefabs["Mode3Item1"] );
		t.position = transform.position;
	}
}
