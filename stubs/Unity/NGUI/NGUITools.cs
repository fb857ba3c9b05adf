// Stand-in for NGUI's helpers (NGUITools, NGUIText, RealTime) and its TypewriterEffect.
using UnityEngine;

public static class NGUITools
{
	// A copy of prefab under parent, at its origin, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (parent != null)
		{
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
		}
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go == null ? null : FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform t) where T : Component
	{
		for (; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		SetChildLayer(go.transform, layer);
	}

	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i).gameObject, layer);
	}

	// Tells the widgets under go that their parent changed; with nothing drawn there is nothing to redo.
	public static void MarkParentAsChanged(GameObject go) { }

	public static void Destroy(Object obj)
	{
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		// Unlike NGUI, which destroys at once outside play mode, this stub always defers with
		// Object.Destroy.
		Object.Destroy(obj);
	}
}

public static class NGUIText
{
	static readonly string[] Tags = { "-", "b", "/b", "i", "/i", "u", "/u", "s", "/s", "sub", "/sub", "sup", "/sup", "c", "/c" };

	// If an encoding tag ([ff0000], [-], [b]...) starts at index, moves index to its last character and says so.
	public static bool ParseSymbol(string text, ref int index)
	{
		if (index >= text.Length || text[index] != '[') return false;
		int close = text.IndexOf(']', index);
		if (close < 0) return false;
		string tag = text.Substring(index + 1, close - index - 1);
		bool color = (tag.Length == 6 || tag.Length == 8) && System.Text.RegularExpressions.Regex.IsMatch(tag, "^[0-9a-fA-F]+$");
		// A [url=...] tag is not recognised in this stub, unlike in NGUI.
		if (!color && System.Array.IndexOf(Tags, tag) < 0) return false;
		index = close;
		return true;
	}
}

// Time that runs on while the game is paused (timeScale 0).
public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

// Writes its label's text out a few characters at a time once enabled.
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;

	UILabel mLabel;
	string mText;
	float mShown;

	void OnEnable()
	{
		mLabel = GetComponent<UILabel>();
		mText = mLabel.text;
		mShown = 0f;
		mLabel.text = "";
	}

	// Stopped early, the label keeps its whole text.
	void OnDisable() { if (mLabel != null) mLabel.text = mText; }

	void Update()
	{
		mShown += charsPerSecond * RealTime.deltaTime;
		int count = Mathf.Min(mText.Length, (int)mShown);
		mLabel.text = mText.Substring(0, count);
		if (count == mText.Length) enabled = false;
	}
}
