// Stand-in for Unity's cameras, renderers, materials, meshes, textures, particles, animation and audio: their state only, nothing is drawn or heard.
using System;

namespace UnityEngine
{
    // An orthographic camera looking down its forward axis.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;
        public int pixelWidth { get { return (int)(Screen.width * rect.width); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * Screen.width * rect.width / (Screen.height * rect.height);
            float vx = (p.x - rect.x * Screen.width) / (rect.width * Screen.width), vy = (p.y - rect.y * Screen.height) / (rect.height * Screen.height);
            return transform.position + transform.rotation * new Vector3((vx * 2 - 1) * w, (vy * 2 - 1) * h, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * Screen.width * rect.width / (Screen.height * rect.height);
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((rect.x + (l.x / w + 1) / 2 * rect.width) * Screen.width, (rect.y + (l.y / h + 1) / 2 * rect.height) * Screen.height, l.z);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public int renderQueue = -1;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material();
        /// <summary>
        /// Returns the shared material itself, so a change reaches every renderer holding it;
        /// Unity's getter gives this renderer its own copy.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float time = 5; }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public void BakeMesh(Mesh mesh) { mesh.vertices = sharedMesh == null ? new Vector3[0] : (Vector3[])sharedMesh.vertices.Clone(); }
    }

    public class Mesh : Object { public Vector3[] vertices = new Vector3[0]; }
    public class MeshFilter : Component { public Mesh mesh; }

    public static class Graphics
    {
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        internal Texture2D() : this(0, 0) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color32[width * height]; }
        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    // Particles are not simulated: the system only knows whether it plays, its start values and its clock.
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float time { get; private set; }
        public bool enableEmission = true;
        public Color startColor = Color.white;
        public float startSize = 1, startSpeed = 5;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Simulate(float t, bool withChildren = true, bool restart = true) { time = restart ? t : time + t; }
    }

    // Clips are names; playing one makes it the current clip. A clip's state keeps its speed and time.
    public class Animation : Behaviour
    {
        readonly System.Collections.Generic.Dictionary<string, AnimationState> states = new System.Collections.Generic.Dictionary<string, AnimationState>();
        public AnimationState this[string name]
        {
            // An unknown name gets a new blank state here, where Unity returns null.
            get { AnimationState s; if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState(); return s; }
        }
        public string clip { get; private set; }
        public bool isPlaying { get { return clip != null; } }
        /// <summary>
        /// Any name is accepted and true always returned; Unity returns false for a clip the
        /// component does not have.
        /// </summary>
        public bool Play(string name) { clip = name; return true; }
        public void CrossFade(string name) { clip = name; }
        public void Stop() { clip = null; }
    }

    public class AnimationState { public float speed = 1, time, length; }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour { public AudioClip clip; public bool loop; }
}
