/*
 * Plays the particles delay seconds after each spawn, after a one-frame wait; despawning cancels
 * the pending play and stops them.
 */
using UnityEngine;
using System.Collections;

public class AutoPlayParticles : MonoBehaviour 
{
	public ParticleSystem ps;
	public float delay;
	
	private IEnumerator OnSpawned()
	{
		yield return null;
		Invoke("Play", delay);
	}
	
	private void Play()
	{
		ps.Play();
	}
	
	private void OnDespawned()
	{
		CancelInvoke("Play");
		ps.Stop();
	}
}
