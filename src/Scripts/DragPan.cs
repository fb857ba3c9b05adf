using UnityEngine;

/// <summary>
/// Dial of the 8 assistant heads. Dragging turns it; on release it snaps to the nearest
/// head and reports that index through onSetTargetFinish. SetTarget turns it from code
/// and reports nothing. Real time, since the battle's pick runs while the game is paused.
/// </summary>
public class DragPan : MonoBehaviour {

	public delegate void OnSetTargetFinish(int index);
	public OnSetTargetFinish onSetTargetFinish;

	public float dragSpeed = 0.5f;		//degrees per dragged pixel
	public float snapSpeed = 10f;

	private float angle;
	private float targetAngle;
	private bool pressed;

	// head index sits at -index*45 degrees, so turning the dial there brings it on top
	public void SetTarget(int index)
	{
		targetAngle = -index * 45f;
		while(targetAngle - angle > 180f) targetAngle -= 360f;
		while(angle - targetAngle > 180f) targetAngle += 360f;
	}

	void OnPress(bool isPressed)
	{
		pressed = isPressed;
		if(isPressed) return;

		float a = -angle / 45f;
		int turn = (int)(a + (a >= 0 ? 0.5f : -0.5f));
		targetAngle = -turn * 45f;
		if(onSetTargetFinish != null)
		{
			onSetTargetFinish(((turn % 8) + 8) % 8);
		}
	}

	void OnDrag(Vector2 delta)
	{
		angle += delta.x * dragSpeed;
	}

	void Update()
	{
		if(!pressed)
		{
			angle = Mathf.Lerp(angle, targetAngle, Mathf.Clamp01(snapSpeed * RealTime.deltaTime));
		}
		transform.localEulerAngles = new Vector3(0, 0, angle);
	}
}
