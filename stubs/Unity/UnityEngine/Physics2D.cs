// Stand-in for Unity's 2D physics and 3D colliders: overlap and cast tests against active colliders, and trigger messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour { }
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset = Vector2.zero;
        internal Vector2 Center { get { return transform.TransformPoint(offset); } }
        internal abstract bool Overlaps(Vector2 point, float radius);
        internal abstract bool Overlaps(Collider2D other);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
        internal override bool Overlaps(Vector2 point, float r) { return (point - Center).magnitude <= WorldRadius + r; }
        internal override bool Overlaps(Collider2D other) { return other.Overlaps(Center, WorldRadius); }
    }

    // A box turning with its object.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        Vector2 HalfSize { get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) / 2; } }
        internal override bool Overlaps(Vector2 point, float r)
        {
            Vector2 d = Quaternion.Inverse(transform.rotation) * (Vector3)(point - Center), h = HalfSize;
            return (d - new Vector2(Mathf.Clamp(d.x, -h.x, h.x), Mathf.Clamp(d.y, -h.y, h.y))).magnitude <= r;
        }
        internal override bool Overlaps(Collider2D other)
        {
            if (other is CircleCollider2D) return other.Overlaps(this);
            var b = (BoxCollider2D)other;
            return Corners().Any(p => b.Overlaps(p, 0)) || b.Corners().Any(p => Overlaps(p, 0)) || Overlaps(b.Center, 0);
        }
        IEnumerable<Vector2> Corners()
        {
            Vector2 h = HalfSize;
            foreach (Vector2 c in new[] { new Vector2(h.x, h.y), new Vector2(-h.x, h.y), new Vector2(h.x, -h.y), new Vector2(-h.x, -h.y) })
                yield return Center + (Vector2)(transform.rotation * c);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Active(int layerMask)
        {
            return FrameLoop.objects.ToArray().Where(g => (layerMask & (1 << g.layer)) != 0 && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled);
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Active(layerMask).FirstOrDefault(c => c.Overlaps(point, radius));
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            int n = 0;
            foreach (Collider2D c in Active(layerMask))
                if (n < results.Length && c.Overlaps(point, radius)) results[n++] = c;
            return n;
        }

        // Sweeps the circle along the direction in steps of half its radius; hits are ordered by distance.
        public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            float step = Mathf.Max(radius, 0.01f) / 2;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Active(layerMask))
                for (int k = 0; k <= Mathf.CeilToInt(distance / step); k++)
                {
                    Vector2 p = origin + dir * Mathf.Min(k * step, distance);
                    // The hit's point is the circle's centre at the first sampled step that
                    // overlaps, and its distance is a multiple of the step. With radius 1 the step
                    // is 0.5, so a contact at 1.2 reports 1.5. Unity gives the exact contact point
                    // on the collider and the exact travel distance.
                    if (c.Overlaps(p, radius)) { hits.Add(new RaycastHit2D { collider = c, point = p, distance = Mathf.Min(k * step, distance) }); break; }
                }
            int n = 0;
            foreach (RaycastHit2D h in hits.OrderBy(h => h.distance))
                if (n < results.Length) results[n++] = h;
            return n;
        }

        // Each frame: OnTriggerEnter2D for pairs that began to overlap, OnTriggerStay2D for pairs that still do.
        internal static void SendTriggers()
        {
            Collider2D[] all = Active(-1).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if (all[i].gameObject != all[j].gameObject && all[i].Overlaps(all[j])) now.Add((all[i], all[j]));
            // isTrigger is never read, so every overlapping pair of enabled colliders on different
            // objects gets these messages. Pairs that stop overlapping get no OnTriggerExit2D,
            // unlike Unity.
            foreach (var p in now)
            {
                string message = touching.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                if (p.Item1 && p.Item2) p.Item1.gameObject.SendMessage(message, p.Item2);
                if (p.Item1 && p.Item2) p.Item2.gameObject.SendMessage(message, p.Item1);
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}
