/*
 * Tracks which child a centering scroll list shows. CenterFinish reads the index from the centered
 * child's name, and SetIndex sets it directly by child position.
 */
using UnityEngine;

public class ScrollNum : MonoBehaviour {
	
	public UICenterOnChild centerOnChild;
	public UIWrapContent wrapContent;
	public UIScrollView scrollView;
	public Transform mZero;
	public int index;
	
	void Start () {
		centerOnChild.onHasCenter += CenterFinish;
		centerOnChild.CenterOn(mZero);
		index = 0;
	}
	
	void OnDestroy () {
		centerOnChild.onHasCenter -= CenterFinish;
	}
	
	void CenterFinish () {
		Debug.Log ("center obj:" + centerOnChild.centeredObject.name);
		// Child names must be integer strings such as "7", because int.Parse throws on anything
		// else.
		index = int.Parse(centerOnChild.centeredObject.name);
	}
	
	public void SetIndex(int index){
		centerOnChild.CenterOn(transform.GetChild(index));
		this.index = index;
	}
}
