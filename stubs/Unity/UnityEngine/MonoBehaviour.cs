// Stand-in for Unity's MonoBehaviour: script messages by name, coroutines and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, live, started;
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        // Awake once, then OnEnable/OnDisable as the object's running state changes.
        internal override void Refresh()
        {
            bool active = !destroyed && !gameObject.asset && gameObject.activeInHierarchy;
            if (active && !awoken) { awoken = true; Call("Awake"); }
            bool run = !destroyed && !gameObject.asset && gameObject.activeInHierarchy && enabled;
            if (run && !live) { live = true; Call("OnEnable"); }
            else if (!run && live) { live = false; Call("OnDisable"); }
            if (!gameObject.activeInHierarchy) StopAllCoroutines();
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (live) { live = false; Call("OnDisable"); }
            if (awoken) Call("OnDestroy");
            StopAllCoroutines();
            CancelInvoke();
            base.DestroyNow();
        }

        // Calls a method by name (private too) with no argument or with `value`; a returned IEnumerator runs as a coroutine.
        internal void Call(string name, object value = null)
        {
            MethodInfo m = Find(GetType(), name, value != null) ?? Find(GetType(), name, false);
            if (m == null) return;
            try
            {
                object r = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
                if (r is IEnumerator e) StartCoroutine(e);
            }
            catch (Exception e) { Debug.LogError((e.InnerException ?? e).ToString()); }
        }

        static MethodInfo Find(Type type, string name, bool oneArg)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name, oneArg), out m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (c.Name == name && c.GetParameters().Length == (oneArg ? 1 : 0)) { m = c; break; }
            return methods[(type, name, oneArg)] = m;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy || gameObject.asset)
            {
                // Unity reports a coroutine started on an inactive object as an error; this stub
                // writes it through Debug.Log instead, so it is not logged as an error.
                Debug.Log("Coroutine couldn't be started because " + name + " is inactive");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            c.stack.Push(routine);
            FrameLoop.coroutines.Add(c);
            c.Advance();
            return c;
        }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Find(GetType(), methodName, value != null);
            Coroutine c = StartCoroutine((IEnumerator)m.Invoke(this, value != null ? new[] { value } : null));
            if (c != null) c.methodName = methodName;
            return c;
        }
        public void StopCoroutine(string methodName) { FrameLoop.coroutines.RemoveAll(c => c.owner == this && c.methodName == methodName && c.Stop()); }
        public void StopCoroutine(IEnumerator routine) { FrameLoop.coroutines.RemoveAll(c => c.owner == this && c.routine == routine && c.Stop()); }
        public void StopCoroutine(Coroutine routine) { FrameLoop.coroutines.RemoveAll(c => c == routine && c.Stop()); }
        public void StopAllCoroutines() { FrameLoop.coroutines.RemoveAll(c => c.owner == this && c.Stop()); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            FrameLoop.invokes.Add(new FrameLoop.Invocation { owner = this, method = methodName, due = FrameLoop.time + time, repeat = repeatRate });
        }
        public void CancelInvoke() { FrameLoop.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { FrameLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
        public bool IsInvoking() { return FrameLoop.invokes.Exists(i => i.owner == this); }
        public bool IsInvoking(string methodName) { return FrameLoop.invokes.Exists(i => i.owner == this && i.method == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
