/*
 * Drives the avatar's animation and effect objects from Player.level and bomb events, and turns
 * the avatar to face its horizontal movement. Bomb sets transforming, which blocks LevelChange
 * until ResetState plays the same clip in reverse, 2 seconds plus exModeTime later. The FX swaps
 * are delayed Invokes; NoFX cancels them first so a stale swap cannot fire.
 */
using UnityEngine;

public class AnimController : MonoBehaviour
{
	public Animation anim;

	public GameObject FX1;
	public GameObject FX2;
	public GameObject FX0;
	
	private int animateState;
	
	private int lastState;
	
	private bool transforming;
	
	private int transType;
	
	private float lastX;
	
	private Transform tran;
	private Transform avatar;
	
	void Awake () 
	{
		tran = transform;
		avatar = anim.transform;
	}
	
	public void Init()
	{
		lastState = 0;
		lastX = tran.position.x;
		switch(Player.level)
		{
		case 1:
			if(FX0)
				FX0.SetActive(true);
			break;
		case 2:
		case 3:
			if(FX0)
				FX0.SetActive(false);
			anim.Play("trans1");
			NoFX();
			Invoke("SetFX1", 1.5f);
			break;
		}
	}
	
	private void NoFX()
	{
		if(FX1 != null && FX2 != null)
		{
			CancelInvoke("SetFX1");
			CancelInvoke("SetFX2");
			FX1.SetActive(false);
			FX2.SetActive(false);
		}
	}
	
	private void SetFX1()
	{
		if(FX1 != null && FX2 != null)
		{
			FX1.SetActive(true);
			FX2.SetActive(false);
		}
	}
	
	private void SetFX2()
	{
		if(FX1 != null && FX2 != null)
		{
			FX1.SetActive(false);
			FX2.SetActive(true);
		}
	}
	
	public void LevelChange()
	{
		if(transforming) return;
		if(Player.level == 1)
		{
			anim.Play("idle0");
			if(FX0)
				FX0.SetActive(true);
		}
		else if(Player.level == 2)
		{
			anim.CrossFade("trans1");
			Invoke("SetFX1", 1f);
			if(FX0)
				FX0.SetActive(false);
		}
	}
	
	public void Bomb()
	{
		anim.Play("trans2");
		anim["trans2"].speed = 1.5f;
		anim["trans2"].time = 0f;
		transforming = true;
		
		CancelInvoke("ResetState");
		Invoke("ResetState", 2f + Player.current.exModeTime);
		
		transType = 2;
		
		NoFX();
		Invoke("SetFX2", 1f);
	}
	
	private void ResetState()
	{
		transforming = false;
		anim.Play("trans2");
		anim["trans2"].speed = -2f;
		anim["trans2"].time = anim["trans2"].length;
		
		NoFX();
		Invoke("SetFX1", 1f);
	}
	
	private void UpdateRotate(float delta)
	{
		// delta is positive when moving left; 0.2 gives a yaw of 210, clamped to 120–240 and eased
		// toward at three times the frame time.
		float d = Mathf.Clamp(180f + delta * 150, 120, 240);
		Quaternion q = Quaternion.Lerp(avatar.rotation, Quaternion.Euler(0, d, 0), Time.deltaTime * 3f);
		avatar.rotation = q;
	}
	
	void Update()
	{
		UpdateRotate(lastX - tran.position.x);
		lastX = tran.position.x;
	}
}
