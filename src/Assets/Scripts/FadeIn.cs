/*
 * Adds an alpha tween in Awake and replays it from 0.6 to 1 on every enable.
 */
using UnityEngine;

public class FadeIn : MonoBehaviour {
	
	TweenAlpha ta;
	public float fadeDuration = 0.2f;
	
	private void Awake()
	{
		ta = this.gameObject.AddComponent<TweenAlpha>();
		ta.from = 0.6f;
		ta.to = 1f;
		ta.duration = fadeDuration;
	}

	private void OnEnable()
	{
		ta.ResetToBeginning();
		ta.PlayForward();
	}
}
