/*
 * Loading screen that loads TargetScene in the background while a shown percentage counts up by
 * one per frame. On the first load in the process it also creates the billing object if none
 * exists and caps the screen width at 640 pixels. LoadScene holds scene activation until the
 * counter passes the real progress and reaches 150, and Update shows that counter clamped to
 * 3–100.
 */
using UnityEngine;
using System.Collections;

public class SceneLoading : MonoBehaviour {

	public static string TargetScene="Login";
	public Camera camera;

	public UILabel text;
	
	public TweenScale[] loadings;
	public GameObject billingPrefabs;

    public UISprite tipSp;

	AsyncOperation async=null;
	int nowProgress=0;

    bool setScreen=false;
    private float light1_x=-138f;
    private float light2_x=145f;
    /// <summary>
    /// Static, so the one-time setup in Awake runs only for the first instance in the process.
    /// </summary>
    private static bool firstLoad=true;

	private void Awake(){
		if(firstLoad){
			firstLoad=false;
			if(BillingResult.Instance==null){
				GameObject obj=(GameObject)Instantiate(billingPrefabs);
				obj.name="Billing";
			}

            float STANDARD_WIDTH = 640;
            int width = Screen.currentResolution.width;
            int height = Screen.currentResolution.height;

            if(width > STANDARD_WIDTH)
            {
                // Keeps the aspect ratio: 1080x1920 becomes 640x1137.
                int resize_height = (int)(height * STANDARD_WIDTH / width);
                Screen.SetResolution((int)STANDARD_WIDTH, resize_height, true);
                setScreen=true;
            }
		}

        tipSp.spriteName="tip"+Random.Range(1,32);
        tipSp.MakePixelPerfect();
	}

	void Start(){
		StartCoroutine(LoadScene());
		ScaleBegin();
		Resources.UnloadUnusedAssets();
	}

	private void ScaleBegin(){
		for (int i = 0; i < loadings.Length; i++) {
			loadings[i].transform.localScale = loadings[i].from;
			loadings[i].ResetToBeginning ();
			loadings[i].Play ();
		}
	}

	IEnumerator LoadScene(){
		int toProgress=0;
		nowProgress=0;
		async=Application.LoadLevelAsync(TargetScene);
		async.allowSceneActivation=false;

		//for resolution
		if(setScreen){
			setScreen=false;
			yield return new WaitForSeconds(0.1f);
		}

		//enable camera
		camera.enabled=true;

		// With activation disabled, LoadLevelAsync progress stops at 0.9, so this loop ends there;
		// the counter catches up to the real percentage one step per frame.
		while(async.progress<0.9f){
			toProgress=(int)(async.progress*100);
			while(nowProgress<toProgress){
				++nowProgress;
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
		}
		// Counting on to 150 holds the display at 100 (Update clamps it) for about 50 more frames
		// before the scene activates.
		toProgress=150;
		while(nowProgress<toProgress){
			++nowProgress;
			yield return new WaitForEndOfFrame();
		}
		
		async.allowSceneActivation=true;
		yield return async;
	}

	public void ScaleEnd(){
		Invoke("ScaleBegin",0.2f);
	}

	void Update(){
		if(async!=null){
			float val=nowProgress/ 100.0f;
			val=Mathf.Clamp01(val);
			int tVal=(int)(val*100);
			// The label never shows less than 3.
			if(tVal<3){
				tVal=3;
			}
			text.text=tVal.ToString();
		}
	}

    private void OnApplicationQuit(){
    	FJSocket2.Instance.Closed();
    	Debug.Log("Closed!!!");
    }	
}
