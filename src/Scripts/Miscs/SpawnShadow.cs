/*
 * While spawned, it spawns the shadowName prefab from the Planes pool at this object's position
 * every interval seconds, first after one interval; despawning stops it.
 */
using UnityEngine;
using PathologicalGames;

public class SpawnShadow:MonoBehaviour
{
	public string shadowName;
	public float interval;
	
	private Transform shadow;
	private Transform tran;

	private SpawnPool pool
	{
		get
		{
			return PoolManager.Pools["Planes"];
		}
	}
	
	void OnSpawned()
	{
		this.tran = transform;
		InvokeRepeating("Spawn", this.interval, this.interval);
	}
	
	void OnDespawned()
	{
		CancelInvoke("Spawn");
	}
	
	void Spawn()
	{
		this.shadow = this.pool.Spawn(this.pool.prefabs[this.shadowName]);
		this.shadow.position = this.tran.position;
	}
}
