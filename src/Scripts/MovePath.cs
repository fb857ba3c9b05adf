/*
 * Loops the object through local waypoints. Awake turns the path offsets into positions around the
 * start point (scaled by 0.1) and scales the speeds. Update moves toward path[nowIndex] and
 * advances, wrapping around, on arrival.
 */
using UnityEngine;

public class MovePath : MonoBehaviour {

	public Vector3[] path;
	public float[] speeds;
	private Transform tran;
	public int nowIndex = 0;
	float scale = 0.1f;
	// Use this for initialization
	void Awake () {
		tran = transform;
		for(int i =0; i <path.Length;i++){
			path[i]=tran.localPosition +path[i]*scale;
		}
		float lastSpeed = speeds[speeds.Length-1];//speeds最后给第一个/temp
		// Shifts speeds right by one and multiplies by 6, so speeds[i] drives the leg ending at
		// path[i]. Inputs {2,4,6} become {36,12,24}.
		for(int i =speeds.Length -1 ; i >0 ;i--){
			speeds[i]=speeds[i-1]*60*scale;
		}
		speeds[0]=lastSpeed*60*scale;
		nowIndex = 1;
	}
	
	// Update is called once per frame
	void Update () {
		if(tran.localPosition!=path[nowIndex]){
			tran.localPosition = Vector3.MoveTowards(tran.localPosition,path[nowIndex],speeds[nowIndex]*Time.deltaTime);
		}else{
			nowIndex = (++nowIndex)%path.Length;
		}
	}
}
