/*
 * Animates fillAmount on every sprite from 0 to 1 over duration seconds after Play, then raises
 * onFillFinish once; Reset and SetFillAmount set the fill directly without animating.
 */
using UnityEngine;

public class PlayFillSprite : MonoBehaviour {
	public UISprite[] sprites;
	public float duration;
	public delegate void OnFillEvent();
	public event OnFillEvent onFillFinish;
	private bool start = false;
	private float countTime = 0f;
	public bool autoPlayOnEnable = false;
	
	void OnEnable() {
		if (autoPlayOnEnable) {
			Play();
		}
	}
	
	public void Play() {
		countTime = 0f;
		start = true;
	}
	
	public void Reset() {
		foreach (UISprite sp in sprites) {
			sp.fillAmount = 0f;
		}
	}
	
	public void SetFillAmount(float amount) {
		foreach (UISprite sp in sprites) {
			sp.fillAmount = Mathf.Clamp01(amount);
		}
	}
	
	public void SetInvert(bool invert) {
		// Needs at least two sprites; the first two fill in opposite directions.
		sprites[0].invert = invert;
		sprites[1].invert = !invert;
	}
	
	void Update() {
		if (start) {
			countTime += Time.deltaTime;
			foreach (UISprite sp in sprites) {
				// With duration 2, the fill is 0.25 after 0.5 seconds; the clamp stops the last
				// frame from going past 1.
				sp.fillAmount = Mathf.Clamp01(countTime / duration);
			}
			
			if (countTime >= duration) {
				start = false;
				if (onFillFinish != null) {
					onFillFinish();
				}
			}
		}
	}
}
