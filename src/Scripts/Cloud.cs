/*
 * Pooled cloud sprite. It starts at y 90 with a random sprite and moves along y at its manager's
 * speed. Once y is at or below -80, it despawns into the Items pool and leaves the manager's list.
 */
using UnityEngine;
using PathologicalGames;

public class Cloud : MonoBehaviour {

	public CloudManager cm;

	public int id = 0;

	public string[] spriteNames;
	public tk2dSprite sprite;

	private Transform tran;
	private SpawnPool pool;

	public float speed{
		get{
			return cm.speed;
		}
	}

	void OnSpawned () {
		tran = transform;
		pool = PoolManager.Pools["Items"];
		tran.position = new Vector3(0,90);
		if(sprite){
			sprite.SetSprite(spriteNames[Random.Range(0,spriteNames.Length)]);
		}
	}

	void Update () {
		if(tran.position.y > -80){
			tran.position += new Vector3(0,speed*Time.deltaTime,0);
		}else{
			pool.Despawn(tran);
			cm.clouds.Remove(tran);
		}
	}
}
