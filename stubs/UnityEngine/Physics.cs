// Plain stand-in for the Unity engine (renders nothing): colliders, rigidbodies and ray casts, without a
// physics solver. Colliders report world axis-aligned bounds; each fixed step, pairs of enabled colliders
// of active objects whose bounds begin to overlap, where one side has a Rigidbody or either is a trigger,
// get OnTriggerEnter (either is a trigger) or OnCollisionEnter, and OnTriggerExit/OnCollisionExit when they
// part; 2D trigger colliders likewise with OnTriggerEnter2D/OnTriggerExit2D. Rigidbody values are only held:
// movement is the game's own.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Step takes the bounds of each enabled collider once and keys every overlapping pair by the
    /// two instance IDs. It compares that set with s_Contacts from the previous step to find the
    /// pairs that ended or began. Continuing pairs keep their earlier entry, and Exit messages go
    /// out before Enter ones.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal Rigidbody AttachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_Parent)
                {
                    Rigidbody rb = t.m_GameObject.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>The axis-aligned box around the corners of a local box, in world space.</summary>
        internal Bounds WorldBox(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            Vector3 h = size * 0.5f;
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 c = t.TransformPoint(new Vector3(center.x + ((i & 1) == 0 ? -h.x : h.x),
                    center.y + ((i & 2) == 0 ? -h.y : h.y), center.z + ((i & 4) == 0 ? -h.z : h.z)));
                min = new Vector3(Math.Min(min.x, c.x), Math.Min(min.y, c.y), Math.Min(min.z, c.z));
                max = new Vector3(Math.Max(max.x, c.x), Math.Max(max.y, c.y), Math.Max(max.z, c.z));
            }
            Bounds b = new Bounds();
            b.SetMinMax(min, max);
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return WorldBox(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, 2f * r, 2f * r));
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        internal virtual Bounds WorldBounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset { get; set; } = Vector2.zero;
        public Vector2 size { get; set; } = Vector2.one;

        internal override Bounds WorldBounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public Vector2 offset { get; set; } = Vector2.zero;
        public float radius { get; set; } = 0.5f;

        internal override Bounds WorldBounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
                return new Bounds(transform.TransformPoint(offset), new Vector3(2f * r, 2f * r, 0f));
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }
    }

    public class Collision
    {
        internal Collider m_Collider;

        public Collider collider { get { return m_Collider; } }

        public GameObject gameObject
        {
            get { Rigidbody rb = m_Collider.AttachedRigidbody; return rb != null ? rb.gameObject : m_Collider.gameObject; }
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        internal float m_Distance;

        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Vector3 point { get { return m_Point; } }
        public float distance { get { return m_Distance; } }
    }

    public static class Physics
    {
        sealed class Contact
        {
            public Component A, B;
            public bool Trigger, TwoD;
        }

        static readonly Dictionary<(int, int), Contact> s_Contacts = new Dictionary<(int, int), Contact>();

        internal static void Reset() { s_Contacts.Clear(); }

        static List<Collider> ActiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (Object o in EngineHost.FindObjects(typeof(Collider)))
                if (((Collider)o).enabled) list.Add((Collider)o);
            return list;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Collider c in ActiveColliders())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                float d;
                // Hits are tested against the world axis-aligned bounds, so spheres and rotated
                // boxes are hit at their bounding box, while Unity tests the collider's true
                // shape.
                if (!RayHitsBox(ray, c.bounds, out d) || d > maxDistance || d >= best) continue;
                best = d;
                hitInfo = new RaycastHit { m_Collider = c, m_Distance = d, m_Point = ray.GetPoint(d) };
            }
            return hitInfo.m_Collider != null;
        }

        /// <summary>Slab test; a ray that starts inside the box does not hit it, as in the engine.</summary>
        static bool RayHitsBox(Ray ray, Bounds b, out float distance)
        {
            distance = 0f;
            Vector3 o = ray.origin, d = ray.direction, min = b.min, max = b.max;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return false;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmin < 0f) return false;
            distance = tmin;
            return true;
        }

        static bool Overlap(Bounds a, Bounds b, bool twoD)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            bool xy = amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y;
            return twoD ? xy : xy && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        /// <summary>One fixed step: trigger and collision messages for pairs that begin or end to overlap.</summary>
        internal static void Step()
        {
            Dictionary<(int, int), Contact> now = new Dictionary<(int, int), Contact>();

            List<Collider> cols = ActiveColliders();
            Bounds[] bounds = new Bounds[cols.Count];
            bool[] hasBody = new bool[cols.Count];
            for (int i = 0; i < cols.Count; i++) { bounds[i] = cols[i].bounds; hasBody[i] = cols[i].AttachedRigidbody != null; }
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // Colliders on different objects under one Rigidbody still form pairs here,
                    // while in Unity the colliders of one Rigidbody never touch each other.
                    if (a.gameObject == b.gameObject) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    // Trigger pairs need no Rigidbody here, and a kinematic one counts for
                    // collisions. Unity needs a Rigidbody on one side for trigger messages and a
                    // non-kinematic one for collision messages.
                    if (!(trigger || hasBody[i] || hasBody[j]) || !Overlap(bounds[i], bounds[j], false)) continue;
                    now[Key(a, b)] = new Contact { A = a, B = b, Trigger = trigger };
                }

            List<Collider2D> cols2 = new List<Collider2D>();
            foreach (Object o in EngineHost.FindObjects(typeof(Collider2D)))
                if (((Collider2D)o).enabled) cols2.Add((Collider2D)o);
            // No Rigidbody2D is required here, while Unity sends 2D trigger messages only when one
            // side has a Rigidbody2D.
            for (int i = 0; i < cols2.Count; i++)
                for (int j = i + 1; j < cols2.Count; j++)
                {
                    Collider2D a = cols2[i], b = cols2[j];
                    if (a.gameObject == b.gameObject) continue;
                    // only the 2D trigger messages exist in the game's code
                    if (!(a.isTrigger || b.isTrigger) || !Overlap(a.WorldBounds, b.WorldBounds, true)) continue;
                    now[Key(a, b)] = new Contact { A = a, B = b, Trigger = true, TwoD = true };
                }

            List<Contact> ended = new List<Contact>();
            foreach (KeyValuePair<(int, int), Contact> kv in s_Contacts)
                if (!now.ContainsKey(kv.Key)) ended.Add(kv.Value);
            List<Contact> begun = new List<Contact>();
            foreach (KeyValuePair<(int, int), Contact> kv in now)
            {
                Contact old;
                if (s_Contacts.TryGetValue(kv.Key, out old)) now[kv.Key] = old;
                else begun.Add(kv.Value);
            }
            s_Contacts.Clear();
            foreach (KeyValuePair<(int, int), Contact> kv in now) s_Contacts.Add(kv.Key, kv.Value);

            foreach (Contact c in ended)
                if (c.A && c.B && c.A.gameObject.activeInHierarchy && c.B.gameObject.activeInHierarchy) Notify(c, "Exit");
            // No Stay messages are sent, while Unity sends OnTriggerStay and OnCollisionStay every
            // fixed step while a pair overlaps.
            foreach (Contact c in begun) Notify(c, "Enter");
        }

        static (int, int) Key(Object a, Object b) { return (a.GetInstanceID(), b.GetInstanceID()); }

        static void Notify(Contact c, string phase)
        {
            if (c.TwoD)
            {
                Send2D((Collider2D)c.A, "OnTrigger" + phase + "2D", c.B);
                Send2D((Collider2D)c.B, "OnTrigger" + phase + "2D", c.A);
                return;
            }
            Collider a = (Collider)c.A, b = (Collider)c.B;
            if (c.Trigger)
            {
                SendTo(a, "OnTrigger" + phase, b);
                SendTo(b, "OnTrigger" + phase, a);
            }
            else
            {
                SendTo(a, "OnCollision" + phase, new Collision { m_Collider = b });
                SendTo(b, "OnCollision" + phase, new Collision { m_Collider = a });
            }
        }

        static void SendTo(Collider receiver, string message, object arg)
        {
            if (!receiver) return;
            GameObject go = receiver.gameObject;
            EngineHost.SendToObject(go, message, arg);
            Rigidbody rb = receiver.AttachedRigidbody;
            if (rb != null && rb.gameObject != go) EngineHost.SendToObject(rb.gameObject, message, arg);
        }

        static void Send2D(Collider2D receiver, string message, object arg)
        {
            if (receiver) EngineHost.SendToObject(receiver.gameObject, message, arg);
        }
    }
}
