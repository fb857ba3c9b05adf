/*
 * Every frame, including in the editor, bakes the skinned mesh's current pose into one reused Mesh
 * and assigns it to the target MeshFilter.
 */
using UnityEngine;


[ExecuteInEditMode]
public class CopyMesh : MonoBehaviour {

	public SkinnedMeshRenderer source;
	public MeshFilter target;
	
	private Mesh mesh;
	
	void Update () 
	{
		if(source != null && target != null)
		{
			if(mesh == null) mesh = new Mesh();
			source.BakeMesh(mesh);
			target.mesh = mesh;
		}
	}
}
