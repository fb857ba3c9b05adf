/*
 * A coin pickup that adds value to GameControl's coin count once its ItemBehaviour has left Born
 * and the current player is within radius, then despawns with a sound.
 */
using UnityEngine;

public class CoinItem : MonoBehaviour 
{
	public float radius;
	public int value;
	public ItemBehaviour ib;
	
	Transform tran;
	Transform target;

	void Start()
	{
		// Re-targets when GameControl reports a player change; Start runs once per pooled
		// instance, so the handler is added only once.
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
	
	// Update is called once per frame
	void Update () 
	{
		if ( ib.state == ItemBehaviour.State.Born )
		{
			return;
		}
		
		if (Vector2.Distance(tran.position,target.position) < radius)
		{
			GameControl.instance.coinCount += value;
            PathologicalGames.PoolManager.Pools["Items"].Despawn(transform);
            MediaPlayer.PlaySound("prop_coin");
		}
	}
}
