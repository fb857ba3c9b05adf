/*
 * Animates an upgrade result. Begin shows the object and plays bar1 and bar2 forward from zero
 * width. Tween2Finish acts only on its first call after Begin. Success shows tip12 after 0.5 s;
 * failure flashes alphaTween, reverses bar2 after 0.5 s and shows tipName a second later. ShowTip
 * then hides the object.
 */
using UnityEngine;

public class UpgradeBar : MonoBehaviour {
	public TweenScale bar1;
	public TweenScale bar2;
	public TweenAlpha alphaTween;
	public bool success;
	public string tipName;

	public static UpgradeBar Instance;
	private bool first;
	private bool lastSucc;

	void Awake(){
		Instance = this;
		gameObject.SetActive(false);
	}

	void OnDestroy(){
		Instance = null;
	}

	public void Begin(){
		first = true;
		gameObject.SetActive(true);
		bar1.transform.localScale = new Vector3(0f,1f,1f);
		bar1.ResetToBeginning();
		bar1.PlayForward();
		bar2.transform.localScale = new Vector3(0f,1f,1f);
		// bar2 is rewound only when the previous run succeeded, as recorded in lastSucc.
		if(lastSucc){
			bar2.ResetToBeginning();
		}
		bar2.PlayForward();
	}

	public void Tween1Finish(){
		Debug.Log("Tween1Finish");
	}
	
	public void Tween2Finish(){
		if(!first){
			Debug.Log("Tween2Finish false");
			return;
		}
		Debug.Log("Tween2Finish");
		first = false;
		if(success){
			Invoke("ShowTip",0.5f);
			tipName = "tip12";
			lastSucc = true;
		}else{
			alphaTween.enabled = true;
			Invoke("ScaleBack",0.5f);
			lastSucc = false;
		}
	}

	private void ShowTip(){
		if(!tipName.Equals(string.Empty)){
			TipController.Instance.Show(tipName);
		}
		gameObject.SetActive(false);
	}

	private void ScaleBack(){
		alphaTween.enabled = false;
		alphaTween.GetComponent<UISprite>().alpha = 1f;
		bar2.PlayReverse();
		Invoke("ShowTip",1f);
	}
}
