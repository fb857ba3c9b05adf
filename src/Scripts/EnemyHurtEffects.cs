/*
 * Tints the sprite gray for 0.2 seconds after each onHurt from Health, then returns it to white.
 * The timer starts at animateTime, so there is no tint before the first hit. Despawning resets the
 * timer, so a pooled enemy comes back white.
 */
using UnityEngine;

public class EnemyHurtEffects : MonoBehaviour {

	private Health hp;
	private tk2dSprite sprite;
	private float deltaTime;
	private float animateTime = 0.2f;

	private Color gray = new Color(0.7058824f,0.7058824f,0.7058824f);
	private Color color;

	void Awake () {
		hp = GetComponent<Health>();
		sprite = GetComponentInChildren<tk2dSprite>();
		hp.onHurt += HandleonHurt;
		deltaTime = animateTime;
	}

	void OnDespawned () {
		sprite.color = Color.white;
		deltaTime = animateTime;
	}

	void HandleonHurt (Health hp)
	{
		sprite.color = gray;
		deltaTime =0f;
	}
	
	// Update is called once per frame
	void Update () {
		if(deltaTime <animateTime){
			deltaTime+=Time.deltaTime;
		}else{
			// Reapplies white every frame once the timer has run out.
			sprite.color = Color.white;
		}
	}
}
