// Stand-in for NGUI's controls (UIInput, UIToggle, UIProgressBar, UISlider, UIButtonColor, UIButton): their values as plain state.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;
	string mValue = "";
	string mDefault = "";

	// The typed text; the label shows it, or the default text when it is empty.
	public string value { get { return mValue; } set { mValue = value ?? ""; Show(); } }
	public string defaultText { get { return mDefault; } set { mDefault = value ?? ""; Show(); } }

	void Show() { if (label != null) label.text = mValue.Length > 0 ? mValue : mDefault; }
}

public class UIToggle : MonoBehaviour
{
	public bool value;

	/// <summary>
	/// Unlike NGUI's UIToggle, a click here ignores toggle groups and sends no change notification.
	/// </summary>
	void OnClick() { value = !value; }
}

public class UIProgressBar : MonoBehaviour
{
	public Transform thumb;
	float mValue;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

public class UIButtonColor : MonoBehaviour
{
	Color mDefault = Color.white;

	// The resting color; setting it recolors the widget.
	public Color defaultColor
	{
		get { return mDefault; }
		set
		{
			mDefault = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) w.color = value;
		}
	}
}

public class UIButton : UIButtonColor
{
	// A disabled button's collider is off, so it gets no touches.
	public bool isEnabled
	{
		get { Collider c = GetComponent<Collider>(); return c == null || c.enabled; }
		set { Collider c = GetComponent<Collider>(); if (c != null) c.enabled = value; }
	}
}
