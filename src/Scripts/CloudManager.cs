using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// Clouds drifting over the battle background: spawns the cloud of the current background
/// from the "Items" pool now and then; each Cloud moves itself by speed and despawns at the bottom.
/// </summary>
public class CloudManager : MonoBehaviour {

	public float speed = -15f;		//world units a second, negative is down
	public List<Transform> clouds = new List<Transform>();

	public string[] cloudNames = { "Cloud1", "Cloud2", "Cloud3", "Cloud4" };	//Items prefab for each background
	public float interval = 4f;

	private string cloudName;
	private float wait;

	public void SetSpeed(float f)
	{
		speed = f;
	}

	public void SwitchCloud(int index)
	{
		cloudName = cloudNames[index];
		wait = 0;
	}

	public void Clear()
	{
		SpawnPool pool = PoolManager.Pools["Items"];
		for(int i = clouds.Count - 1; i >= 0; i--)
		{
			if(pool.IsSpawned(clouds[i]))
			{
				pool.Despawn(clouds[i]);
			}
		}
		clouds.Clear();
	}

	void Update()
	{
		if(cloudName == null) return;
		wait -= Time.deltaTime;
		if(wait > 0) return;
		wait = Random.Range(interval * 0.5f, interval * 1.5f);

		SpawnPool pool = PoolManager.Pools["Items"];
		Transform cloud = pool.Spawn(pool.prefabs[cloudName]);
		cloud.position = new Vector3(Random.Range(-30f, 30f), 90);
		cloud.GetComponent<Cloud>().cm = this;
		clouds.Add(cloud);
	}
}
