/*
 * A health pickup that, once its ItemBehaviour has left Born and the current player is within
 * radius, calls the player's EatHP with value (3 by default) and despawns with a sound.
 */
using UnityEngine;

public class HPItem : MonoBehaviour 
{
	public float radius;

	public ItemBehaviour ib;
	
	Transform tran;
	Transform target;

    public float value = 3;

	void Start()
	{
		GameControl.instance.onPlayerChange += OnPlayerChange;
	}
	
	void OnPlayerChange(int data)
	{
		target = GameControl.instance.player.transform;
	}
	
	void Awake()
	{
		tran = transform;
	}
	
	void OnSpawned()
	{
		target = GameControl.instance.player.transform;
	}
	
	void OnDespawned()
	{
		
	}
	
	void Update () 
	{
		if ( ib.state == ItemBehaviour.State.Born )
		{
			return;
		}
		
		// target is refreshed on spawn and on each player change, so this check uses the player
		// that is active at that moment.
		if (Vector2.Distance(tran.position,target.position) < radius)
		{
			target.GetComponent<Player>().EatHP( value );
            PathologicalGames.PoolManager.Pools["Items"].Despawn(transform);
            MediaPlayer.PlaySound("吃到道具");
		}
	}
}
