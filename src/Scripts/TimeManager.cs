/*
 * Sets Time.timeScale for slow motion and pause, and restores 1 on awake, when a timed scale ends
 * and on destroy.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour {

	public void SetScale(float scale, float duration){
		CancelInvoke("ResetScale");
		Time.timeScale = scale;
		// Invoke counts scaled time. Scale 0.5 for 2 seconds waits 1 scaled second, which is 2
		// real seconds.
		Invoke("ResetScale",duration*scale);
		Debug.Log("Set timeScale = " +scale);
	}

	void Awake(){
		Time.timeScale = 1;
	}

	void ResetScale(){
		Time.timeScale = 1;
	}

	void OnDestroy(){
		ResetScale();
	}

	private float cachedScale= 1;
	
	public void Pause(bool isPause) {
		Debug.Log("Pause "+isPause);
		// Pausing again while timeScale is already 0 returns early, so cachedScale keeps the scale
		// from before the pause.
		if(isPause && Time.timeScale == 0) return;
		if(isPause){
			cachedScale = Time.timeScale;
		}
		Time.timeScale = (isPause ? 0 : cachedScale);
	}
}
