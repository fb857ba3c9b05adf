/*
 * Adds an alpha tween and a scale tween once. Each enable replays both from the start, fading from
 * 0.6 and growing from 0.8 to full over 0.2 seconds.
 */
using UnityEngine;

public class ScaleFade : MonoBehaviour {


	TweenAlpha ta;
	TweenScale ts;
	
	void Awake () {
		ta = gameObject.AddComponent<TweenAlpha>();
		ta.from = .6f;
		ta.to = 1;
		ta.duration = 0.2f;

		ts = gameObject.AddComponent<TweenScale>();
		ts.from = new Vector3(0.8f, 0.8f, 0.8f);
		ts.to = new Vector3(1, 1, 1);
		ts.duration = .2f;
	}
	void OnEnable () {
		ta.ResetToBeginning();
		ta.PlayForward();

		ts.ResetToBeginning();
		ts.PlayForward();
	}
	void OnDisable () {}
}
