/*
 * Pops a panel in with a scale tween on each enable and reveals delayObjs one after another
 * through ScaleFinish. Disabling hides them again for the next pop.
 */
using UnityEngine;
using System.Collections;

public class PopAni : MonoBehaviour {
	public TweenScale tweenScale;
	public GameObject[] delayObjs;
	public bool ignoreTimeScale = false;
	public float delayTime = 0.1f;
	void OnEnable(){
		tweenScale.ResetToBeginning();
		tweenScale.enabled = true;
		tweenScale.Play();
	}
	void OnDisable(){
		if(delayObjs.Length > 0){
			for(int i=0;i<delayObjs.Length;i++){
				delayObjs[i].SetActive(false);
			}
		}
	}
	public void ScaleFinish(){
		if(delayObjs.Length > 0){
			float tempDelayTime = delayTime;
			// The delay grows by delayTime for each object: with 0.1, the objects appear at 0.1,
			// 0.2 and 0.3 seconds.
			for(int i=0;i<delayObjs.Length;i++){
				StartCoroutine(ShowItem(delayObjs[i],tempDelayTime));
				tempDelayTime += delayTime;
			}
		}
	}
	IEnumerator ShowItem(GameObject obj,float waitTime){
		if(ignoreTimeScale){
			float s = 0;
			// Counts RealTime.deltaTime, so the wait still runs while Time.timeScale is 0.
			while(s < waitTime){
				s += RealTime.deltaTime;
				yield return null;
			}
		}else{
			yield return new WaitForSeconds(waitTime);
		}
		obj.SetActive(true);
	}
}
