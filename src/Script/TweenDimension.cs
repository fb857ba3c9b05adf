/*
 * Grows a UISprite from fromX×fromY to toX×toY over duration seconds while sliding it vertically
 * toward the center of the enclosing scroll panel. Play computes the size deltas and the vertical
 * travel, then arms the timer. Update interpolates both each frame until the time is used up.
 * Reset snaps back to the start size and to the y recorded by the last Play.
 */
using UnityEngine;

public class TweenDimension : MonoBehaviour{
	public float	duration;
	public int 		fromX;
	public int fromY;
	public int toX;
	public int toY;
	
	public GameObject relativeObj;
	
	private bool start;
	private float countTime;
	
	private UISprite sp;
	
	private int deltaX;
	private int deltaY;
	private float deltaPosition;

	public UIScrollView mScrollView;
	private Vector3 panelCenter;
	
	private float fromPosY;
	
	void Awake(){
		sp = GetComponent<UISprite>();

		if (mScrollView == null)
			mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		
		Vector3[] corners = mScrollView.GetComponent<UIPanel>().worldCorners;
		// Panel center in world space, taken as the midpoint of opposite corners 0 and 2; later
		// Play calls reuse it.
		panelCenter = (corners[2] + corners[0]) * 0.5f;
	}
	
	void Update(){
		if(start){
			countTime += Time.deltaTime;
			
			// Size and position share one clamped fraction, and the int cast truncates. For
			// example, fromX 100 and toX 200 at factor 0.25 give width 125.
			float factor = Mathf.Clamp01(countTime / duration);
			sp.SetDimensions(fromX+(int)(factor*deltaX), fromY+(int)(factor*deltaY));
			
			Vector3 pos = sp.transform.localPosition;
			sp.transform.localPosition = new Vector3(pos.x, fromPosY + factor*deltaPosition, pos.z);
			
			if(countTime>=duration){
				start = false;
			}
		}
	}
	
	public void Reset(){
		sp.SetDimensions(fromX,fromY);
		Vector3 pos = sp.transform.localPosition;
		sp.transform.localPosition = new Vector3(pos.x, fromPosY, pos.z);
	}
	
	public void Play(){
		deltaX = toX-fromX;
		deltaY = toY-fromY;
		
		// Covers a Play call made before Awake has set sp.
		if(sp==null){
			sp = GetComponent<UISprite>();
			
			if (mScrollView == null)
				mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			
			Vector3[] corners = mScrollView.GetComponent<UIPanel>().worldCorners;
			panelCenter = (corners[2] + corners[0]) * 0.5f;
		}
		
		Transform panelTrans = mScrollView.GetComponent<UIPanel>().cachedTransform;
		Vector3 selfPos = panelTrans.InverseTransformPoint(transform.position);
		Vector3 viewPos = panelTrans.InverseTransformPoint(panelCenter);
		Vector3 offset = selfPos - viewPos;
		
		// Travel needed to bring this object's y, measured in panel space, onto the panel center.
		deltaPosition = -offset.y;
		fromPosY = sp.transform.localPosition.y;
		
		
		//超出进度条的部分，不发光
		if(fromPosY+deltaPosition > relativeObj.transform.localPosition.y){//超过图片长度，应该只显示图片长度部分
			float realOffset = fromPosY+deltaPosition-relativeObj.transform.localPosition.y;
			
			if(realOffset>240f){
				deltaPosition = 240f;
			}
		}
		if(fromPosY+deltaPosition < relativeObj.transform.localPosition.y){//小于0，应该只显示图片长度部分
			float realOffset = relativeObj.transform.localPosition.y-(fromPosY+deltaPosition);
			if(realOffset>240f){
				deltaPosition = -240f;
			}
		}
		
		countTime = 0;
		start = true;
	}
}
