/*
 * Reveals the objs entries one at a time on enable: Play starts one coroutine per object, and the
 * i-th activates it after deltaTime*(i+1) seconds. Disabling deactivates them all.
 */
using UnityEngine;
using System.Collections;

public class TurnupOneByOne : MonoBehaviour{
	public GameObject[] objs;
	
	public float deltaTime = 0.1f;
	
	void OnEnable(){
		Play();
	}
	
	void OnDisable(){
		Reset();
	}
	
	public void Reset(){
		for(int i=0; i<objs.Length; i++){
			objs[i].SetActive(false);
		}
	}
	
	public void Play(){
		float t = deltaTime;
		for(int i=0; i<objs.Length; i++){
			StartCoroutine(ShowItem(objs[i], t));
			t += deltaTime;
		}
	}
	
	IEnumerator ShowItem(GameObject obj,float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		obj.SetActive(true);
	}
}
