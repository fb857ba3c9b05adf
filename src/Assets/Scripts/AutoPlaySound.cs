/*
 * Plays a named sound delay seconds after each spawn, after a one-frame wait; despawning cancels
 * any sound not yet played.
 */
using UnityEngine;
using System.Collections;

public class AutoPlaySound : MonoBehaviour 
{
	public string soundName;
	public float delay;
	
	private IEnumerator OnSpawned()
	{
		yield return null;
		Invoke("Play", delay);
	}
	
	private void Play()
	{
		MediaPlayer.PlaySound(soundName);
	}
	
	void OnDespawned()
	{
		CancelInvoke("Play");
	}
}
