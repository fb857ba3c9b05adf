// Stand-in for Unity's Input: key and touch state, set by tests or the start through plain setters.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static Touch[] current = new Touch[0];

        // True while the caller has marked the key as pressed in this frame.
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static void SetKeyDown(KeyCode key, bool down) { if (down) keysDown.Add(key); else keysDown.Remove(key); }

        public static int touchCount => current.Length;
        public static Touch[] touches => (Touch[])current.Clone();
        public static Touch GetTouch(int index) => current[index];
        public static void SetTouches(params Touch[] touches) { current = touches ?? new Touch[0]; }
    }
}
