// Stand-in for Unity's 2D physics (no engine here): axis-aligned box colliders, trigger enter/exit messages, raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour { }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal Rigidbody2D Body => GetComponentInParent<Rigidbody2D>();
        internal virtual Vector2 Size => Vector2.zero;
        internal Rect Bounds
        {
            get
            {
                // Rotation is ignored, so a rotated box keeps its unrotated extent here, while
                // Unity's box turns with the transform.
                var s = transform.lossyScale;
                var size = Vector2.Scale(Size, new Vector2(Math.Abs(s.x), Math.Abs(s.y)));
                var c = transform.position;
                return new Rect(c.x - size.x / 2, c.y - size.y / 2, size.x, size.y);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size => size;
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public Vector2 velocity;
        /// <summary>
        /// There is no mass, so the force changes velocity as it would for mass 1, while Unity
        /// divides by the body's mass.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Transform transform => collider ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider;
    }

    public static class Physics2D
    {
        const float Slop = 1e-4f;
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear() => touching.Clear();

        static List<Collider2D> Active() => Engine.objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled).ToList();

        static bool Overlap(Rect s, Rect r) =>
            s.x < r.x + r.width - Slop && r.x < s.x + s.width - Slop && s.y < r.y + r.height - Slop && r.y < s.y + s.height - Slop;

        // Enter/exit between colliders where one is a trigger and at least one has a Rigidbody2D (not the same one).
        internal static void Triggers()
        {
            var all = Active();
            var bodies = all.ToDictionary(c => c, c => c.Body);
            var bounds = all.ToDictionary(c => c, c => c.Bounds);
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in all.Where(c => bodies[c] != null))
                foreach (var b in all)
                {
                    if (bodies[b] != null && b.id <= a.id) continue;
                    if ((a.isTrigger || b.isTrigger) && bodies[a] != bodies[b] && Overlap(bounds[a], bounds[b]))
                        now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            // Only enter and exit are sent, while Unity also sends OnTriggerStay2D on each physics
            // step while a pair overlaps.
            foreach (var p in now.Except(touching).ToList())
                Notify(p, "OnTriggerEnter2D");
            foreach (var p in touching.Except(now).ToList())
                Notify(p, "OnTriggerExit2D");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Notify((Collider2D a, Collider2D b) p, string message)
        {
            foreach (var (self, other) in new[] { (p.a, p.b), (p.b, p.a) })
                if (self && self.gameObject.activeInHierarchy)
                    foreach (var m in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                        Engine.Call(m, message, other, true);
        }

        /// <summary>
        /// The default of -1 includes every layer, while Unity's default, DefaultRaycastLayers,
        /// leaves out the Ignore Raycast layer.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            var d = direction.normalized;
            RaycastHit2D best = default;
            best.distance = float.PositiveInfinity;
            foreach (var c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = RayBox(origin, d, c.Bounds);
                if (t <= distance && t < best.distance)
                    best = new RaycastHit2D { collider = c, distance = t };
            }
            return best.collider ? best : default;
        }

        static float RayBox(Vector2 o, Vector2 d, Rect r)
        {
            float tmin = 0, tmax = float.PositiveInfinity;
            for (int k = 0; k < 2; k++)
            {
                float oo = k == 0 ? o.x : o.y, dd = k == 0 ? d.x : d.y, lo = k == 0 ? r.x : r.y, hi = lo + (k == 0 ? r.width : r.height);
                if (Math.Abs(dd) < 1e-8f)
                {
                    if (oo < lo || oo > hi) return float.PositiveInfinity;
                    continue;
                }
                float t1 = (lo - oo) / dd, t2 = (hi - oo) / dd;
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmin <= tmax ? tmin : float.PositiveInfinity;
        }
    }
}
