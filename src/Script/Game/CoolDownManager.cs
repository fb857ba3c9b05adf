using UnityEngine;

/// <summary>
/// HUD button of a plane skill on cool-down (the Star plane's energy bomb):
/// the mask empties over the cool-down, and the skill is ready when it is gone.
/// </summary>
public class CoolDownManager : MonoBehaviour {

	public UISprite icon;
	public UISprite mask;		//filled while cooling down
	public Vector3[] poses = { new Vector3(-240, -400), new Vector3(-120, -400), new Vector3(0, -400), new Vector3(120, -400), new Vector3(240, -400) };

	private float duration;
	private float remain;

	public bool isReady {
		get { return remain <= 0; }
	}

	public void CoolDown(float seconds)
	{
		duration = seconds;
		remain = seconds;
		mask.fillAmount = 1f;
		gameObject.SetActive(true);
	}

	public void SetIcon(string sprite)
	{
		icon.spriteName = sprite;
	}

	// place the button on HUD slot pos
	public void SetPos(int pos)
	{
		transform.localPosition = poses[pos];
	}

	// the plane is gone: hide the button
	public void Cancle()
	{
		remain = 0;
		gameObject.SetActive(false);
	}

	void Update()
	{
		if(remain <= 0) return;
		remain -= Time.deltaTime;
		mask.fillAmount = remain > 0 ? remain / duration : 0f;
	}
}
