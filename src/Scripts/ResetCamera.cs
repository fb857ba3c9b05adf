using UnityEngine;

[ExecuteInEditMode]
public class ResetCamera : MonoBehaviour {

	public tk2dCamera tkCamera;
	// Use this for initialization
	void Start () {
		Update();
	}
	private float factor = 1f;
	// Update is called once per frame
	void Update () {
		if(tkCamera){
			// Zoom scales with aspect ratio relative to 0.6. For example, 640x960 gives 0.667 /
			// 0.6, about 1.11.
			factor = tkCamera.TargetResolution.x/tkCamera.TargetResolution.y / 0.6f;
			tkCamera.ZoomFactor = factor ;
		}
	}
}
