/*
 * Gives every shooter (bombDamage + 5000)/240 damage and starts it at once; a bombDamage of 7000
 * gives 50.
 */
using UnityEngine;

public class RainBomb : MonoBehaviour 
{
	public SimpleShooter[] shooters;
	
	void OnSpawned()
	{
		float atk = ( GameControl.instance.player.GetComponent<Player>().bombDamage + 5000)/240;
		
		for (int i = 0; i < shooters.Length; i++) 
		{
			shooters[i].damage = atk;
			shooters[i].StartShootNow();
		}
	}
}
