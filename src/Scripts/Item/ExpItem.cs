/*
 * A pickup that, once its ItemBehaviour has left the Born state, gives 50 experience when the
 * current player comes within radius, then despawns and plays a pickup effect attached to the
 * player.
 */
using UnityEngine;

public class ExpItem : MonoBehaviour 
{
	public float radius;
	public ItemBehaviour ib;
	
	Transform tran;
	Transform target;
	void Awake()
	{
		tran = transform;
	}
	
	void OnSpawned()
	{
		target = GameControl.instance.player.transform;
	}

	void Start()
	{
		// Subscribed once per instance in Start, so a pooled item keeps following whichever player
		// GameControl switches to.
		GameControl.instance.onPlayerChange += OnPlayerChange;
	}
	
	void OnPlayerChange(int data)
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
			GameControl.instance.exp += 50;
            PathologicalGames.PoolManager.Pools["Items"].Despawn(transform);

            var fxPool = PathologicalGames.PoolManager.Pools["FX"];
			var fx = fxPool.Spawn( fxPool.prefabs["EarnItemFX"] );
			fx.parent = target;
			fx.localPosition = Vector3.zero;
            MediaPlayer.PlaySound("吃到道具");
		}
	}
}
