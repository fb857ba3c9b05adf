/*
 * Pulses the sprite's fillDeformed up to about 1 over 0.2 seconds of real time and back down to 0.
 * For example, at 0.1 seconds the value is 0.5.
 */
using UnityEngine;
using System.Collections;

public class TestDeform : MonoBehaviour {

	public UISprite sprite;
	private float deltaTime;
	
	public void Deform() {
		StartCoroutine(DeformCoroutine());
	}

	private IEnumerator DeformCoroutine() {
		while(deltaTime < 0.2f){
			deltaTime += RealTime.deltaTime;
			sprite.fillDeformed = 5 * deltaTime;
			yield return null;
		}
		while(deltaTime > 0f){
			deltaTime -= RealTime.deltaTime;
			sprite.fillDeformed = 5 * deltaTime;
			yield return null;
		}
		sprite.fillDeformed = 0f;
	}
}
