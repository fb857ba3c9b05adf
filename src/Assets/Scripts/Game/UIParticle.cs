using UnityEngine;

// This script modifies the render queue of the 3d object this is attached to
// If the ParticleRenderer is attached to a 2d UIPanel, it will render 
// the object in the selected render queue thus 'mixing' 3d and 2d

[ExecuteInEditMode]
public class UIParticle: MonoBehaviour
{
    public bool runOnlyOnce = false;
	public int renderQueue = 30000;

	// Use this for initialization
	void Start () {
		Update();
	}
	
	// Update is called once per frame
	void Update () {
		// Sets the shared material, so every renderer using that material gets this queue.
		if (renderer != null && renderer.sharedMaterial != null)
			renderer.sharedMaterial.renderQueue = renderQueue;
		
        // In edit mode it keeps running, so inspector changes apply immediately.
        if (runOnlyOnce && Application.isPlaying)
        {
            enabled = false;
        }
	}
}
