/*
 * From Start, spawns a BombItem from the Items pool every rate seconds after an initial delay, at
 * a random point within 30 units of the origin.
 */
using UnityEngine;
using PathologicalGames;

public class AutoSpawnItem : MonoBehaviour
{
	public float delay;
	public float rate;
	
	void Start ()
	{
		InvokeRepeating("SpawnItem", delay, rate);
	}
	
	private void SpawnItem()
	{
		Transform item = PoolManager.Pools["Items"].Spawn(PoolManager.Pools["Items"].prefabs["BombItem"]);
		item.position = Random.insideUnitCircle * 30f;
		
	}
}
