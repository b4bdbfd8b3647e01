// Stand-in for Unity's physics and navigation, plain: rigidbodies integrate velocity, gravity, drag
// and forces; overlapping colliders (a box as its world bounds, a sphere) raise trigger or collision
// messages and push dynamic bodies apart; a NavMeshAgent walks straight to its destination.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Collider : Component
    {
        [SerializeField] bool m_IsTrigger, m_Enabled = true;
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }
        internal virtual (Vector3 min, Vector3 max) Bounds() => (transform.position, transform.position);
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center, m_Size = Vector3.one;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }

        internal override (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 c = transform.TransformPoint(m_Center), h = Vector3.Scale(m_Size, transform.lossyScale) / 2;
            Quaternion q = transform.rotation;
            Vector3 ax = q * new Vector3(h.x, 0, 0), ay = q * new Vector3(0, h.y, 0), az = q * new Vector3(0, 0, h.z);
            var e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
            return (c - e, c + e);
        }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;
        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }
        internal float WorldRadius { get { var s = transform.lossyScale; return m_Radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
        internal override (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 c = transform.TransformPoint(m_Center), r = Vector3.one * WorldRadius;
            return (c - r, c + r);
        }
    }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1, m_Drag;
        [SerializeField] bool m_UseGravity = true, m_IsKinematic;
        internal float mass { get => m_Mass; set => m_Mass = value; }
        internal float drag { get => m_Drag; set => m_Drag = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public Vector3 velocity { get; set; }
        internal Vector3 force;

        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) => force += f;

        /// <summary>A force (ForceMode.Force, Unity's default) away from the centre, falling off linearly to zero at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 d = transform.position - explosionPosition;
            float dist = d.magnitude;
            if (explosionRadius > 0 && dist > explosionRadius) return;
            float k = explosionRadius > 0 ? 1 - dist / explosionRadius : 1;
            AddForce((dist < 1e-4f ? Vector3.up : d / dist) * explosionForce * k);
        }
    }

    public static class Physics
    {
        internal static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const float sleepSpeed = 0.05f;
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        internal static void Reset() { ignored.Clear(); touching.Clear(); }

        internal static void Step(float dt)
        {
            if (dt <= 0) return;
            var objects = Engine.Objects.Where(g => g.activeInHierarchy).ToList();
            foreach (var rb in objects.SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
            {
                if (rb.isKinematic) { rb.force = Vector3.zero; continue; }
                Vector3 v = rb.velocity + rb.force / rb.mass * dt + (rb.useGravity ? gravity * dt : Vector3.zero);
                v *= Math.Max(0, 1 - rb.drag * dt);
                rb.force = Vector3.zero;
                rb.velocity = v;
                rb.transform.position += v * dt;
            }
            foreach (var agent in objects.SelectMany(g => g.components.OfType<AI.NavMeshAgent>()).ToList()) agent.Move(dt);

            var cols = objects.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled)
                .Select(c => (c, b: c.Bounds(), rb: c.attachedRigidbody)).OrderBy(x => x.b.min.x).ToList();
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count && cols[j].b.min.x <= cols[i].b.max.x; j++)
                {
                    var (a, ba, ra) = cols[i];
                    var (b, bb, rb) = cols[j];
                    if (ba.max.y < bb.min.y || bb.max.y < ba.min.y || ba.max.z < bb.min.z || bb.max.z < ba.min.z) continue;
                    if ((ra == null && rb == null) || ra == rb || ignored.Contains((a, b))) continue;
                    if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy || !a.enabled || !b.enabled) continue;
                    if (!Overlap(a, ba, b, bb, out Vector3 push)) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    var key = touching.ContainsKey((b, a)) ? (b, a) : (a, b);
                    now[key] = trigger;
                    bool stay = touching.ContainsKey(key);
                    if (!trigger) Separate(ra, rb, push);
                    if (trigger) { Tell(a, b, stay ? "OnTriggerStay" : "OnTriggerEnter", b); Tell(b, a, stay ? "OnTriggerStay" : "OnTriggerEnter", a); }
                    else { Tell(a, b, stay ? "OnCollisionStay" : "OnCollisionEnter", new Collision { gameObject = b.gameObject }); Tell(b, a, stay ? "OnCollisionStay" : "OnCollisionEnter", new Collision { gameObject = a.gameObject }); }
                }
            foreach (var gone in touching.Where(p => p.Value && !now.ContainsKey(p.Key)).Select(p => p.Key))
            {
                if (gone.Item1 != null && gone.Item2 != null) { Tell(gone.Item1, gone.Item2, "OnTriggerExit", gone.Item2); Tell(gone.Item2, gone.Item1, "OnTriggerExit", gone.Item1); }
            }
            touching = now;
            foreach (var rb in objects.SelectMany(g => g.components.OfType<Rigidbody>()))
                if (!rb.isKinematic && rb.velocity.magnitude < sleepSpeed) rb.velocity = Vector3.zero;
        }

        static void Tell(Collider self, Collider other, string message, object arg)
        {
            if (self == null || other == null || !self.gameObject.activeInHierarchy) return;
            Send(self.gameObject, message, arg);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) Send(body.gameObject, message, arg);
        }

        static void Send(GameObject go, string message, object arg)
        {
            var list = go.components;
            for (int i = 0; i < list.Count; i++)
                if (list[i] is MonoBehaviour mb && !mb.destroyed && mb.awoken)
                    Engine.Guard(() => Messages.Call(mb, message, arg));
        }

        /// <summary>push moves a out of b.</summary>
        static bool Overlap(Collider a, (Vector3 min, Vector3 max) ba, Collider b, (Vector3 min, Vector3 max) bb, out Vector3 push)
        {
            push = Vector3.zero;
            if (a is SphereCollider && b is SphereCollider)
            {
                Vector3 d = (ba.min + ba.max) / 2 - (bb.min + bb.max) / 2;
                float r = (ba.max.x - ba.min.x + bb.max.x - bb.min.x) / 2, m = d.magnitude;
                if (m >= r) return false;
                push = (m < 1e-4f ? Vector3.up : d / m) * (r - m);
                return true;
            }
            if (a is SphereCollider) return SphereBox(ba, bb, out push);
            if (b is SphereCollider) { bool hit = SphereBox(bb, ba, out push); push = -push; return hit; }
            float ox = Math.Min(ba.max.x, bb.max.x) - Math.Max(ba.min.x, bb.min.x);
            float oy = Math.Min(ba.max.y, bb.max.y) - Math.Max(ba.min.y, bb.min.y);
            float oz = Math.Min(ba.max.z, bb.max.z) - Math.Max(ba.min.z, bb.min.z);
            if (ox <= 0 || oy <= 0 || oz <= 0) return false;
            Vector3 ca = (ba.min + ba.max) / 2, cb = (bb.min + bb.max) / 2;
            if (ox <= oy && ox <= oz) push = new Vector3(ca.x < cb.x ? -ox : ox, 0, 0);
            else if (oy <= oz) push = new Vector3(0, ca.y < cb.y ? -oy : oy, 0);
            else push = new Vector3(0, 0, ca.z < cb.z ? -oz : oz);
            return true;
        }

        /// <summary>A sphere given by its bounds against a box.</summary>
        static bool SphereBox((Vector3 min, Vector3 max) s, (Vector3 min, Vector3 max) box, out Vector3 push)
        {
            Vector3 c = (s.min + s.max) / 2;
            var p = new Vector3(Mathf.Clamp(c.x, box.min.x, box.max.x), Mathf.Clamp(c.y, box.min.y, box.max.y), Mathf.Clamp(c.z, box.min.z, box.max.z));
            Vector3 d = c - p;
            float m = d.magnitude, r = (s.max.x - s.min.x) / 2;
            push = Vector3.zero;
            if (m >= r) return false;
            push = m < 1e-4f ? Vector3.up * r : d / m * (r - m);
            return true;
        }

        static void Separate(Rigidbody ra, Rigidbody rb, Vector3 push)
        {
            bool da = ra != null && !ra.isKinematic, db = rb != null && !rb.isKinematic;
            if (!da && !db) return;
            float share = da && db ? 0.5f : 1;
            Vector3 n = push.normalized;
            if (da) { ra.transform.position += push * share; ra.velocity = RemoveInward(ra.velocity, n); }
            if (db) { rb.transform.position -= push * share; rb.velocity = RemoveInward(rb.velocity, -n); }
        }

        static Vector3 RemoveInward(Vector3 v, Vector3 outward)
        {
            float d = Vector3.Dot(v, outward);
            return d < 0 ? v - outward * d : v;
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        [SerializeField] float m_Speed = 3.5f;
        Vector3? destination;
        float? height;
        public float speed { get => m_Speed; set => m_Speed = value; }
        public bool SetDestination(Vector3 target) { destination = target; return true; }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; height = newPosition.y; destination = null; return true; }

        internal void Move(float dt)
        {
            if (!enabled || destination == null) return;
            Vector3 p = transform.position, d = destination.Value - p;
            d.y = 0;
            float step = m_Speed * dt;
            p += d.magnitude <= step ? d : d.normalized * step;
            // The agent stays on the surface it was placed on.
            p.y = height ?? (height = p.y).Value;
            transform.position = p;
        }
    }
}
