/*
 * On spawn, cuts the pooled trail's time to 0, then grows it back by frame time to the value read
 * in Awake.
 */
using UnityEngine;

public class ResetTrail : MonoBehaviour {

	public TrailRenderer render;

	private float cachedTime;

	void Awake() {
		cachedTime = render.time;
	}

	void OnSpawned() {
		render.time = 0;
	}
	
	void Update () {
		if(render.time < cachedTime){
			render.time += Time.deltaTime;
		}
	}
}
