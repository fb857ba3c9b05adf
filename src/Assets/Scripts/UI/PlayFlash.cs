using UnityEngine;
using System.Collections;

public class PlayFlash : MonoBehaviour
{	
	private UIPanel p;
	public float deltaTime = 0.05f;
	public float hideTime = 0.03f;
	public int count = 4;
	
	void Awake() {
		p = GetComponent<UIPanel>();
		Debug.Log("PlayFalsh Awake:" + p);
	}
	
	void OnEnable() {
		float waitTime = deltaTime + 0.05f;
		for (int i = 0; i < count; i++) {
			StartCoroutine(ShowItem(gameObject, waitTime));
			if ((p.alpha > 0f) != (i % 2 == 0)) {
				waitTime += deltaTime;
			} else {
				waitTime += hideTime;
			}
		}
		Debug.Log("PlayFalsh OnEnable:" + p);
	}
	
	IEnumerator ShowItem(GameObject obj, float waitTime) {
		yield return new WaitForSeconds(waitTime);
		Debug.Log("PlayFalsh ShowItem:" + p);
		if (p == null) {
			p = obj.GetComponent<UIPanel>();
		}
		if (p != null) {
			if (p.alpha > 0f) {
				p.alpha = 0f;
			} else {
				p.alpha = 1f;
			}
			Debug.Log ("p.alpha:" + p.alpha); 
		} 
	}
	
}
