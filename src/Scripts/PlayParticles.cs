/*
 * Runs a particle system on real time, so it keeps animating while timeScale is 0, and restarts it
 * every interval seconds.
 */
using UnityEngine;

public class PlayParticles : MonoBehaviour {
	
	public ParticleSystem ps;
	private float deltaTime;
	public float interval = 10;
	public int renderQueue = 30000;
	
	void Start () {
		renderer.sharedMaterial.renderQueue = renderQueue;
		ps.Play();
	}
	
	void Update () {
		deltaTime += RealTime.deltaTime;
		if(deltaTime>interval){
			deltaTime = 0;
			ps.Stop();
			ps.Play();
		}
		ps.Simulate(RealTime.deltaTime,true,false);
	}
}
