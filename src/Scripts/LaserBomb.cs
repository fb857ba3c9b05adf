/*
 * Sets each laser's damage from the player's bomb damage as bombDamage/75 - 50, with 100 more on
 * the first laser; 7500 gives 150 and 50.
 */
using UnityEngine;

public class LaserBomb : MonoBehaviour 
{
	public SimpleLaser[] lasers;
	
	void OnSpawned()
	{
		float other = GameControl.instance.player.GetComponent<Player>().bombDamage/75 - 50;
		float fourth = other + 100;
		
		for (int i = 0; i < lasers.Length; i++) 
		{
			lasers[i].damage = ( i == 0 ) ? fourth : other ;
		}
	}
}
