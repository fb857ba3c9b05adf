/*
 * Once delay seconds have passed since spawn, adds a per second to the bullet's speed, but only
 * while speed is strictly between limitSpeed and MaxSpeed.
 */
using UnityEngine;

public class Acceleration : MonoBehaviour {

	public SimpleBullet bullet;
	
	public float a;
	
	public float delay;
	
	public float limitSpeed;
	
	public float MaxSpeed;
	
	float deltaTime = 0f;
	
	void OnSpawned()
	{
		deltaTime = 0f;
	}
	
	void Update () 
	{
		if(deltaTime < delay)
		{
			deltaTime += Time.deltaTime;
		}
		else
		{
			if(bullet.speed > limitSpeed && bullet.speed < MaxSpeed)
			{
				bullet.speed += a * Time.deltaTime;
			}
		}
	}
}
