/*
 * Replays a PlayTweenPosition in a loop. Enabling plays it, and each finish hides tw's object and
 * schedules PlayTween after delayTime seconds. Disabling cancels the pending replay and hides the
 * object.
 */
using UnityEngine;

public class TweenHide : MonoBehaviour {
	public PlayTweenPosition tw;
	public float delayTime = 2;
	
	void Awake(){
		tw.onFillFinish += TweenFinish;
	}
	
	void OnDestroy(){
		if(base.IsInvoking("PlayTween")){
			base.CancelInvoke("PlayTween");
		}
		tw.onFillFinish -= TweenFinish;
	}
	
	void OnDisable(){//无法在tween和springpanel上同时起作用
		Debug.Log("TweenHide disable");
		if(base.IsInvoking("PlayTween")){//在drag的情况下不能再次启动
			base.CancelInvoke("PlayTween");
		}
		tw.gameObject.SetActive(false);
	}
	
	void OnEnable(){
		Debug.Log("TweenHide enable pos.x:"+transform.localPosition.x);
		PlayTween();
	}
	
	void TweenFinish(){
		Debug.Log("--TweenFinish "+base.IsInvoking("PlayTween"));
		// The IsInvoking check keeps repeated finish events from queuing a second replay.
		if(!base.IsInvoking("PlayTween")){
			base.Invoke("PlayTween",delayTime);
		}
		tw.gameObject.SetActive(false);
	}
	
	void PlayTween(){
		Debug.Log("PlayTween,pos.x:"+transform.localPosition.x);
		tw.Play();
	}
}
