/*
 * On click, unless its sprite's alpha is 0.2 or lower, stores which+1 as the big gate id and opens
 * gate which.
 */
using UnityEngine;

public class XingQuButton : MonoBehaviour {
	public int which;
	public XingQuController controller;

	private UISprite sp;

	void Start () {
		sp=GetComponent<UISprite>();
	}

	void OnClick(){
		if(sp.alpha>0.2f){
			PlayerData.Instance.bigGateId=which+1;
			controller.GoGate(which);
		}
	}
}
