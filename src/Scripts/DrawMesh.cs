/*
 * Draws a trail of up to five ghost copies of a skinned mesh. Every interval it bakes the current
 * pose, position and rotation into the next slot of a five-slot ring. Each frame it draws every
 * filled slot with the source material.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DrawMesh : MonoBehaviour {

	public SkinnedMeshRenderer source;

	private float deltaTime;
	private Transform tran;
	private int index = 0;
	private float interval = 0.1f;

	private Mesh[] meshes = new Mesh[5];
	private Vector3[] position = new Vector3[5];
	private Quaternion[] rotations = new Quaternion[5];

	void Awake(){
		tran = source.transform;
	}

	void Update(){
		if(source){
			deltaTime +=Time.deltaTime;
			if(deltaTime>interval){
				deltaTime=0f;
				// Meshes are created on first use and then overwritten in place. The index wraps
				// after slot 4, so the oldest snapshot is replaced.
				if(meshes[index] == null) meshes[index] = new Mesh();
				source.BakeMesh(meshes[index]);
				position[index] = tran.position;
				rotations[index] = tran.rotation;
				index++;
				if(index>=meshes.Length){
					index = 0;
				}
			}
			for(int i = 0 ; i<meshes.Length;i++){
				if(meshes[i] != null){
					Graphics.DrawMesh(meshes[i], position[i], rotations[i], source.sharedMaterial, 0);
				}
			}
		}
	}
}
