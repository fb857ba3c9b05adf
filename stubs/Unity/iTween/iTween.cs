// Stand-in for the iTween plug-in: MoveTo moves an object over time (to a position or along a path) and calls its oncomplete message.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear }

	List<Vector3> points = new List<Vector3>();
	int next = 1;
	float speed;
	bool isLocal, orientToPath, paused, stopped;
	string onComplete;

	// Option keys (any case): position or path (Vector3[]), speed (units per second), islocal, orienttopath, oncomplete; easetype (linear) and is2d change nothing here.
	public static void MoveTo(GameObject target, Hashtable args)
	{
		var options = new Dictionary<string, object>();
		foreach (DictionaryEntry e in args) options[((string)e.Key).ToLowerInvariant()] = e.Value;
		Stop(target);
		var tween = target.AddComponent<iTween>();
		tween.isLocal = options.ContainsKey("islocal") && (bool)options["islocal"];
		tween.points.Add(tween.isLocal ? target.transform.localPosition : target.transform.position);
		if (options.ContainsKey("path")) tween.points.AddRange((Vector3[])options["path"]);
		else tween.points.Add((Vector3)options["position"]);
		tween.speed = System.Convert.ToSingle(options["speed"]);
		tween.orientToPath = options.ContainsKey("orienttopath") && (bool)options["orienttopath"];
		if (options.ContainsKey("oncomplete")) tween.onComplete = (string)options["oncomplete"];
	}

	public static void Stop(GameObject target)
	{
		foreach (var tween in target.GetComponents<iTween>()) { tween.stopped = true; Destroy(tween); }
	}

	public static void Pause(GameObject target)
	{
		foreach (var tween in target.GetComponents<iTween>()) tween.paused = true;
	}

	public static void Resume(GameObject target)
	{
		foreach (var tween in target.GetComponents<iTween>()) tween.paused = false;
	}

	void Update()
	{
		if (paused || stopped) return;
		Vector3 at = isLocal ? transform.localPosition : transform.position;
		float step = speed * Time.deltaTime;
		while (next < points.Count)
		{
			Vector3 to = points[next];
			float left = Vector3.Distance(at, to);
			if (orientToPath && left > 0) Face(to - at);
			if (left > step) { at = Vector3.MoveTowards(at, to, step); break; }
			step -= left;
			at = to;
			next++;
		}
		if (isLocal) transform.localPosition = at; else transform.position = at;
		if (next < points.Count) return;
		stopped = true;
		Destroy(this);
		if (onComplete != null) gameObject.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
	}

	// Turns about z so the object's up points back along its way, as the game's own movers turn its planes.
	void Face(Vector3 way)
	{
		var angles = new Vector3(0, 0, Mathf.Atan2(way.x, -way.y) * Mathf.Rad2Deg);
		if (isLocal) transform.localEulerAngles = angles; else transform.eulerAngles = angles;
	}
}
