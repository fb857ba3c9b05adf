// Stand-in for the Loom helper: actions queued from any thread run on the frame loop's thread at the start of the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Loom
{
	static readonly List<Action> queue = new List<Action>();

	public static void QueueOnMainThread(Action action)
	{
		lock (queue)
		{
			queue.Add(action);
			FrameLoop.BeforeFrame -= RunQueued;   // once, and again after a FrameLoop.Reset
			FrameLoop.BeforeFrame += RunQueued;
		}
	}

	// FrameLoop.Reset drops what an earlier scene left queued.
	internal static void Clear() { lock (queue) queue.Clear(); }

	static void RunQueued()
	{
		Action[] actions;
		lock (queue) { actions = queue.ToArray(); queue.Clear(); }
		foreach (var action in actions)
			try { action(); } catch (Exception e) { Debug.LogError(e.ToString()); }   // logged, and the frame goes on, as in Unity
	}
}
