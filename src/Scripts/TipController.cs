/*
 * Singleton popup that shows a tip sprite and, for some tips, an OK button whose action depends on
 * which Show method opened it. Awake registers Instance and hides the object. Each Show method
 * sets okAction and the sprite, then activates the popup, and OnEnable replays the scale tween.
 * ScaleFinish reveals the content and then the button, and GoBuy runs the chosen action and hides
 * the popup.
 */
using UnityEngine;
using System.Collections;

public class TipController : MonoBehaviour {
	public UISprite content;
	public static TipController Instance;
	
	public TweenScale tweenScale;
	public GameObject okBn;
	
	private int okAction = 0;
	public float delayTime = 0.2f;
	
	void Awake(){
		Debug.Log("------- tip Awake");
		Instance = this;
		base.gameObject.SetActive(false);
	}
	
	void Start(){
	}
	
	void OnDestroy(){
		Instance = null;
	}

	void OnEnable(){
		if(tweenScale==null){
			tweenScale = base.GetComponent<TweenScale>();
		}
		if(tweenScale==null){
			tweenScale = base.GetComponentInChildren<TweenScale>();
		}
		tweenScale.ResetToBeginning();
		tweenScale.enabled = true;
		tweenScale.Play();
	}
	
	void OnDisable(){
		// Hiding the content and button here means each showing starts with them off until
		// ScaleFinish runs.
		content.gameObject.SetActive(false);
		if(okBn!=null){
			okBn.SetActive(false);
		}
	}

	public void ScaleFinish(){
		float t = delayTime;
		StartCoroutine(ShowItem(content.gameObject, t));
		t += delayTime;
		// An okAction of 0, set only by Show, keeps the button hidden; the other values reveal it
		// delayTime after the content.
		if(okAction!=0){
			StartCoroutine(ShowItem(okBn, t));
		}
	}

	IEnumerator ShowItem(GameObject obj,float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		obj.SetActive(true);
	}
	
	/**
	 * 显示tip，不同土豪点击提示
	 */
	public void Show(string str){
		okAction = 0;
		Debug.Log("Show " + str);
		if(okBn!=null){
			okBn.SetActive(false);
		}
		base.gameObject.SetActive(true);
		content.spriteName = str;
		content.MakePixelPerfect();
	}

	/**
	 * 显示去购买金币的界面
	 */
	public void ShowBuy1(){
		okAction = 1;
		content.spriteName = "tip32";
		content.MakePixelPerfect();
		base.gameObject.SetActive(true);
	}
	/**
	 * 显示购买钻石的界面
	 */
	public void ShowBuy2(){
		okAction = 2;
		content.spriteName = "tip33";
		content.MakePixelPerfect();
		base.gameObject.SetActive(true);
	}

	public void ShowReconnect(){
		okAction = 3;
		content.spriteName = "tip36";
		content.MakePixelPerfect();
		base.gameObject.SetActive(true);
	}
	
	public void GoBuy(){
		if(okAction==1){
			ShopController.showPage = 1;
			UIController.Instance.PushView(ViewID.SHOP);
		}else if(okAction==2){
			ShopController.showPage = 2;
			UIController.Instance.PushView(ViewID.SHOP);
		}else if(okAction == 3){
			LittleLoad.Instance.Show();
			SceneLoading.TargetScene = "Login";
			Application.LoadLevel("Load");
		}
		base.gameObject.SetActive(false);
	}
}
