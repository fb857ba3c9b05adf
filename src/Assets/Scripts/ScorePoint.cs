/*
 * On click, stores this point's index as DrawMap's clickPointIndex.
 */
using UnityEngine;

public class ScorePoint : MonoBehaviour {

	public int index;

	void OnClick () {
		Debug.Log ("ScorePoint OnClick");
		DrawMap.Instance.clickPointIndex = index;
	}
}
