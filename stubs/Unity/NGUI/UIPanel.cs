// Stand-in for NGUI's panels and scrolling (UIPanel, UIScrollView, UIDragScrollView, SpringPanel, UICenterOnChild, UIWrapContent): a clip window whose content moves; nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public int depth;
	public Vector2 clipSize = new Vector2(640f, 960f);
	public Vector2 clipOffset;

	public Transform cachedTransform { get { return transform; } }

	// Corners of the clip window in world space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] worldCorners
	{
		get
		{
			float x0 = clipOffset.x - clipSize.x * 0.5f, x1 = clipOffset.x + clipSize.x * 0.5f;
			float y0 = clipOffset.y - clipSize.y * 0.5f, y1 = clipOffset.y + clipSize.y * 0.5f;
			return new Vector3[] {
				transform.TransformPoint(new Vector3(x0, y0, 0f)), transform.TransformPoint(new Vector3(x0, y1, 0f)),
				transform.TransformPoint(new Vector3(x1, y1, 0f)), transform.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}

	// Moves the content by delta while the clip window stays where it is.
	public void MoveContent(Vector3 delta)
	{
		transform.localPosition += delta;
		clipOffset -= new Vector2(delta.x, delta.y);
	}
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public OnDragNotification onDragFinished;

	UIPanel mPanel;
	Vector3 mStartPos;
	Vector2 mStartOffset;

	UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	void Awake()
	{
		mStartPos = transform.localPosition;
		if (panel != null) mStartOffset = panel.clipOffset;
	}

	public void Drag(Vector2 delta)
	{
		if (movement == Movement.Horizontal) delta.y = 0f;
		else if (movement == Movement.Vertical) delta.x = 0f;
		if (panel != null) panel.MoveContent(new Vector3(delta.x, delta.y, 0f));
		else transform.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	// On release, content dragged past an end springs back (a SpringPanel toward the place that fits the clip window), then the drag's end is told.
	public void Release()
	{
		if (panel != null)
		{
			Vector3 back = BackInside();
			if (back.sqrMagnitude > 0.1f)
			{
				SpringPanel sp = GetComponent<SpringPanel>();
				if (sp == null) sp = gameObject.AddComponent<SpringPanel>();
				sp.target = transform.localPosition + back;
				sp.enabled = true;
			}
		}
		if (onDragFinished != null) onDragFinished();
	}

	// The move that puts the content (its active descendants with their widgets' sizes) back over the clip window along the scroll axes.
	Vector3 BackInside()
	{
		float x0 = float.MaxValue, x1 = float.MinValue, y0 = float.MaxValue, y1 = float.MinValue;
		foreach (Transform t in GetComponentsInChildren<Transform>())
		{
			if (t == transform) continue;
			Vector3 p = transform.InverseTransformPoint(t.position);
			UIWidget w = t.GetComponent<UIWidget>();
			float hw = w != null ? w.width * 0.5f : 0f, hh = w != null ? w.height * 0.5f : 0f;
			x0 = Mathf.Min(x0, p.x - hw); x1 = Mathf.Max(x1, p.x + hw);
			y0 = Mathf.Min(y0, p.y - hh); y1 = Mathf.Max(y1, p.y + hh);
		}
		if (x0 > x1) return Vector3.zero;
		Vector2 c = panel.clipOffset, h = panel.clipSize * 0.5f;
		float x = movement == Movement.Vertical ? 0f : Fit(x0, x1, c.x - h.x, c.x + h.x);
		float y = movement == Movement.Horizontal ? 0f : Fit(y0, y1, c.y - h.y, c.y + h.y);
		return new Vector3(-x, -y, 0f);
	}

	// How far the window [lo, hi] must move so that the shorter of it and the content [min, max] lies inside the other.
	static float Fit(float min, float max, float lo, float hi)
	{
		bool longer = max - min > hi - lo;
		if (longer ? hi > max : max > hi) return max - hi;
		if (longer ? lo < min : min < lo) return min - lo;
		return 0f;
	}

	// Back to where the content started.
	public void ResetPosition()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		transform.localPosition = mStartPos;
		if (panel != null) panel.clipOffset = mStartOffset;
	}
}

// Lets a drag on an item scroll its scroll view.
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnDrag(Vector2 delta) { if (scrollView != null) scrollView.Drag(delta); }
	void OnPress(bool pressed) { if (!pressed && scrollView != null) scrollView.Release(); }
}

// Eases the panel's content toward target, then turns itself off.
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	void Update()
	{
		Vector3 now = transform.localPosition;
		Vector3 next = Vector3.Lerp(now, target, Mathf.Clamp01(strength * Time.deltaTime));
		if ((target - next).magnitude < 0.5f) { next = target; enabled = false; }
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.MoveContent(next - now);
		else transform.localPosition = next;
	}
}

// Moves the scroll view so that a child sits at the centre of the panel: the one asked for, or the nearest when a drag ends.
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback();

	public OnCenterCallback onHasCenter;
	public GameObject centeredObject { get; private set; }

	UIScrollView mScrollView;

	void OnEnable()
	{
		mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScrollView != null) mScrollView.onDragFinished += Recenter;
	}

	void OnDisable() { if (mScrollView != null) mScrollView.onDragFinished -= Recenter; }

	// Centres on the active child nearest to the panel's centre.
	public void Recenter()
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel == null) return;
		Transform nearest = null;
		float best = float.MaxValue;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			Vector3 local = panel.transform.InverseTransformPoint(child.position);
			float d = (new Vector2(local.x, local.y) - panel.clipOffset).sqrMagnitude;
			if (d < best) { best = d; nearest = child; }
		}
		if (nearest != null) CenterOn(nearest);
	}

	public void CenterOn(Transform target)
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel != null)
		{
			SpringPanel sp = panel.GetComponent<SpringPanel>();
			if (sp != null) sp.enabled = false;   // the centring takes the spring-back's place
			Vector3 local = panel.transform.InverseTransformPoint(target.position);
			panel.MoveContent(new Vector3(panel.clipOffset.x - local.x, panel.clipOffset.y - local.y, 0f));
		}
		centeredObject = target.gameObject;
		if (onHasCenter != null) onHasCenter();
	}
}

// The real one recycles scrolled-out items; here the items simply stay in place.
public class UIWrapContent : MonoBehaviour { }
