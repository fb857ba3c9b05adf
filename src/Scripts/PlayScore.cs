/*
 * Counts a label up from one score to another using real time. It finishes at to, or jumps there
 * immediately once the result touch pad is disabled.
 */
using UnityEngine;

public class PlayScore : MonoBehaviour {

	public delegate void PlayEvent();

	public event PlayEvent onFinished;

	private int from;
	private int to;
	private float speed;
	private UILabel num;
	private float value;
	
	public static PlayScore Play(UILabel label,int from, int to, float speed) {
		PlayScore playScore = label.gameObject.AddComponent<PlayScore>();
		playScore.num = label;
		playScore.from = from;
		playScore.to = to;
		// Speed is at least one eighth of the gap per second. Going from 0 to 4000 with speed 100
		// gives 500 per second, so the count takes about 8 seconds.
		playScore.speed = Mathf.Max((to - from)/8,speed);
		playScore.value = from;
		return playScore;
	}
	
	void Update () {
		if(GameControl.instance.resultControl.touchPad.enabled == false){
			num.text = to.ToString();
			OnFinished();
			Destroy(this);
			return ;
		}
		value += RealTime.deltaTime * speed;
		num.text = ((int)value).ToString();
		// The label shows the integer part while counting and is set exactly to to on finishing.
		if(value > to){
			num.text = to.ToString();
			OnFinished();
			Destroy(this);
		}
	}

	private void OnFinished() {
		if(onFinished != null) {
			onFinished();
		}
	}
}
