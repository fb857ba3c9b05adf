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
			mesh = new Mesh();
			source.BakeMesh(mesh);
		}
	}
}
