/*
 * Every interval, points the camera at the next render texture in rts and spawns the matching
 * SpriteN prefab from the Planes pool at the parent's position. N cycles from 1 to rts.Length.
 */
using UnityEngine;
using PathologicalGames;

public class RenderShadow : MonoBehaviour {
	
	public Camera camera;
	public RenderTexture[] rts;
	public float interval = 0.1f;
	private int index = 0;
	private float time = 0;
	private Transform tran;
	private Transform shadowTran;
	
	private SpawnPool pool{
		get{
			return PoolManager.Pools["Planes"];
		}
	}

	void Awake () {
		tran = transform.parent;
	}
	
	void Update () {
		time += Time.deltaTime;
		if(time > interval) {
			time = 0;
			camera.targetTexture = rts[index];
			// Prefabs Sprite1 up to Sprite(rts.Length) must exist in the pool.
			shadowTran = pool.Spawn(pool.prefabs["Sprite"+(index+1)]);
			shadowTran.position = tran.position;
			index ++;
			if(index >= rts.Length){
				index = 0;
			}
		}
	}
}
