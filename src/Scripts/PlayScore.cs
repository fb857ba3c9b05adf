using UnityEngine;

public class PlayScore : MonoBehaviour {

	public delegate void PlayEvent();

	public event PlayEvent onFinished;

	private int from;
	private int to;
	private float speed;
	private UILabel num;
	private float value;
	
	public static PlayScore Play(UILabel n,int from, int to, float speed) {
		PlayScore ab = n.gameObject.AddComponent<PlayScore>();
		ab.num = n;
		ab.from = from;
		ab.to = to;
		ab.speed = Mathf.Max((to - from)/8,speed);
		ab.value = from;
		return ab;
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
