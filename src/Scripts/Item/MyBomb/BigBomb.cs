/*
 * A bomb that flies to a random point near the top centre and explodes there: on arrival it
 * despawns, spawns BigBombFX in its place, pauses the player's attack for 3 s and plays a sound.
 */
using UnityEngine;

public class BigBomb : MonoBehaviour 
{
	float speed;
	float delay = 3;
	Vector3 target;
	
	Transform tran;
	
	void OnSpawned()
	{
		tran = transform;
		target = new Vector3( Random.Range(-10f, 10), 20f ) ;
	}

	/// <summary>
	/// Call after OnSpawned and after the start position is set; it picks the speed that makes the
	/// trip last delay seconds, so 30 units in 3 s gives 10 per second.
	/// </summary>
	public void Init()
	{
		speed =  Vector2.Distance(target, tran.position)/delay;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Vector2.Distance(tran.position,target) > 0.1f)
		{
			tran.position = Vector2.MoveTowards(tran.position, target, speed*Time.deltaTime);
		}
		else
		{
			PathologicalGames.PoolManager.Pools["Bullets"].Despawn( tran );
			Transform bomb = PathologicalGames.PoolManager.Pools["Bullets"].Spawn( PathologicalGames.PoolManager.Pools["Bullets"].prefabs["BigBombFX"] );
			bomb.position = tran.position;
			GameControl.instance.player.GetComponent<Player>().StopAttack(3f);
            MediaPlayer.PlaySound("bigBomb-explode");
		}
		
	}
}
