/*
 * In debug mode, sets a fixed helper id and optionally the plane choosePlane minus 1. It then
 * flags each nonzero, 1-based genius on the current plane.
 */
using UnityEngine;

public class SetGenius : MonoBehaviour {
	public StageLoader sl;
	public int choosePlane = 0;
	public int[] genius = new int[3];
	
	void Awake(){
		if(sl.DEBUG){
			PlayerData.Instance.helperId = 1001;
			if(choosePlane != 0){
				PlayerData.Instance.curPlane = choosePlane - 1 ;
			}
			for(int i =0;i<genius.Length;i++){
				if(genius[i] != 0 ) {
					PlayerData.Instance.planeGenius[PlayerData.Instance.curPlane,genius[i]-1] = 1;
				}
			}
		}
	}
}
