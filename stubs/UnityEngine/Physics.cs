// Stand-in for the engine's physics: box colliders, character controller, rigidbody, raycasts and trigger/collision messages. Own code; enough for the game's scripts.
// Moving boxes (controller, rigidbody) are their world axis-aligned boxes, stopped exactly by the others' oriented boxes; CheckBox and triggers use axis-aligned boxes.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [System.Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct LayerMask
    {
        [SerializeField] private int m_Mask;
        /// <summary>
        /// Layer names come from this fixed table, whereas Unity reads them from the project's Tags
        /// and Layers settings, so a name not listed here gives -1 even if the project defines it.
        /// </summary>
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Terrain", "Buildings", "AdditionalGeometry" };

        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator LayerMask(int intVal) { LayerMask m = default; m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            if (layerName == null) return -1;
            for (int i = 0; i < s_Names.Length; i++)
                if (s_Names[i] == layerName) return i;
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            if (layerNames == null) return 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get; internal set; }
        public Transform transform { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
    }

    internal struct PhysBox
    {
        public Vector3 min, max;
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        [SerializeField] private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal abstract void GetLocalBox(out Vector3 center, out Vector3 size);

        internal virtual PhysBox WorldBox()
        {
            GetLocalBox(out Vector3 c, out Vector3 s);
            Vector3 h = s * 0.5f;
            Transform t = transform;
            PhysBox b = new PhysBox { min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity), max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity) };
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = t.TransformPoint(new Vector3(c.x + ((i & 1) == 0 ? -h.x : h.x), c.y + ((i & 2) == 0 ? -h.y : h.y), c.z + ((i & 4) == 0 ? -h.z : h.z)));
                b.min = Vector3.Min(b.min, p);
                b.max = Vector3.Max(b.max, p);
            }
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void GetLocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float height = 2f;
        public float radius = 0.5f;

        public CollisionFlags collisionFlags { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override void GetLocalBox(out Vector3 c, out Vector3 s) { c = center; s = new Vector3(2f * radius, height, 2f * radius); }

        /// <summary>Upright whatever the transform's rotation, as the engine's capsule is.</summary>
        internal override PhysBox WorldBox()
        {
            Vector3 c = transform.position + center, h = new Vector3(radius, height * 0.5f, radius);
            return new PhysBox { min = c - h, max = c + h };
        }

        /// <summary>
        /// The box moves one axis at a time, x then z then y, and each axis stops Skin short of the
        /// nearest blocker. Unity instead sweeps a capsule and slides along surfaces, using skin
        /// width, step offset and slope limit, none of which exist here. A disabled controller gets
        /// no blockers and moves the full motion.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            Transform t = transform;
            Vector3 start = t.position;
            CollisionFlags flags = CollisionFlags.None;
            List<Collider> blockers = enabled ? Physics.Blockers(this, t) : new List<Collider>();
            int[] axes = { 0, 2, 1 };
            foreach (int axis in axes)
            {
                float m = motion[axis];
                if (m == 0f) continue;
                Vector3 delta = Vector3.zero;
                delta[axis] = m;
                PhysBox box = WorldBox();
                float dist = Mathf.Abs(m);
                bool blocked = false;
                foreach (Collider c in blockers)
                {
                    if (!Physics.Usable(c)) continue;
                    float toi = Physics.Block(box, delta, c);
                    if (toi < 0f) continue;
                    blocked = true;
                    dist = Mathf.Min(dist, Mathf.Max(0f, Mathf.Abs(m) * toi - Physics.Skin));
                }
                Vector3 step = Vector3.zero;
                step[axis] = m > 0f ? dist : -dist;
                t.position = t.position + step;
                if (blocked) flags |= axis != 1 ? CollisionFlags.Sides : (m < 0f ? CollisionFlags.Below : CollisionFlags.Above);
            }
            collisionFlags = flags;
            velocity = Time.deltaTime > 0f ? (t.position - start) / Time.deltaTime : Vector3.zero;
            return flags;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic = false;

        /// <summary>
        /// Velocity changes at once, as an impulse of force times fixedDeltaTime over mass. In
        /// Unity, the default force mode applies the force during the next physics step, so
        /// velocity read right after the call is unchanged there.
        /// </summary>
        public void AddForce(Vector3 force)
        {
            velocity += force * Time.fixedDeltaTime / (mass > 0f ? mass : 1f);
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        internal const float Skin = 1e-4f;
        internal const float Eps = 1e-4f;

        static HashSet<(Object, Object)> s_PrevTriggers = new HashSet<(Object, Object)>(new PairComparer());
        static HashSet<(Object, Object)> s_PrevContacts = new HashSet<(Object, Object)>(new PairComparer());

        sealed class PairComparer : IEqualityComparer<(Object, Object)>
        {
            public bool Equals((Object, Object) x, (Object, Object) y) =>
                (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2)) || (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
            public int GetHashCode((Object, Object) p) => RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
        }

        internal static void Reset()
        {
            s_PrevTriggers.Clear();
            s_PrevContacts.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        internal static bool Usable(Collider c) => c != null && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy;

        internal static bool Overlaps(PhysBox a, PhysBox b)
        {
            for (int i = 0; i < 3; i++)
                if (a.min[i] >= b.max[i] - Eps || b.min[i] >= a.max[i] - Eps) return false;
            return true;
        }

        // Time of impact in [0,1] of box a moved by delta against static box b, or -1 for none.
        internal static float Sweep(PhysBox a, Vector3 delta, PhysBox b)
        {
            if (delta.sqrMagnitude == 0f) return -1f;
            float tEntry = float.NegativeInfinity, tExit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float lo = b.min[i] - a.max[i], hi = b.max[i] - a.min[i], d = delta[i];
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (lo + Eps >= 0f || hi - Eps <= 0f) return -1f;
                    continue;
                }
                float t1 = lo / d, t2 = hi / d;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tEntry) tEntry = t1;
                if (t2 < tExit) tExit = t2;
            }
            if (tEntry > 1f || tEntry >= tExit) return -1f;
            float t = Mathf.Max(tEntry, 0f);
            if ((tExit - t) * delta.magnitude <= Eps) return -1f;
            return t;
        }

        // Fraction of delta that box a can move before it enters c's oriented box, or -1 when the move is free or a already overlaps
        // it (deeper than Eps): the swept world boxes as quick reject, then the separating-axis depth, bisected 12 times to the contact.
        internal static float Block(PhysBox a, Vector3 delta, Collider c)
        {
            float lo = Sweep(a, delta, c.WorldBox()), hi = 1f;
            if (lo < 0f) return -1f;
            Transform t = c.transform;
            c.GetLocalBox(out Vector3 lc, out Vector3 size);
            Vector3 o = t.TransformPoint(lc);
            var u = new Vector3[3];
            for (int i = 0; i < 3; i++)
            {
                Vector3 e = Vector3.zero;
                e[i] = size[i] * 0.5f;
                u[i] = t.TransformPoint(lc + e) - o;
            }
            float d0 = Depth(a, Vector3.zero, o, u), lim = Mathf.Max(d0, 0f);
            if (d0 > Eps || Depth(a, delta, o, u) <= lim) return -1f;
            for (int k = 0; k < 12; k++)
            {
                float mid = (lo + hi) * 0.5f;
                if (Depth(a, delta * mid, o, u) > lim) hi = mid;
                else lo = mid;
            }
            return lo;
        }

        // Separating-axis depth of box a moved by off in the box at o with half-edge vectors u (negative: apart), over 15 axes:
        // the world axes, the box's face normals and the 9 cross products of their edges.
        static float Depth(PhysBox a, Vector3 off, Vector3 o, Vector3[] u)
        {
            Vector3 h = (a.max - a.min) * 0.5f, d = o - (a.min + a.max) * 0.5f - off;
            float depth = float.PositiveInfinity;
            for (int i = 0; i < 15; i++)
            {
                Vector3 e = Vector3.zero;
                if (i < 3 || i >= 6) e[i < 3 ? i : (i - 6) / 3] = 1f;
                Vector3 l = i < 3 ? e : i < 6 ? Vector3.Cross(u[(i + 1) % 3].normalized, u[(i + 2) % 3].normalized) : Vector3.Cross(e, u[i % 3].normalized);
                float len = l.magnitude;
                if (len < 1e-6f) continue;
                l /= len;
                float r = h.x * Mathf.Abs(l.x) + h.y * Mathf.Abs(l.y) + h.z * Mathf.Abs(l.z);
                for (int j = 0; j < 3; j++) r += Mathf.Abs(Vector3.Dot(u[j], l));
                depth = Mathf.Min(depth, r - Mathf.Abs(Vector3.Dot(d, l)));
            }
            return depth;
        }

        internal static List<Collider> Blockers(Collider self, Transform root)
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (Usable(c) && !c.isTrigger && !ReferenceEquals(c, self) && !c.transform.IsChildOf(root)) list.Add(c);
            return list;
        }

        static bool RayBox(Collider c, Vector3 origin, Vector3 dir, out RaycastHit hit)
        {
            hit = default;
            Transform t = c.transform;
            c.GetLocalBox(out Vector3 ctr, out Vector3 size);
            Vector3 bmin = ctr - size * 0.5f, bmax = ctr + size * 0.5f;
            Vector3 o = t.InverseTransformPoint(origin);
            Vector3 d = t.InverseTransformPoint(origin + dir) - o;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < bmin[i] || o[i] > bmax[i]) return false;
                    continue;
                }
                float t1 = (bmin[i] - o[i]) / d[i], t2 = (bmax[i] - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tNear) { tNear = t1; axis = i; }
                if (t2 < tFar) tFar = t2;
            }
            if (axis < 0 || tNear > tFar || tNear < 0f) return false;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0f ? -1f : 1f;
            Vector3 wp = t.TransformPoint(o + d * tNear);
            hit.collider = c;
            hit.point = wp;
            hit.distance = Vector3.Distance(origin, wp);
            hit.normal = (t.rotation * n).normalized;
            return true;
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f) return hits;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!Usable(c) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (RayBox(c, origin, dir, out RaycastHit h) && h.distance <= maxDistance) hits.Add(h);
            }
            return hits;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (RaycastHit h in Cast(origin, direction, maxDistance, layerMask))
                if (!found || h.distance < hitInfo.distance) { hitInfo = h; found = true; }
            return found;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) => RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) => RaycastAll(origin, direction, maxDistance, DefaultRaycastLayers);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Cast(origin, direction, maxDistance, layerMask).ToArray();

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            PhysBox q = new PhysBox { min = center, max = center };
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = center + orientation * new Vector3((i & 1) == 0 ? -halfExtents.x : halfExtents.x, (i & 2) == 0 ? -halfExtents.y : halfExtents.y, (i & 4) == 0 ? -halfExtents.z : halfExtents.z);
                q.min = Vector3.Min(q.min, p);
                q.max = Vector3.Max(q.max, p);
            }
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!Usable(c) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                if (Overlaps(q, c.WorldBox())) return true;
            }
            return false;
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var contacts = new HashSet<(Object, Object)>(new PairComparer());
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (rb == null || rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                Vector3 delta = rb.velocity * dt;
                Transform t = rb.transform;
                Collider own = null;
                foreach (Collider c in rb.GetComponents<Collider>())
                    if (c != null && c.enabled && !c.isTrigger) { own = c; break; }
                if (own == null) { t.position = t.position + delta; continue; }
                PhysBox box = own.WorldBox();
                float best = 2f;
                Collider hitCol = null;
                foreach (Collider c in Blockers(own, t))
                {
                    float toi = Block(box, delta, c);
                    if (toi >= 0f && toi < best) { best = toi; hitCol = c; }
                }
                if (hitCol == null) { t.position = t.position + delta; continue; }
                float len = delta.magnitude;
                t.position = t.position + delta.normalized * Mathf.Max(0f, len * best - Skin);
                Rigidbody other = hitCol.attachedRigidbody;
                Vector3 rel = rb.velocity - (other != null ? other.velocity : Vector3.zero);
                // The body stops dead along the whole move, with no bounce, friction or sliding,
                // unlike Unity's contact resolution.
                rb.velocity = Vector3.zero;
                contacts.Add((rb, hitCol));
                // Only the rigidbody's own object gets OnCollisionEnter here, while Unity also
                // sends it to the other object; no OnCollisionStay or OnCollisionExit is ever
                // sent.
                if (!s_PrevContacts.Contains((rb, hitCol)))
                    rb.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = hitCol, gameObject = hitCol.gameObject, transform = hitCol.transform, relativeVelocity = rel });
            }
            s_PrevContacts = contacts;

            var all = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (Usable(c)) all.Add(c);
            var boxes = new PhysBox[all.Count];
            for (int i = 0; i < all.Count; i++) boxes[i] = all[i].WorldBox();
            var current = new List<(Object, Object)>();
            var currentSet = new HashSet<(Object, Object)>(new PairComparer());
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Unity raises trigger messages only when one side of the pair has a Rigidbody
                    // or CharacterController; here any trigger overlapping any other usable
                    // collider counts.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (ReferenceEquals(a.gameObject, b.gameObject) || !Overlaps(boxes[i], boxes[j])) continue;
                    if (currentSet.Add((a, b))) current.Add((a, b));
                }
            var entered = new List<(Object, Object)>();
            foreach (var p in current)
                if (!s_PrevTriggers.Contains(p)) entered.Add(p);
            var exited = new List<(Object, Object)>();
            foreach (var p in s_PrevTriggers)
                if (!currentSet.Contains(p)) exited.Add(p);
            s_PrevTriggers = currentSet;

            foreach (var p in entered) SendPair("OnTriggerEnter", p);
            foreach (var p in current) SendPair("OnTriggerStay", p);
            foreach (var p in exited) SendPair("OnTriggerExit", p);
        }

        static void SendPair(string message, (Object, Object) p)
        {
            Collider a = (Collider)p.Item1, b = (Collider)p.Item2;
            Send(a, message, b);
            Send(b, message, a);
        }

        static void Send(Collider receiver, string message, Collider other)
        {
            if (ReferenceEquals(receiver, null)) return;
            GameObject go = receiver.gameObject;
            if (go == null || !go.activeInHierarchy) return;
            go.SendMessage(message, other);
        }
    }
}
