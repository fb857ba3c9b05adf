/*
 * Shows a value from 0 to 1 as a row of point sprites, each point one tenth, with the last point
 * partly filled.
 */
using UnityEngine;

public class PointBar : MonoBehaviour {
	public UISprite[] points;
	public float value;
	string fgName = "lightpoint";
	string bgName = "graypoint";
	public void SetValue(float v){
		value = v;
		// A value of 0.45 gives realPoint 4: points 0 to 3 are full and point 4 is filled to 0.5.
		// At 1 or more, all points are full and no partial fill is set.
		int realPoint = 0;
		if(v < 0.1f){
			realPoint = 0;
		}else if(v < 0.2f){
			realPoint = 1;
		}else if(v < 0.3f){
			realPoint = 2;
		}else if(v < 0.4f){
			realPoint = 3;
		}else if(v < 0.5f){
			realPoint = 4;
		}else if(v < 0.6f){
			realPoint = 5;
		}else if(v < 0.7f){
			realPoint = 6;
		}else if(v < 0.8f){
			realPoint = 7;
		}else if(v < 0.9f){
			realPoint = 8;
		}else if(v < 1){
			realPoint = 9;
		}else{
			realPoint = 10;
		}
		for(int i=0;i<points.Length;i++){
			if( i < realPoint){
				points[i].fillAmount = 1;
			}else {
				points[i].fillAmount = 0;
			}
		}
		if(realPoint != 10){
			points[realPoint].fillAmount = (v-0.1f*realPoint)*10;
		}
	}
}
