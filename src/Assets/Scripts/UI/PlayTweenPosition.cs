/*
 * Moves this object's local position in a straight line from `from` to `to` over duration seconds
 * after Play, then snaps it to `to` and raises onFillFinish. Disabling the object stops the motion
 * and returns it to `from`.
 */
using UnityEngine;

public class PlayTweenPosition : MonoBehaviour {
	public Vector3 from;
	public Vector3 to;
	public float duration;
	public delegate void OnFillEvent();
	public event OnFillEvent onFillFinish;
	private bool start = false;
	public float countTime = 0f;
	private Transform mTrans;
	
	private Vector3 deltaV;
	private float dX;
	private float dY;
	private float dZ;
	
	void Awake() {
		mTrans = transform;
		// The offset is computed once, so changes to `from` or `to` after Awake affect only the
		// start and end points, not the per-component deltas.
		deltaV = to - from;
		dX = deltaV.x;
		dY = deltaV.y;
		dZ = deltaV.z;
	}
	
	void OnDisable() {
		start = false;
		countTime = 0f;
		mTrans.localPosition = from;
		Debug.Log("PlayTweenPosition disable");
	}
	
	void OnEnable() {
		Debug.Log("PlayTweenPosition enable");
	}
	
	public void Play() {
		// Play activates the object itself, so callers can start it while it is hidden.
		gameObject.SetActive(true);
		Debug.Log("--PlayTweenPosition Play");
		countTime = 0f;
		start = true;
	}
	
	void Update() {
		if (start) {
			countTime += Time.deltaTime;
			
			if (countTime >= duration) {
				Debug.Log ("PlayTweenPosition reach");
				mTrans.localPosition = to;
				start = false;
				countTime = 0f;
				if (onFillFinish != null) {
					onFillFinish();
				}
			} else {
				float factor = Mathf.Clamp01(countTime / duration);
				
				// With `from` (0,0,0), `to` (100,0,0) and duration 1, the position is x = 25 after
				// 0.25 seconds.
				Vector3 v = mTrans.localPosition;
				v.x = from.x + dX * factor; 
				v.y = from.y + dY * factor;
				v.z = from.z + dZ * factor;
				
				mTrans.localPosition = v;
			}
			
		}
	}
}
