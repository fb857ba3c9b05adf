/*
 * An item that counts itself in GameControl.itemCount while alive; once past Born and within
 * radius of the current player, it despawns, passes its id to EatItem and lowers the count.
 */
using UnityEngine;

public class SimpleItem : MonoBehaviour 
{
	public float radius;
	public int id;
	
	public ItemBehaviour ib;

	Transform tran;
	Transform target;

	
	void Awake()
	{
		tran = transform;
	}
	
	void OnSpawned()
	{
		GameControl.instance.itemCount++;
		target = Player.current.transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( ib.state == ItemBehaviour.State.Born )
		{
			return;
		}
		
		// Comparing squared distances avoids computing a square root.
		if (Vector2.SqrMagnitude(tran.position - target.position) < radius*radius )
		{
			PathologicalGames.PoolManager.Pools["Items"].Despawn(transform);
			Player.current.EatItem(id);
			GameControl.instance.itemCount--;
		}
	}
}
