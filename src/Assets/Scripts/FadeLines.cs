/*
 * Every 4 seconds while enabled, pulses each assigned line in turn, 0.2 seconds apart, fading it
 * up to full and then out.
 */
using System.Collections;
using UnityEngine;

public class FadeLines : MonoBehaviour {
	
	public TweenAlpha[] lines;
	
	private void OnEnable()
	{
		InvokeRepeating("Play", 0.1f, 4);
	}
	
	private void OnDisable()
	{
		if(IsInvoking("Play"))
		{
			CancelInvoke("Play");
		}
	}
	
	public void Play()
	{
		float waitTime = 0;
		foreach(TweenAlpha obj in lines)
		{
			StartCoroutine(PlayItem(obj, waitTime));
			waitTime += 0.2f;
		}
	}
	
	private IEnumerator PlayItem(TweenAlpha obj, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		obj.from = 0.5f;
		obj.to = 1f;
		obj.duration = 0.2f;
		obj.PlayForward();
		// This wait starts after the first one, so fade-out begins at 2*waitTime+0.2; the third
		// line fades in at 0.4 and out at 1.0.
		yield return new WaitForSeconds(waitTime + 0.2f);
		obj.from = 1f;
		obj.to = 0f;
		obj.duration = 0.3f;
		obj.PlayForward();
	}
}
