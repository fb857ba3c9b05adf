// Stand-in for Unity's coroutine machinery: Coroutine and the things a coroutine can yield.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Waits while keepWaiting is true, checked once a frame.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int readyFrame;
        internal double until;
        internal bool done;

        internal bool Stop() { done = true; return true; }

        // Runs the routine (and the enumerators it yields, nested) up to its next wait.
        internal void Advance()
        {
            try
            {
                while (stack.Count > 0)
                {
                    IEnumerator e = stack.Peek();
                    if (!e.MoveNext()) { stack.Pop(); continue; }
                    if (done) return;
                    object y = e.Current;
                    if (y is IEnumerator n) { stack.Push(n); continue; }
                    wait = y;
                    readyFrame = FrameLoop.frameCount + (y is WaitForEndOfFrame ? 0 : 1);
                    if (y is WaitForSeconds w) until = FrameLoop.time + w.seconds;
                    return;
                }
            }
            catch (Exception ex) { Debug.LogError(ex.ToString()); }
            done = true;
            FrameLoop.coroutines.Remove(this);
        }

        internal bool Ready(bool endOfFrame)
        {
            // A destroyed owner keeps the coroutine from resuming. Unity also stops an object's
            // coroutines when its game object is deactivated, which is not checked here.
            if (done || owner.destroyed || FrameLoop.frameCount < readyFrame || endOfFrame != (wait is WaitForEndOfFrame)) return false;
            if (wait is WaitForSeconds) return FrameLoop.time >= until - 1e-5;
            if (wait is Coroutine c) return c.done;
            if (wait is AsyncOperation a) return a.isDone;
            return true;
        }
    }
}
