/*
 * SetInvincible with a duration disables the 2D collider, sets the invincible flag and makes the
 * materials half transparent. It also schedules SetInvincibleFalse, cancelling any earlier
 * schedule so a repeated call restarts the timer. The bool overload only toggles the collider.
 */
using UnityEngine;

public class StatusEffects : MonoBehaviour {

	public Collider2D co;
	public Renderer[] renders;
	public bool invincible;

	void OnSpawned () {
		invincible = false;
	}

	private Material GetMaterial(Renderer render){
		return render.sharedMaterial;
	}

	public void SetInvincible(float duration){
		CancelInvoke("SetInvincibleFalse");
		Invoke("SetInvincibleFalse",duration);
		co.enabled = false;
		invincible = true;
		if(renders.Length > 0){
			for(int i = 0 ; i < renders.Length ; i ++){
				// These are shared materials, so every renderer using them fades as well.
				GetMaterial(renders[i]).color = new Color(1f,1f,1f,0.5f);
			}
		}
	}

	public void SetInvincible(bool invincibled){
		co.enabled = !invincibled;
	}

	private void SetInvincibleFalse(){
		invincible = false;
		co.enabled = true;
		if(renders.Length > 0){
			for(int i = 0 ; i < renders.Length ; i ++){
				GetMaterial(renders[i]).color = new Color(1f,1f,1f,1f);
			}
		}
	}
}
