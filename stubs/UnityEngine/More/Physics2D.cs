// Stand-in for the engine's 2D physics (UnityEngine Rigidbody2D, colliders, Physics2D queries); no forces between bodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody2D : Component
    {
        public Rigidbody2D() { Physics2D.Hook(); }
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        /// <summary>
        /// drag and angularDrag are stored, but the step never applies them. Unity slows a body's
        /// velocity by its drag.
        /// </summary>
        public float angularVelocity, gravityScale = 1f, mass = 1f, drag, angularDrag = 0.05f;
        public bool simulated = true, freezeRotation;
        internal Vector2 force; internal float torque; internal Vector2? moveTo;
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public float rotation { get => transform.eulerAngles.z; set { var e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); } }
        public void AddForce(Vector2 f) => AddForce(f, ForceMode2D.Force);
        public void AddForce(Vector2 f, ForceMode2D mode) { if (bodyType != RigidbodyType2D.Dynamic) return; if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f; }
        public void AddTorque(float t) => AddTorque(t, ForceMode2D.Force);
        public void AddTorque(float t, ForceMode2D mode) { if (bodyType != RigidbodyType2D.Dynamic) return; if (mode == ForceMode2D.Impulse) angularVelocity += t / mass * Mathf.Rad2Deg; else torque += t; }
        public void MovePosition(Vector2 p) => moveTo = p;
    }

    public abstract class Collider2D : Behaviour
    {
        protected Collider2D() { Physics2D.Hook(); }
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal Vector2 Center => (Vector2)transform.TransformPoint(offset);
        internal Vector2 Scale { get { var s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal abstract Vector2 Half { get; }
        public Bounds bounds { get { var c = Center; return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(Half.x * 2f, Half.y * 2f, 0f)); } }
        /// <summary>
        /// Every collider extent here is an axis-aligned box that ignores the transform's rotation.
        /// Unity turns a box collider with its transform.
        /// </summary>
        internal virtual bool Contains(Vector2 p) { var c = Center; var h = Half; return Math.Abs(p.x - c.x) <= h.x && Math.Abs(p.y - c.y) <= h.y; }
        public bool OverlapPoint(Vector2 p) => Contains(p);
        internal bool Live => this && enabled && gameObject.activeInHierarchy;
        // Entry distance of the ray into this shape, or -1.
        internal virtual float Ray(Vector2 o, Vector2 d, float max)
        {
            var c = Center; var h = Half; float t0 = 0f, t1 = max;
            for (int i = 0; i < 2; i++)
            {
                float oi = o[i], di = d[i], lo = c[i] - h[i], hi = c[i] + h[i];
                if (Math.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return -1f; continue; }
                float a = (lo - oi) / di, b = (hi - oi) / di; if (a > b) (a, b) = (b, a);
                t0 = Math.Max(t0, a); t1 = Math.Min(t1, b); if (t0 > t1) return -1f;
            }
            return t0;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public float edgeRadius;
        public bool autoTiling;
        internal override Vector2 Half { get { var s = Scale; return new Vector2(size.x * s.x / 2f + edgeRadius, size.y * s.y / 2f + edgeRadius); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float R { get { var s = Scale; return radius * Math.Max(s.x, s.y); } }
        internal override Vector2 Half => new Vector2(R, R);
        internal override bool Contains(Vector2 p) => (p - Center).sqrMagnitude <= R * R;
        internal override float Ray(Vector2 o, Vector2 d, float max)
        {
            var m = o - Center; float b = Vector2.Dot(m, d), c = m.sqrMagnitude - R * R;
            if (c <= 0f) return 0f;
            float disc = b * b - c; if (b > 0f || disc < 0f) return -1f;
            float t = -b - Mathf.Sqrt(disc); return t <= max ? t : -1f;
        }
    }

    // Edges are treated by the box around their points.
    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        public float edgeRadius;
        internal override Vector2 Half { get { var s = Scale; var mn = Vector2.Min(points[0], points[0]); var mx = mn; foreach (var p in points) { mn = Vector2.Min(mn, p); mx = Vector2.Max(mx, p); } return new Vector2((mx.x - mn.x) * s.x / 2f + edgeRadius, (mx.y - mn.y) * s.y / 2f + edgeRadius); } }
    }

    public class Collision2D
    {
        public Collider2D collider, otherCollider;
        public Rigidbody2D rigidbody, otherRigidbody;
        public Vector2 relativeVelocity;
        public GameObject gameObject => collider ? collider.gameObject : null;
        public Transform transform => collider ? collider.transform : null;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
        public float distance, fraction;
        public Transform transform => collider ? collider.transform : null;
        public Rigidbody2D rigidbody => collider ? collider.attachedRigidbody : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public const int DefaultRaycastLayers = -5, AllLayers = -1, IgnoreRaycastLayer = 4;
        public static bool queriesHitTriggers = true;
        // The project's physics settings keep rays from hitting the collider they start in (path nodes rely on it).
        public static bool queriesStartInColliders = false;
        static bool hooked;
        static readonly Dictionary<(Collider2D, Collider2D), bool> touching = new Dictionary<(Collider2D, Collider2D), bool>();

        internal static void Hook() { if (hooked) return; hooked = true; Host.Physics += Step; Host.OnReset += touching.Clear; }

        static List<Collider2D> Colliders()
        {
            var l = new List<Collider2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>()) if (c.Live) l.Add(c);
            return l;
        }

        internal static bool Overlaps(Collider2D a, Collider2D b)
        {
            var ca = a as CircleCollider2D; var cb = b as CircleCollider2D;
            if (ca != null && cb != null) { float r = ca.R + cb.R; return (ca.Center - cb.Center).sqrMagnitude <= r * r; }
            if (ca != null || cb != null)
            {
                var c = ca ?? cb; var o = ca != null ? b : a; var oc = o.Center; var oh = o.Half; var p = c.Center;
                var q = new Vector2(Mathf.Clamp(p.x, oc.x - oh.x, oc.x + oh.x), Mathf.Clamp(p.y, oc.y - oh.y, oc.y + oh.y));
                return (q - p).sqrMagnitude <= c.R * c.R;
            }
            Vector2 d = a.Center - b.Center, h = a.Half + b.Half;
            return Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y;
        }

        static void Step()
        {
            float dt = Time.deltaTime; List<Collider2D> solid = null;
            foreach (var rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!rb || !rb.simulated || !rb.gameObject.activeInHierarchy || rb.bodyType == RigidbodyType2D.Static) { if (rb) rb.force = Vector2.zero; continue; }
                if (rb.moveTo.HasValue) { rb.position = rb.moveTo.Value; rb.moveTo = null; }
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                {
                    rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
                    if (!rb.freezeRotation) rb.angularVelocity += rb.torque / rb.mass * Mathf.Rad2Deg * dt;
                }
                rb.force = Vector2.zero; rb.torque = 0f;
                if (dt <= 0f) continue;
                var t = rb.transform;
                for (int i = 0; i < 2; i++) { var d = Vector2.zero; d[i] = Blocked(rb, i, rb.velocity[i] * dt, ref solid); t.position += (Vector3)d; }
                if (!rb.freezeRotation && rb.angularVelocity != 0f) rb.rotation += rb.angularVelocity * dt;
            }
            Contacts();
        }

        // A dynamic body moved along one axis stops where its solid (non-trigger) colliders would enter another solid
        // collider (a circle by the box around it) and loses its speed along that axis; ones it already overlaps don't hold it.
        static float Blocked(Rigidbody2D rb, int i, float move, ref List<Collider2D> solid)
        {
            if (move == 0f || rb.bodyType != RigidbodyType2D.Dynamic) return move;
            if (solid == null) solid = Colliders().FindAll(c => !c.isTrigger);
            const float slack = 1e-4f; int j = 1 - i; float dir = Math.Sign(move), left = Math.Abs(move);
            foreach (var a in solid)
            {
                if (a.attachedRigidbody != rb) continue;
                foreach (var b in solid)
                {
                    if (b.attachedRigidbody == rb) continue;
                    Vector2 ac = a.Center, ah = a.Half, bc = b.Center, bh = b.Half;
                    float gap = (bc[i] - ac[i]) * dir - ah[i] - bh[i];
                    // For this test a circle is treated as its bounding box, so only the overlap
                    // on the other axis and the gap along the move decide the block.
                    if (Math.Abs(ac[j] - bc[j]) >= ah[j] + bh[j] - slack || gap < -slack || gap >= left) continue;
                    left = Math.Max(gap, 0f); rb.velocity[i] = 0f;
                }
            }
            return left * dir;
        }

        static void Contacts()
        {
            var cols = Colliders();
            var bodies = new Rigidbody2D[cols.Count];
            for (int i = 0; i < cols.Count; i++) { var r = cols[i].attachedRigidbody; bodies[i] = r != null && r.bodyType != RigidbodyType2D.Static ? r : null; }
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < cols.Count; i++)
            {
                Rigidbody2D ra = bodies[i];
                if (ra == null || !ra.simulated) continue;
                for (int j = 0; j < cols.Count; j++)
                {
                    Rigidbody2D rb = bodies[j];
                    if (rb == ra || rb != null && (j < i || !rb.simulated)) continue;
                    Collider2D a = cols[i], b = cols[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && ra.bodyType != RigidbodyType2D.Dynamic && !(rb != null && rb.bodyType == RigidbodyType2D.Dynamic)) continue;
                    if (Overlaps(a, b)) now[(a, b)] = trigger;
                }
            }
            foreach (var kv in now)
                if (!touching.ContainsKey(kv.Key)) Send(kv.Key.Item1, kv.Key.Item2, kv.Value, "Enter");
            foreach (var kv in new List<KeyValuePair<(Collider2D, Collider2D), bool>>(touching))
                if (!now.ContainsKey(kv.Key)) Send(kv.Key.Item1, kv.Key.Item2, kv.Value, "Exit");
            touching.Clear();
            foreach (var kv in now) touching[kv.Key] = kv.Value;
        }

        static void Send(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            if (trigger)
            {
                if (a && a.gameObject.activeInHierarchy) a.gameObject.SendMessage("OnTrigger" + phase + "2D", b, SendMessageOptions.DontRequireReceiver);
                if (b && b.gameObject.activeInHierarchy) b.gameObject.SendMessage("OnTrigger" + phase + "2D", a, SendMessageOptions.DontRequireReceiver);
                return;
            }
            Rigidbody2D ra = a ? a.attachedRigidbody : null, rb = b ? b.attachedRigidbody : null;
            Vector2 va = ra != null ? ra.velocity : Vector2.zero, vb = rb != null ? rb.velocity : Vector2.zero;
            if (a && a.gameObject.activeInHierarchy) a.gameObject.SendMessage("OnCollision" + phase + "2D", new Collision2D { collider = b, otherCollider = a, rigidbody = rb, otherRigidbody = ra, relativeVelocity = vb - va }, SendMessageOptions.DontRequireReceiver);
            if (b && b.gameObject.activeInHierarchy) b.gameObject.SendMessage("OnCollision" + phase + "2D", new Collision2D { collider = a, otherCollider = b, rigidbody = ra, otherRigidbody = rb, relativeVelocity = va - vb }, SendMessageOptions.DontRequireReceiver);
        }

        static bool InMask(Collider2D c, int mask) => (mask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D(); float bestT = float.MaxValue; var d = direction.normalized;
            if (d == Vector2.zero) return best;
            foreach (var c in Colliders())
            {
                if (!InMask(c, layerMask)) continue;
                if (c.Contains(origin) && !queriesStartInColliders) continue;
                float t = c.Ray(origin, d, distance);
                if (t < 0f || t >= bestT) continue;
                bestT = t; var p = origin + d * t;
                // On a box or edge collider the normal is the reversed ray direction, whichever
                // face is hit. Unity gives the surface normal at the hit point.
                best = new RaycastHit2D { collider = c, point = p, distance = t, fraction = float.IsInfinity(distance) ? 0f : t / distance, normal = t == 0f ? Vector2.zero : (c is CircleCollider2D ? (p - c.Center).normalized : -d) };
            }
            return best;
        }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end) => Linecast(start, end, DefaultRaycastLayers);
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) => Raycast(start, end - start, (end - start).magnitude, layerMask);
        public static Collider2D OverlapPoint(Vector2 point) => OverlapPoint(point, DefaultRaycastLayers);
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) { foreach (var c in Colliders()) if (InMask(c, layerMask) && c.Contains(point)) return c; return null; }
    }
}
