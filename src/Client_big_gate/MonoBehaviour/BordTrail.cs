/*
 * Moves the object around a loop of four points with a tween. ArriveFinish advances to the next
 * leg, and after the fourth leg it waits deltaTime seconds. ReBegin then restarts from wherever
 * the object sits.
 */
using UnityEngine;

public class BordTrail : MonoBehaviour {
	public Vector3[] pos;
	public TweenPosition tw;
	public int index;

	public float deltaTime=3;
	// Use this for initialization
	void OnEnable () {
		Invoke("ReBegin",0.1f);
	}

	void OnDisable()
	{
	}

	public void ArriveFinish()
	{
		// index is the point just reached. Going from 3 to 4 resets it to 0 and schedules ReBegin,
		// which heads to pos[1].
		index++;
		if(index > 3)
		{
			index=0;
			Invoke("ReBegin",deltaTime);
		}
		else
		{
			tw.from=pos[index];
			int next=index+1;
			if(next > 3)
			{
				next=0;
			}
			tw.to=pos[next];
			tw.ResetToBeginning();
			tw.enabled=true;
			tw.Play();
		}
	}

	private void ReBegin()
	{
		tw.from=this.transform.localPosition;
		int next=index+1;
		if(next > 3)
		{
			next=0;
		}
		tw.to=pos[next];
		tw.ResetToBeginning();
		tw.enabled=true;
		tw.Play();
	}
}
