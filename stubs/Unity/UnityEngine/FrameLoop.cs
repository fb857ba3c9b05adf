// Stand-in for Unity's player loop, Time and Application: one call runs one frame; scenes are set-ups registered by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class FrameLoop
    {
        internal const float FrameSeconds = 1f / 30;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static double time, levelStart, realtime;
        internal static int frameCount;
        internal static float timeScale = 1;
        internal static string pendingScene;
        internal static AsyncOperation pendingAsync;
        internal static bool quit;

        internal class Invocation { public MonoBehaviour owner; public string method; public double due; public float repeat; }

        // Runs first in every frame (Loom empties its queue here).
        public static event Action BeforeFrame;

        public static void RegisterScene(string name, Action setUp) { scenes[name] = setUp; }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !quit; i++) Step();
        }

        public static void Step()
        {
            BeforeFrame?.Invoke();
            frameCount++;
            time += FrameSeconds * timeScale;
            realtime += FrameSeconds;
            MonoBehaviour[] behaviours = Behaviours();
            foreach (MonoBehaviour mb in behaviours)
                if (mb.live && !mb.started) { mb.started = true; mb.Call("Start"); }
            Send(behaviours, "Update");
            foreach (Coroutine c in coroutines.ToArray()) if (c.Ready(false)) c.Advance();
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.owner.destroyed) invokes.Remove(i);
                else if (time >= i.due - 1e-5 && invokes.Contains(i))
                {
                    if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
                    i.owner.Call(i.method);
                }
            }
            Send(behaviours, "LateUpdate");
            Physics2D.SendTriggers();
            foreach (Coroutine c in coroutines.ToArray()) if (c.Ready(true)) c.Advance();
            foreach (Object o in pendingDestroys.ToArray())
                if (o.destroyAt <= time + 1e-5) { pendingDestroys.Remove(o); Object.DestroyImmediate(o); }
            if (pendingScene != null && (pendingAsync == null || pendingAsync.allowSceneActivation)) LoadScene();
        }

        static MonoBehaviour[] Behaviours() { return objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray(); }

        static void Send(MonoBehaviour[] behaviours, string message)
        {
            foreach (MonoBehaviour mb in behaviours) if (mb.live && mb.started) mb.Call(message);
        }

        // Destroys the scene's objects except DontDestroyOnLoad ones, then runs the set-up registered for the name.
        static void LoadScene()
        {
            string name = pendingScene;
            AsyncOperation op = pendingAsync;
            pendingScene = null;
            pendingAsync = null;
            foreach (GameObject g in objects.ToArray())
                if (g.transform.parent == null && !g.keepOnLoad) Object.DestroyImmediate(g);
            Application.loadedLevelName = name;
            levelStart = time;
            Action setUp;
            if (scenes.TryGetValue(name, out setUp)) setUp(); else Debug.LogError("Scene '" + name + "' has no set-up");
            if (op != null) { op.progress = 1; op.isDone = true; }
        }

        // Empties the scene, the clock and the registrations (for tests).
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) g.DestroyNow();   // OnDestroy takes the scripts off static events
            objects.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear(); scenes.Clear();
            time = levelStart = realtime = 0;
            frameCount = 0;
            timeScale = 1;
            pendingScene = null;
            pendingAsync = null;
            quit = false;
            Application.loadedLevelName = "";
            Resources.cache.Clear();
            Physics2D.touching.Clear();
            Loom.Clear();
        }
    }

    public static class Time
    {
        /// <summary>
        /// Each frame counts as a fixed 1/30 second scaled by timeScale in this stub, unlike Unity,
        /// which measures the real length of each frame.
        /// </summary>
        public static float deltaTime { get { return FrameLoop.FrameSeconds * FrameLoop.timeScale; } }
        /// <summary>
        /// Each frame counts as a fixed 1/30 second here rather than the measured frame length that
        /// Unity reports.
        /// </summary>
        public static float unscaledDeltaTime { get { return FrameLoop.FrameSeconds; } }
        public static float time { get { return (float)FrameLoop.time; } }
        public static float timeScale { get { return FrameLoop.timeScale; } set { FrameLoop.timeScale = value; } }
        public static float timeSinceLevelLoad { get { return (float)(FrameLoop.time - FrameLoop.levelStart); } }
        /// <summary>
        /// This advances by 1/30 second per Step, whatever the wall clock does, in this stub,
        /// unlike Unity, which reads the real clock since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)FrameLoop.realtime; } }
        public static int frameCount { get { return FrameLoop.frameCount; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";
        /// <summary>
        /// Always true in this stub, unlike Unity, which gives false when the code runs in the
        /// editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        // The scene changes at the end of the frame.
        public static void LoadLevel(string name)
        {
            FrameLoop.pendingScene = name;
            FrameLoop.pendingAsync = null;
        }

        // Loading is instant: progress stands at 0.9 until allowSceneActivation lets the change happen at a frame's end.
        public static AsyncOperation LoadLevelAsync(string name)
        {
            FrameLoop.pendingScene = name;
            return FrameLoop.pendingAsync = new AsyncOperation { progress = 0.9f };
        }

        // Sends OnApplicationQuit and stops FrameLoop.Run.
        public static void Quit()
        {
            foreach (GameObject g in FrameLoop.objects.ToArray())
                foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>()) mb.Call("OnApplicationQuit");
            FrameLoop.quit = true;
        }
    }
}
