/*
 * Makes a UIPanel blink: each time the object is enabled, count coroutines are scheduled, and each
 * one flips the panel alpha between 0 and 1.
 */
using UnityEngine;
using System.Collections;

public class PlayFlash : MonoBehaviour
{	
	private UIPanel panel;
	public float deltaTime = 0.05f;
	public float hideTime = 0.03f;
	public int count = 4;
	
	void Awake() {
		panel = GetComponent<UIPanel>();
		Debug.Log("PlayFalsh Awake:" + panel);
	}
	
	void OnEnable() {
		float waitTime = deltaTime + 0.05f;
		for (int i = 0; i < count; i++) {
			StartCoroutine(ShowItem(gameObject, waitTime));
			// The gap after a toggle depends on the alpha at enable time. Starting visible with
			// the defaults, the toggles fall at 0.10s (hide), 0.13s (show), 0.18s (hide) and 0.21s
			// (show), so an even count leaves the panel as it was.
			if ((panel.alpha > 0f) != (i % 2 == 0)) {
				waitTime += deltaTime;
			} else {
				waitTime += hideTime;
			}
		}
		Debug.Log("PlayFalsh OnEnable:" + panel);
	}
	
	IEnumerator ShowItem(GameObject obj, float waitTime) {
		yield return new WaitForSeconds(waitTime);
		Debug.Log("PlayFalsh ShowItem:" + panel);
		if (panel == null) {
			panel = obj.GetComponent<UIPanel>();
		}
		if (panel != null) {
			if (panel.alpha > 0f) {
				panel.alpha = 0f;
			} else {
				panel.alpha = 1f;
			}
			Debug.Log ("p.alpha:" + panel.alpha); 
		} 
	}
	
}
