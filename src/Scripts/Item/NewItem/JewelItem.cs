/*
 * A jewel pickup that adds value (1 by default) to GameControl's jewel count once its
 * ItemBehaviour has left Born and the current player is within radius, then despawns with an
 * effect and a sound.
 */
using UnityEngine;

public class JewelItem : MonoBehaviour 
{
	public float radius;
	public ItemBehaviour ib;
	
	Transform tran;
	Transform target;

    public int value = 1;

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
	
	// Update is called once per frame
	void Update () 
	{
		if ( ib.state == ItemBehaviour.State.Born )
		{
			return;
		}
		
		if (Vector2.Distance(tran.position,target.position) < radius)
		{
            GameControl.instance.jewelCount += value;
            PathologicalGames.PoolManager.Pools["Items"].Despawn(transform);

            var fxPool = PathologicalGames.PoolManager.Pools["FX"];
            var fx = fxPool.Spawn(fxPool.prefabs["EarnItemFX"]);
            // The effect is placed at the player's position but not parented to it, so it stays
            // where the jewel was collected instead of following the player.
            fx.position = target.position;
            MediaPlayer.PlaySound("吃到宝石");
		}
	}
}
