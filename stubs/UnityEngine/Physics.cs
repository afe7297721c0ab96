// Stand-in for the Unity engine: plain physics (rigidbodies moved by velocity, colliders as world-space boxes, raycasts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.par)
                {
                    Rigidbody r = t.go.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        // Local box (center, size) before the transform.
        internal virtual void localBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.one; }

        // World-space axis-aligned box around the transformed local box.
        public Bounds bounds
        {
            get
            {
                Vector3 c, s;
                localBox(out c, out s);
                Transform t = transform;
                Vector3 h = s * 0.5f;
                Vector3 mn = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), mx = -mn;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = t.TransformPoint(c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                    mn = Vector3.Min(mn, p);
                    mx = Vector3.Max(mx, p);
                }
                Bounds b = new Bounds();
                b.SetMinMax(mn, mx);
                return b;
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            float d;
            Vector3 n;
            // Raycasts test the collider's world-space axis-aligned bounds, so a rotated box is
            // hit as the larger box around it, while Unity tests the collider's exact shape.
            if (!Physics.usable(this) || !Physics.rayBox(ray, bounds, 0f, out d, out n) || d > distance) return false;
            hitInfo = new RaycastHit(this, ray.GetPoint(d), n, d);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override void localBox(out Vector3 c, out Vector3 s) { c = center; s = size; }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        /// <summary>
        /// The sphere is handled as the cube around it, so raycasts and contacts reach that cube's
        /// corners, which a Unity sphere collider does not fill.
        /// </summary>
        internal override void localBox(out Vector3 c, out Vector3 s) { c = center; s = Vector3.one * (radius * 2f); }
    }

    /// <summary>
    /// Bodies here have no mass, drag or gravity and move only by their velocities in step, whereas
    /// a Unity rigidbody falls under gravity by default.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        // radians a second about the axis, as Unity's
        public Vector3 angularVelocity;
    }

    public struct RaycastHit
    {
        Collider col;
        Vector3 p, n;
        float d;
        internal RaycastHit(Collider c, Vector3 point, Vector3 normal, float distance) { col = c; p = point; n = normal; d = distance; }
        public Collider collider { get { return col; } }
        public Transform transform { get { return col == null ? null : col.transform; } }
        public Rigidbody rigidbody { get { return col == null ? null : col.attachedRigidbody; } }
        public Vector3 point { get { return p; } set { p = value; } }
        public Vector3 normal { get { return n; } set { n = value; } }
        public float distance { get { return d; } set { d = value; } }
    }

    public struct ContactPoint
    {
        internal Vector3 p, n;
        internal Collider self, other;
        public Vector3 point { get { return p; } }
        public Vector3 normal { get { return n; } }
        public Collider thisCollider { get { return self; } }
        public Collider otherCollider { get { return other; } }
    }

    public class Collision
    {
        internal Collider col;
        internal ContactPoint[] pts;
        internal Vector3 relVel;
        public Collider collider { get { return col; } }
        public ContactPoint[] contacts { get { return pts; } }
        public GameObject gameObject { get { return col == null ? null : col.gameObject; } }
        public Transform transform { get { return col == null ? null : col.transform; } }
        public Rigidbody rigidbody { get { return col == null ? null : col.attachedRigidbody; } }
        public Vector3 relativeVelocity { get { return relVel; } }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            int l;
            return layerName != null && EngineLoop.layers.TryGetValue(layerName, out l) ? l : -1;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        const float skin = 0.01f;
        static HashSet<KeyValuePair<Collider, Collider>> ignored = new HashSet<KeyValuePair<Collider, Collider>>();
        static bool[,] layerIgnored = new bool[32, 32];
        // touching pairs of the last step: (body collider, other collider) -> contact for the body side
        static Dictionary<KeyValuePair<Collider, Collider>, ContactPoint> touching = new Dictionary<KeyValuePair<Collider, Collider>, ContactPoint>();

        internal static void reset() { ignored.Clear(); touching.Clear(); layerIgnored = new bool[32, 32]; }

        public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            if (ignore) { ignored.Add(new KeyValuePair<Collider, Collider>(collider1, collider2)); ignored.Add(new KeyValuePair<Collider, Collider>(collider2, collider1)); }
            else { ignored.Remove(new KeyValuePair<Collider, Collider>(collider1, collider2)); ignored.Remove(new KeyValuePair<Collider, Collider>(collider2, collider1)); }
        }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { layerIgnored[layer1, layer2] = ignore; layerIgnored[layer2, layer1] = ignore; }

        internal static bool usable(Collider c) { return c != null && c.enabled && c.go != null && EngineLoop.live(c.go); }

        static List<Collider> colliders()
        {
            List<Collider> l = new List<Collider>();
            foreach (GameObject g in EngineLoop.all)
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (Component c in g.comps)
                        if (c is Collider && !c.destroyed && ((Collider)c).enabled) l.Add((Collider)c);
            return l;
        }

        // ---- raycasts ----

        public static bool Raycast(Ray ray, float distance, int layerMask) { RaycastHit h; return cast(ray, 0f, out h, distance, layerMask); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return cast(ray, 0f, out hitInfo, distance, layerMask); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return cast(ray, 0f, out hitInfo, distance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return cast(ray, 0f, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, float distance) { RaycastHit h; return cast(ray, 0f, out h, distance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { RaycastHit h; return cast(new Ray(origin, direction), 0f, out h, distance, layerMask); }
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask) { return cast(ray, radius, out hitInfo, distance, layerMask); }
        public static bool SphereCast(Ray ray, float radius, float maxDistance, int layerMask) { RaycastHit h; return cast(ray, radius, out h, maxDistance, layerMask); }

        // A sphere cast is a ray cast against the boxes grown by the radius; colliders around the start are not hit.
        static bool cast(Ray ray, float radius, out RaycastHit hit, float distance, int layerMask)
        {
            hit = new RaycastHit();
            float best = distance;
            bool found = false;
            foreach (Collider c in colliders())
            {
                if ((layerMask & (1 << c.go.layer)) == 0) continue;
                float d;
                Vector3 n;
                // Growing the box by the radius along each axis also fills out its edges and
                // corners, so a sphere cast can hit sooner than Unity's, which sweeps a true
                // sphere.
                if (rayBox(ray, c.bounds, radius, out d, out n) && d <= best)
                {
                    best = d;
                    found = true;
                    hit = new RaycastHit(c, ray.GetPoint(d) - n * radius, n, d);
                }
            }
            return found;
        }

        internal static bool rayBox(Ray ray, Bounds b, float grow, out float dist, out Vector3 normal)
        {
            Vector3 mn = b.min - Vector3.one * grow, mx = b.max + Vector3.one * grow;
            Vector3 o = ray.origin, d = ray.direction;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            dist = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1E-9f)
                {
                    if (o[i] < mn[i] || o[i] > mx[i]) return false;
                    continue;
                }
                float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f) return false;   // no face ahead, or the ray starts inside
            dist = tmin;
            normal[axis] = sign;
            return true;
        }

        // ---- the fixed step ----

        internal static void step(float dt)
        {
            List<Collider> cols = colliders();
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (GameObject g in EngineLoop.all.ToArray())
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (Component c in g.comps)
                        if (c is Rigidbody && !c.destroyed) bodies.Add((Rigidbody)c);
            foreach (Rigidbody rb in bodies)
            {
                Transform t = rb.transform;
                t.position += rb.velocity * dt;
                float w = rb.angularVelocity.magnitude;
                if (w > 0f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.angularVelocity) * t.rotation;
            }

            Dictionary<Collider, Rigidbody> owner = new Dictionary<Collider, Rigidbody>();
            Dictionary<Collider, Bounds> still = new Dictionary<Collider, Bounds>();   // colliders without a body do not move here
            foreach (Collider c in cols) { owner[c] = c.attachedRigidbody; if (owner[c] == null) still[c] = c.bounds; }
            Dictionary<KeyValuePair<Collider, Collider>, ContactPoint> now = new Dictionary<KeyValuePair<Collider, Collider>, ContactPoint>();
            List<KeyValuePair<Collider, Collider>> triggers = new List<KeyValuePair<Collider, Collider>>();
            foreach (Collider a in cols)
            {
                Rigidbody rb = owner[a];
                if (rb == null) continue;
                // the deepest overlaps are resolved first, each against the box as moved by the ones before
                List<KeyValuePair<float, Collider>> near = new List<KeyValuePair<float, Collider>>();
                Bounds ba = a.bounds;
                foreach (Collider b in cols)
                {
                    Rigidbody rb2 = owner[b];
                    if (rb2 == rb || !usable(a) || !usable(b)) continue;
                    if (rb2 != null && a.id > b.id) continue;   // body against body: once a pair
                    if (ignored.Contains(new KeyValuePair<Collider, Collider>(a, b)) || layerIgnored[a.go.layer & 31, b.go.layer & 31]) continue;
                    Bounds bb = rb2 == null ? still[b] : b.bounds;
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (ba.Intersects(bb)) triggers.Add(new KeyValuePair<Collider, Collider>(a, b));
                        continue;
                    }
                    float vol = 1f;
                    for (int i = 0; i < 3 && vol > -1f; i++)
                    {
                        float o = Math.Min(ba.max[i], bb.max[i]) - Math.Max(ba.min[i], bb.min[i]);
                        vol = o < -skin ? -2f : vol * Math.Max(o, 0f);
                    }
                    if (vol > -1f) near.Add(new KeyValuePair<float, Collider>(vol, b));
                }
                near.Sort((x, y) => y.Key.CompareTo(x.Key));
                foreach (KeyValuePair<float, Collider> kv in near)
                {
                    Collider b = kv.Value;
                    Rigidbody rb2 = owner[b];
                    ba = a.bounds;
                    Bounds bb = rb2 == null ? still[b] : b.bounds;
                    Vector3 amin = ba.min, amax = ba.max, bmin = bb.min, bmax = bb.max;
                    int axis = 0;
                    float pen = float.MaxValue;
                    bool touch = true;
                    for (int i = 0; i < 3; i++)
                    {
                        float p = Math.Min(amax[i] - bmin[i], bmax[i] - amin[i]);
                        if (p < -skin) { touch = false; break; }
                        if (p < pen) { pen = p; axis = i; }
                    }
                    if (!touch) continue;
                    Vector3 n = Vector3.zero;
                    n[axis] = ba.center[axis] >= bb.center[axis] ? 1f : -1f;   // from b towards a
                    if (pen > 0f)
                    {
                        if (rb2 == null) pushOut(rb, n * pen);
                        else { pushOut(rb, n * (pen * 0.5f)); pushOut(rb2, -n * (pen * 0.5f)); }
                    }
                    Vector3 pt = Vector3.zero;
                    for (int i = 0; i < 3; i++)
                        pt[i] = i == axis ? (n[axis] > 0f ? bmax[i] : bmin[i]) : (Math.Max(amin[i], bmin[i]) + Math.Min(amax[i], bmax[i])) * 0.5f;
                    ContactPoint cp = new ContactPoint();
                    cp.p = pt; cp.n = n; cp.self = a; cp.other = b;
                    now[new KeyValuePair<Collider, Collider>(a, b)] = cp;
                }
            }

            foreach (KeyValuePair<Collider, Collider> tr in triggers)
            {
                if (!usable(tr.Key) || !usable(tr.Value)) continue;
                // Only OnTriggerStay is sent; OnTriggerEnter and OnTriggerExit, which Unity sends
                // when an overlap starts and ends, never come from this step.
                notify(tr.Key, "OnTriggerStay", tr.Value);
                notify(tr.Value, "OnTriggerStay", tr.Key);
            }
            Dictionary<KeyValuePair<Collider, Collider>, ContactPoint> before = touching;
            touching = now;
            foreach (KeyValuePair<KeyValuePair<Collider, Collider>, ContactPoint> kv in now)
                collide(kv.Value, before.ContainsKey(kv.Key) ? "OnCollisionStay" : "OnCollisionEnter");
            foreach (KeyValuePair<KeyValuePair<Collider, Collider>, ContactPoint> kv in before)
                if (!now.ContainsKey(kv.Key) && !kv.Key.Key.destroyed && !kv.Key.Value.destroyed) collide(kv.Value, "OnCollisionExit");
        }

        static void pushOut(Rigidbody rb, Vector3 d)
        {
            rb.transform.position += d;
            Vector3 n = d.normalized;
            float into = Vector3.Dot(rb.velocity, n);
            // Only the part of the velocity that points into the surface is removed, so there is
            // no bounce and no friction, unlike Unity's default physic material, which has
            // friction.
            if (into < 0f) rb.velocity -= n * into;
        }

        static void collide(ContactPoint cp, string message)
        {
            Rigidbody ra = cp.self.attachedRigidbody, rb = cp.other.attachedRigidbody;
            Vector3 rel = (ra == null ? Vector3.zero : ra.velocity) - (rb == null ? Vector3.zero : rb.velocity);
            Collision ca = new Collision();
            ca.col = cp.other; ca.pts = new ContactPoint[] { cp }; ca.relVel = rel;
            ContactPoint back = cp;
            back.n = -cp.n; back.self = cp.other; back.other = cp.self;
            Collision cb = new Collision();
            cb.col = cp.self; cb.pts = new ContactPoint[] { back }; cb.relVel = -rel;
            notify(cp.self, message, ca);
            notify(cp.other, message, cb);
        }

        // Sent to the collider's object and to its rigidbody's object.
        static void notify(Collider c, string message, object arg)
        {
            if (c.go == null || c.go.destroyed) return;
            c.go.send(message, arg, true);
            Rigidbody r = c.attachedRigidbody;
            if (r != null && r.go != c.go) r.go.send(message, arg, true);
        }
    }
}
