/*
 * Displays one talent node. A click passes the node's index and transform to GeniusController, and
 * UpdatePoint writes a point count into the child level label and into the node's progress bars.
 */
using UnityEngine;

public class GeniusPoint : MonoBehaviour {

	public int index;
    public UISprite sp;
    bool isPressed;
    float pressTime;
    UILabel point;
    public int pointNum;
    public UIProgressBar[] bars;

    float longPressTime = 0.3f;

    Transform mTrans;

	void Awake() {
		mTrans = transform;
		sp = mTrans.FindChild("Sprite").GetComponent<UISprite>();
	}
	
    void OnClick() {
        GeniusController.Instance.ClickGenius(index,mTrans);
    }
    
	/// <summary>
	/// Finds LvLabel and the child UIProgressBar components on the first call. A count above 1 is
	/// logged as an error but is still applied. A count of 0 leaves the bars empty and 1 fills
	/// them.
	/// </summary>
	public void UpdatePoint(int num){
        if(num>1){
            Debug.LogError("genius point > 1");
        }
		pointNum=num;
        if (point == null) {
            point = transform.FindChild("LvLabel" ).GetComponent<UILabel>();
        }
        
        if (bars == null) {
            bars=GetComponentsInChildren<UIProgressBar>();
        }
        if (bars != null) {
            foreach(UIProgressBar bar in bars){
                bar.value=num;
            }
        }
		point.text=num.ToString();
	}
}
