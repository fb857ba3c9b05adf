using UnityEngine;

[ExecuteInEditMode]
public class SZUIRenderQueue : MonoBehaviour {

	public bool runOnlyOnce = false;
	public int renderQueue = 3000;
	
	// Use this for initialization
	void Start () {
		Update();
	}
	
	// Update is called once per frame
	void Update () {
		if(renderer != null && renderer.sharedMaterial != null){
			// Changes the shared material, so every renderer that uses it is affected.
			renderer.sharedMaterial.renderQueue = renderQueue;
		}
		// In edit mode this keeps running even when runOnlyOnce is set.
		if(runOnlyOnce && Application.isPlaying){
			this.enabled = false;
		}
	}
}
