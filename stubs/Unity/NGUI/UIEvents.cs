// Stand-in for NGUI's event parts (EventDelegate, UIEventListener, UICamera): callback lists, per-object listeners and the touch state.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// A code callback, or (as set in a view file) a target script and the name of its method to call.
[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	Callback mCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { mCallback = call; }

	public void Execute()
	{
		if (mCallback != null) mCallback();
		else if (target) target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null).Invoke(target, null);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray()) del.Execute();
	}

	public static void Add(List<EventDelegate> list, Callback call)
	{
		if (!list.Exists(del => del.mCallback == call)) list.Add(new EventDelegate(call));
	}

	public static void Remove(List<EventDelegate> list, Callback call) { list.RemoveAll(del => del.mCallback == call); }
}

// Receives the messages UICamera sends to its object and passes them to whoever listens.
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	/// <summary>
	/// Only these four events are forwarded here; NGUI's listener also has onHover, onDoubleClick
	/// and others, which get no call in this stub.
	/// </summary>
	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public BoolDelegate onSelect;
	public VectorDelegate onDrag;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

// Sits on the UI camera and keeps the touch state each frame. The UI messages (OnClick, OnPress, OnDrag...) reach objects by SendMessage.
public class UICamera : MonoBehaviour
{
	public class MouseOrTouch { }

	public static Camera currentCamera;
	public static Vector2 lastTouchPosition;
	public static int touchCount;

	void Awake() { currentCamera = GetComponent<Camera>(); }

	void Update()
	{
		touchCount = Input.touchCount;
		if (touchCount > 0) lastTouchPosition = Input.GetTouch(touchCount - 1).position;
	}
}
