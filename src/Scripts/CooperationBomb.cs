/*
 * Expands a trigger circle from zero at speed units per second after each spawn, damaging layer-10
 * objects that have Health by four times the player's base attack.
 */
using UnityEngine;

public class CooperationBomb : MonoBehaviour 
{
	public CircleCollider2D myCol;
	public float speed;
	
	Health hp;
	
	void OnSpawned()
	{
		myCol.radius = 0;
	}
	
	void Update()
	{
		myCol.radius += speed*Time.deltaTime;
	}
	
	void OnTriggerEnter2D(Collider2D co)
	{
		if (co.gameObject.layer == 10)
		{
			hp = co.GetComponent<Health>();
			if (hp)
			{
				hp.GetDamage(Player.current.atk_base*4);
			}
		}
	}
}
