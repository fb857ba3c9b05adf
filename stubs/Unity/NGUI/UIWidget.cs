// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite): their color, size and content as plain state; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public Transform cachedTransform { get { return transform; } }

	public void SetDimensions(int w, int h) { width = w; height = h; }

	// The real ones size the widget to its art and redo its geometry; with nothing drawn there is nothing to redo.
	public virtual void MakePixelPerfect() { }
	public void ParentHasChanged() { }
}

public class UILabel : UIWidget
{
	public string text = "";
	public bool supportEncoding = true;

	public void SetDirty() { }
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	float mFill = 1f;
	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
	public bool invert;
	public float fillDeformed;
}
