/*
 * Copies color to the shared material every frame, including in the editor, so every user of that
 * material changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetRenderColor : MonoBehaviour {
	
	public Color color;
	public Renderer renderer;
	
	void Start () {
	
	}
	
	void Update () {
		renderer.sharedMaterial.color = color;
	}
}
