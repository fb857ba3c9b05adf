/*
 * NGUI tweener that animates an integer label from from to to. The label text is both read and
 * written as value, so Begin starts from whatever number the label currently shows.
 */
using UnityEngine;

/// <summary>
/// Tween the number shown by the label.
/// </summary>
public class TweenNum : UITweener
{
	public int from;
	public int to;
	
	UILabel _label;

	UILabel label
	{
		get
		{
			if (_label == null)
			    _label = GetComponent<UILabel>();
			return _label;
		}
	}

	public int value
	{
		get
		{
			// int.Parse throws if the label text is not a plain integer.
			return int.Parse(label.text);
		}
		set
		{
			label.text = value.ToString();
		}
	}

	/// <summary>
	/// The cast truncates; for example, from 0 to 10 at factor 0.55 gives 5.5, shown as 5.
	/// </summary>
	protected override void OnUpdate (float factor, bool isFinished) { value  = (int)Mathf.Lerp(from,to,factor); }

	static public TweenNum Begin (GameObject go, float duration, int to)
	{
		TweenNum comp = UITweener.Begin<TweenNum>(go, duration);
		comp.from = comp.value;
		comp.to = to;

		// A zero or negative duration jumps straight to the end value and disables the tween.
		if (duration <= 0f)
		{
            comp.Sample(1f, true);
            comp.enabled = false; 
        }
		return comp;
	}

	public override void SetStartToCurrentValue () { from = value; }
	public override void SetEndToCurrentValue () { to = value; }
}
