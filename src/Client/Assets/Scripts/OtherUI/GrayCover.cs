/*
 * Passes a click to ReadyController's guide tip, but only while the ready view is current.
 */
using UnityEngine;

public class GrayCover : MonoBehaviour {

	public void Click () {
		if(UIController.Instance.curViewID==ViewID.READY){
			ReadyController.Instance.ClickGuideTip();
		}
	}
}
