/*
 * A pickup that shows one of four bomb sprites. Once its ItemBehaviour has left Born and the
 * player is within radius, it hands the chosen type to the player's EatBomb, despawns, and
 * attaches a pickup effect to the player.
 */
using UnityEngine;

public class BombItem : MonoBehaviour 
{
	/// <summary>
	/// type indexes this array, so the order here sets which sprite goes with each type value.
	/// </summary>
	public static string[] spriteNames = new string[]{ "光效道具2", "光效道具5", "光效道具1", "光效道具3" };
	
	public tk2dSprite sprite;
	
	public float radius;
	public int type;
	
	public ItemBehaviour ib;
	
	Transform tran;
	Transform target;
	Transform bomb;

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

		// Uniform over 0 to 3, but game mode 4 always uses type 2.
		type = Random.Range(0,spriteNames.Length);

        if (GameControl.instance.gameMode == 4)
        {
            type = 2;
        }

		sprite.SetSprite(spriteNames[type]);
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
			target.GetComponent<Player>().EatBomb(type);
            PathologicalGames.PoolManager.Pools["Items"].Despawn(transform);
			var fxPool = PathologicalGames.PoolManager.Pools["FX"];
			var fx = fxPool.Spawn( fxPool.prefabs["EarnItemFX"] );
			fx.parent = target;
			fx.localPosition = Vector3.zero;
            MediaPlayer.PlaySound("吃到道具");
		}
	}
}
