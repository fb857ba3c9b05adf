/*
 * After Init, repeats a 1.5-second speed pulse: speed rises by twice maxSpeed per second for 0.5
 * s, falls by maxSpeed per second for 1 s, then snaps to 0.
 */
using UnityEngine;

public class CrawlBullet : MonoBehaviour 
{
	public SimpleBullet sb;

	private float cachedSpeed;
	private float time;

	public void Init(float maxSpeed)
	{
		cachedSpeed = maxSpeed;
		time = 0f;
		sb.speed = 0;
	}
	
	void Update ()
	{
		time += Time.deltaTime;
		if(time < 1.5f)
		{
			if(time < 0.5f)
			{
				sb.speed += cachedSpeed * 2 * Time.deltaTime;
			}
			else
			{
				sb.speed -= cachedSpeed * Time.deltaTime;
			}
		}
		else
		{
			time = 0f;
			sb.speed = 0;
		}
	}
}
