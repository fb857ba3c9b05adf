/*
 * Relays the NGUI input messages this object receives into static events, so other scripts can
 * subscribe without a reference. Update turns the touch count into two-finger start, continue and
 * end events using a two-state machine. The static enable flag blocks drag, press, click and
 * Update; the two-finger raisers do not check it themselves. Because the events are static,
 * DeleteEvent and OnDestroy clear every subscriber.
 */
using UnityEngine;

public class TouchControl : MonoBehaviour {
	
    public static bool enable = true;

	public delegate void OnTouchEvent();
	public delegate void OnDragEvent(Vector2 delta);
    public delegate void OnPressEvent(bool isPress);

	public static event OnTouchEvent onClick;
    public static event OnTouchEvent onTwoFingerTouchStart;
    public static event OnTouchEvent onTwoFingerTouch;
    public static event OnTouchEvent onTwoFingerTouchEnd;
    public static event OnDragEvent onDrag;
    public static event OnDragEvent onSecondTouch;

    public static event OnPressEvent onPress;

    UICamera.MouseOrTouch touch;
	
	enum TouchState { 
		None,
		Touching
	}
	
	TouchState state;

    TouchState mode2State;

    int twoFingerCount = 2;

    /// <summary>
    /// Converts screen pixels to world units. For example, on a 1280-pixel-wide camera this is
    /// 0.05, so a 100-pixel drag becomes 5 units.
    /// </summary>
    float screenToWorldScale
    {
        get
        {
            return 64f / UICamera.currentCamera.pixelWidth;
        }
    }



    public static void DeleteEvent()
    {
        onDrag = null;
        onTwoFingerTouchEnd = null;
        onTwoFingerTouch = null;
        onTwoFingerTouchStart = null;

        onClick = null;

        onPress = null;

        onSecondTouch = null;
    }

    void OnDestroy() {
        onDrag = null;
        onTwoFingerTouchEnd = null;
        onTwoFingerTouch = null;
        onTwoFingerTouchStart = null;

        onClick = null;

        onPress = null;

        onSecondTouch = null;
    }

    void OnDrag(Vector2 delta) {
        if (!enable) return;
        // Drags are forwarded only for a single touch and only while time is running.
        if (onDrag != null && UICamera.touchCount == 1 && Time.timeScale != 0)
        {
            onDrag(delta * screenToWorldScale);
        }

    }

    void OnTwoFingerStart(){
        if (onTwoFingerTouchStart != null)
        {
            onTwoFingerTouchStart();
        }
    }

    void OnTwoFingerTouch() {
        if (onTwoFingerTouch != null)
            {
                onTwoFingerTouch();
            }
    }

    void OnTwoFingerEnd() {
        if (onTwoFingerTouchEnd != null)
        {
            onTwoFingerTouchEnd();
        }
    }

    void OnPress(bool isPress) {
        if (!enable) return;
        if (onPress != null)
        {
            onPress(isPress);
        }
    }


    public void OnClick(){
        if (!enable) return;
        if (onClick != null)
        {
            onClick();
        }
    }

    void Update()
    {
        // If enable turns false during a gesture, state stays Touching and End is not raised until
        // input is enabled again.
        if (!enable) return;
        // With two or more touches, the first frame raises Start and each later frame raises
        // Touch. Dropping below two raises End once.
        if (UICamera.touchCount >= twoFingerCount) 
		{
			if(state == TouchState.None){
                OnTwoFingerStart();
				
                state = TouchState.Touching;
			}else if(state == TouchState.Touching){
                OnTwoFingerTouch();
			}
        }
		else
		{
			if(state == TouchState.Touching){
				OnTwoFingerEnd();
				state = TouchState.None;
			}
		}
    }
}
