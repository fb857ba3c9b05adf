/*
 * Half a second after spawn, fades the sprite's alpha from 1 by 0.8 per second until it is no more
 * than 0.2, about one second, and leaves it faint.
 */
using UnityEngine;

public class DisappearBullet : MonoBehaviour
{
	public tk2dSprite sprite;
	
	private bool disappearing;
	private float nowAlpha;
	
	void OnSpawned()
	{
		Invoke("StarDisappear", 0.5f);
		nowAlpha = 1f;
		sprite.color = Color.white;
	}
	
	void OnDespawned()
	{
		CancelInvoke("StarDisappear");
		disappearing = false;
	}
	
	private void StarDisappear()
	{
		disappearing = true;
	}
	
	void Update () 
	{
		if(disappearing)
		{
			if(nowAlpha > 0.2f)
			{
				nowAlpha -= Time.deltaTime / 1f * 0.8f;
				sprite.color = new Color(1, 1, 1, nowAlpha);
			}
			else
			{
				disappearing = false;
			}
		}
	}
}
