// Stand-in for the Unity engine: 2D physics kept small (box/circle colliders, Rigidbody2D, Physics2D, Collision2D).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        // World-space point test (rotation is ignored).
        public bool OverlapPoint(Vector2 point)
        {
            return Contains(point);
        }

        internal Vector2 WorldCenter
        {
            get
            {
                Vector3 p = transform.position;
                Vector3 s = transform.lossyScale;
                return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y);
            }
        }

        internal Vector2 Scale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }

        // Half extents of the world-space bounding box.
        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }

        internal virtual bool Contains(Vector2 p) { return false; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 HalfSize
        {
            get { Vector2 s = Scale; return new Vector2(size.x * s.x * 0.5f, size.y * s.y * 0.5f); }
        }

        internal override bool Contains(Vector2 p)
        {
            Vector2 c = WorldCenter, h = HalfSize;
            return Mathf.Abs(p.x - c.x) <= h.x && Mathf.Abs(p.y - c.y) <= h.y;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius { get { Vector2 s = Scale; return radius * Mathf.Max(s.x, s.y); } }

        internal override Vector2 HalfSize { get { float r = WorldRadius; return new Vector2(r, r); } }

        internal override bool Contains(Vector2 p)
        {
            return Vector2.Distance(p, WorldCenter) <= WorldRadius;
        }
    }

    public class Collision2D
    {
        internal Collider2D m_collider;

        // The other object of the contact, as seen by the receiver.
        public Collider2D collider { get { return m_collider; } }
        public GameObject gameObject { get { return m_collider.gameObject; } }
        public Transform transform { get { return m_collider.transform; } }
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool isKinematic;
        /// <summary>
        /// Nothing in this stub reads this flag, because bodies here never rotate; in Unity it
        /// stops contacts from turning the body.
        /// </summary>
        public bool freezeRotation;

        [System.NonSerialized] internal Vector2 m_force;

        internal bool IsDynamic { get { return !isKinematic; } }

        // ForceMode2D.Force: applied over the next physics step.
        public void AddForce(Vector2 force)
        {
            m_force += force;
        }
    }

    public class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        // Enabled colliders on active scene objects.
        internal static List<Collider2D> AllColliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in Host.LiveObjects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (c.enabled) list.Add(c);
                }
            }
            return list;
        }

        // Contact pairs touching during the last step (enter messages are sent once per new pair).
        internal static HashSet<(Collider2D, Collider2D)> s_contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            gravity = new Vector2(0f, -9.81f);
            s_contacts.Clear();
        }

        internal static void Step(float dt)
        {
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (GameObject go in Host.LiveObjects)
            {
                if (go.activeInHierarchy) bodies.AddRange(go.GetComponents<Rigidbody2D>());
            }
            if (bodies.Count == 0)
            {
                s_contacts.Clear();
                return;
            }

            foreach (Rigidbody2D rb in bodies)
            {
                if (!rb.isKinematic)
                {
                    float m = rb.mass > 0f ? rb.mass : 1f;
                    rb.velocity += gravity * rb.gravityScale * dt + rb.m_force * (dt / m);
                }
                rb.m_force = Vector2.zero;
                rb.transform.position += (Vector3)(rb.velocity * dt);
            }

            List<Collider2D> cols = AllColliders();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D, bool)> entered = new List<(Collider2D, Collider2D, bool)>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null) continue;
                    if (ra == rb) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynA = ra != null && ra.IsDynamic, dynB = rb != null && rb.IsDynamic;
                    if (!trigger && !dynA && !dynB) continue;
                    if (!Overlaps(a, b)) continue;

                    var key = (a, b);
                    now.Add(key);
                    if (!s_contacts.Contains(key) && !s_contacts.Contains((b, a))) entered.Add((a, b, trigger));
                    if (!trigger) Separate(a, b, dynA ? ra : null, dynB ? rb : null);
                }
            }
            s_contacts = now;

            // Only enter messages are sent. Unlike Unity, there are no Stay or Exit messages for
            // triggers or collisions, and a pair that stops touching is simply left out of
            // s_contacts.
            foreach (var e in entered)
            {
                if (e.Item3)
                {
                    SendTo(e.Item1, "OnTriggerEnter2D", e.Item2);
                    SendTo(e.Item2, "OnTriggerEnter2D", e.Item1);
                }
                else
                {
                    SendTo(e.Item1, "OnCollisionEnter2D", new Collision2D { m_collider = e.Item2 });
                    SendTo(e.Item2, "OnCollisionEnter2D", new Collision2D { m_collider = e.Item1 });
                }
            }
        }

        // The message goes to the collider's object and, if elsewhere, to its rigidbody's object.
        static void SendTo(Collider2D c, string method, object arg)
        {
            if (c == null) return;
            GameObject go = c.gameObject;
            Host.Send(go, method, arg);
            Rigidbody2D rb = c.attachedRigidbody;
            if (rb != null && rb.gameObject != go) Host.Send(rb.gameObject, method, arg);
        }

        static bool Overlaps(Collider2D a, Collider2D b)
        {
            CircleCollider2D ca = a as CircleCollider2D, cb = b as CircleCollider2D;
            if (ca != null && cb != null)
                return Vector2.Distance(ca.WorldCenter, cb.WorldCenter) <= ca.WorldRadius + cb.WorldRadius;
            if (ca != null || cb != null)
            {
                CircleCollider2D c = ca != null ? ca : cb;
                Collider2D box = ca != null ? b : a;
                Vector2 bc = box.WorldCenter, h = box.HalfSize, p = c.WorldCenter;
                Vector2 closest = new Vector2(Mathf.Clamp(p.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(p.y, bc.y - h.y, bc.y + h.y));
                return Vector2.Distance(closest, p) <= c.WorldRadius;
            }
            Vector2 d = a.WorldCenter - b.WorldCenter, s = a.HalfSize + b.HalfSize;
            return Mathf.Abs(d.x) <= s.x && Mathf.Abs(d.y) <= s.y;
        }

        // Pushes the dynamic body (or both) out along the axis of least overlap of the bounding
        // boxes and removes the velocity component pointing into the other collider.
        static void Separate(Collider2D a, Collider2D b, Rigidbody2D dynA, Rigidbody2D dynB)
        {
            // For a circle, HalfSize is a square around its radius. A circle meeting a box corner
            // or another circle is therefore pushed out as if it were a box, whereas Unity
            // resolves against the true circle shape.
            Vector2 d = a.WorldCenter - b.WorldCenter, s = a.HalfSize + b.HalfSize;
            float px = s.x - Mathf.Abs(d.x), py = s.y - Mathf.Abs(d.y);
            Vector2 n = px < py ? new Vector2(d.x >= 0 ? 1 : -1, 0) : new Vector2(0, d.y >= 0 ? 1 : -1);
            float depth = Mathf.Max(0f, px < py ? px : py);
            float share = dynA != null && dynB != null ? 0.5f : 1f;
            if (dynA != null) Push(dynA, n, depth * share);
            if (dynB != null) Push(dynB, -n, depth * share);
        }

        // n points from the other collider towards the body.
        static void Push(Rigidbody2D body, Vector2 n, float depth)
        {
            body.transform.position += (Vector3)(n * depth);
            Vector2 v = body.velocity;
            float into = v.x * n.x + v.y * n.y;
            if (into < 0) body.velocity = v - n * into;
        }
    }
}
