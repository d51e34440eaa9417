// Stand-in for Unity's 2D physics: no simulation (bodies do not fall by themselves), but real
// queries: point tests and rays against the world bounds of enabled colliders on active
// objects, filtered by layer mask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only the queries are real here, and they test every collider as its axis-aligned world
    /// bounding rectangle. Circles, polygons and edges are therefore hit wherever their box is,
    /// unlike Unity, which tests the true shape.
    /// </summary>
    public enum CollisionDetectionMode2D { Discrete, Continuous }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public float mass = 1;
        public bool fixedAngle;
        public bool freezeRotation;
        public bool simulated = true;
        public CollisionDetectionMode2D collisionDetectionMode;
        /// <summary>
        /// Static is stored as kinematic and reads back as Kinematic, whereas Unity keeps Static as
        /// its own body type.
        /// </summary>
        public RigidbodyType2D bodyType { get => isKinematic ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; set => isKinematic = value != RigidbodyType2D.Dynamic; }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public void AddForce(Vector2 f) => AddForce(f, ForceMode2D.Force);
        /// <summary>
        /// Velocity changes at once, and Force is scaled by Time.deltaTime. Unity instead
        /// accumulates forces and applies them in the next physics step.
        /// </summary>
        public void AddForce(Vector2 f, ForceMode2D mode) { if (!isKinematic) velocity += mode == ForceMode2D.Impulse ? f / mass : f / mass * Time.deltaTime; }
        /// <summary>
        /// The transform moves at once, whereas Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 p) => position = p;
        /// <summary>
        /// Sleep and WakeUp do nothing here.
        /// </summary>
        public void Sleep() { }
        public void WakeUp() { }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public bool usedByEffector;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        protected virtual IEnumerable<Vector2> LocalPoints() { yield return Vector2.zero; }
        public Bounds bounds => Bounds.FromPoints(LocalPoints().Select(p => transform.TransformPoint(p + offset)).Select(v => new Vector3(v.x, v.y, transform.position.z)));
        public bool OverlapPoint(Vector2 p) { var b = bounds; return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y; }
        internal bool Queryable => enabled && gameObject.activeInHierarchy && !destroyed;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        protected override IEnumerable<Vector2> LocalPoints()
        {
            var h = size / 2;
            yield return new Vector2(-h.x, -h.y); yield return new Vector2(h.x, h.y);
            yield return new Vector2(-h.x, h.y); yield return new Vector2(h.x, -h.y);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        protected override IEnumerable<Vector2> LocalPoints()
        {
            yield return new Vector2(-radius, -radius); yield return new Vector2(radius, radius);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        /// <summary>
        /// pathCount is always 1 and the path index is ignored, whereas Unity supports several
        /// paths.
        /// </summary>
        public int pathCount => 1;
        public Vector2[] GetPath(int i) => points;
        public void SetPath(int i, Vector2[] p) => points = p;
        protected override IEnumerable<Vector2> LocalPoints() => points;
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        protected override IEnumerable<Vector2> LocalPoints() => points;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        /// <summary>
        /// These queries never set normal, so it stays zero, whereas Unity gives the surface
        /// normal.
        /// </summary>
        public Vector2 normal { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public Collider2D otherCollider { get; set; }
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public Vector2 relativeVelocity { get; set; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<Collider2D> Colliders(int mask) =>
            Object.FindObjectsOfType<Collider2D>().Where(c => c.Queryable && (mask & (1 << c.gameObject.layer)) != 0);

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore) ignored.Add((a, b)); else ignored.Remove((a, b));
        }
        /// <summary>Host: the object lands. It stops falling on the first collider below it (a
        /// ray down from its lowest point); both get OnCollisionEnter2D, OnTriggerEnter2D and
        /// OnTriggerStay2D with the other's collider, as Unity's physics would deliver them.</summary>
        public static Collider2D Land(GameObject go)
        {
            var own = go.GetComponentsInChildren<Collider2D>();
            float bottom = own.Length > 0 ? own.Min(c => c.bounds.min.y) : go.transform.position.y;
            var origin = new Vector2(go.transform.position.x, bottom + 0.01f);
            var ground = RaycastAll(origin, Vector2.down, Mathf.Infinity, ~0).Select(h => h.collider).FirstOrDefault(c => !own.Contains(c));
            if (ground == null) return null;
            var rb = go.GetComponent<Rigidbody2D>();
            if (rb != null) rb.velocity = Vector2.zero;
            var collision = new Collision2D { collider = ground, otherCollider = own.FirstOrDefault() };
            go.SendMessage("OnCollisionEnter2D", collision, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnTriggerEnter2D", ground, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnTriggerStay2D", ground, SendMessageOptions.DontRequireReceiver);
            // The ground is told too, with the lander's collider.
            var lander = own.FirstOrDefault();
            if (lander != null && ground != null)
            {
                ground.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { collider = lander, otherCollider = ground }, SendMessageOptions.DontRequireReceiver);
                ground.gameObject.SendMessage("OnTriggerEnter2D", lander, SendMessageOptions.DontRequireReceiver);
                ground.gameObject.SendMessage("OnTriggerStay2D", lander, SendMessageOptions.DontRequireReceiver);
            }
            return ground;
        }

        public static bool GetIgnoreCollision(Collider2D a, Collider2D b) => ignored.Contains((a, b)) || ignored.Contains((b, a));

        public static Collider2D OverlapPoint(Vector2 p) => OverlapPoint(p, DefaultRaycastLayers);
        public static Collider2D OverlapPoint(Vector2 p, int mask) => OverlapPointAll(p, mask).FirstOrDefault();
        public static Collider2D[] OverlapPointAll(Vector2 p, int mask = DefaultRaycastLayers) =>
            Colliders(mask).Where(c => c.OverlapPoint(p)).OrderBy(c => c.transform.position.z).ToArray();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int mask)
        {
            var all = RaycastAll(origin, direction, distance, mask);
            return all.Length > 0 ? all[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, Mathf.Infinity, DefaultRaycastLayers);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int mask)
        {
            var hits = new List<RaycastHit2D>();
            var dir = direction.normalized;
            foreach (var c in Colliders(mask))
            {
                var b = c.bounds;
                float? t = dir == Vector2.zero ? (c.OverlapPoint(origin) ? 0f : (float?)null) : Slab(origin, dir, b);
                if (t == null || t.Value > distance) continue;
                hits.Add(new RaycastHit2D { collider = c, distance = t.Value, point = origin + dir * t.Value });
            }
            // Nearest first; at the same distance the one nearer the camera (lower z) first.
            return hits.OrderBy(h => h.distance).ThenBy(h => h.collider.transform.position.z).ToArray();
        }

        static float? Slab(Vector2 o, Vector2 d, Bounds b)
        {
            float tmin = 0, tmax = float.MaxValue;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y;
                float mn = i == 0 ? b.min.x : b.min.y, mx = i == 0 ? b.max.x : b.max.y;
                if (Math.Abs(di) < 1e-9f) { if (oi < mn || oi > mx) return null; continue; }
                float t1 = (mn - oi) / di, t2 = (mx - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return null;
            }
            return tmin;
        }
    }

    public static class Physics
    {
        public static bool queriesHitTriggers = true;
    }
}
