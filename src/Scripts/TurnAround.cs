/*
 * Turns the object about its parent's Y axis at speed degrees per second.
 */
using UnityEngine;

public class TurnAround : MonoBehaviour {
	private Transform mTrans;

	public float speed = 1f;

	void Start () {
		mTrans = transform;
	}
	
	void Update () {
		mTrans.localRotation = Quaternion.Euler( 0f, Time.deltaTime*speed, 0f) * mTrans.localRotation;
	}
}
