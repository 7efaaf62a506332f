// Engine stand-in (not Unity): plain box physics. Colliders are the axis-aligned boxes around their
// transformed shapes; bodies move by their forces; overlaps are pushed out along the axis of least
// overlap; contact and trigger messages; raycasts against the boxes. Written from
// ../shared/engine-stand-in.md and the callers in src/.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126,
    }

    public struct LayerMask
    {
        static readonly string[] s_Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "Player", "Enemy", "Weapon" };
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new() { value = v };
        public static int NameToLayer(string name) => Array.IndexOf(s_Layers, name);
        public static int GetMask(params string[] names) =>
            names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | (1 << l));
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Step never reads angularVelocity, so bodies here never turn by it, unlike Unity, which
        /// rotates a non-kinematic Rigidbody by its angular velocity.
        /// </summary>
        public Vector3 angularVelocity;
        public float mass = 1;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        [NonSerialized] internal Vector3 pendingAcceleration, pendingVelocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / mass; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: pendingVelocity += force / mass; break;
                default: pendingVelocity += force; break;
            }
        }

        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);

        internal Vector3 Hold(Vector3 v) => new(
            (constraints & RigidbodyConstraints.FreezePositionX) != 0 ? 0 : v.x,
            (constraints & RigidbodyConstraints.FreezePositionY) != 0 ? 0 : v.y,
            (constraints & RigidbodyConstraints.FreezePositionZ) != 0 ? 0 : v.z);

        internal bool Dynamic => !isKinematic && !destroyed && gameObject.activeInHierarchy;
    }

    public struct Bounds
    {
        public Vector3 min, max;
        public Bounds(Vector3 min, Vector3 max) { this.min = min; this.max = max; }
        public Vector3 center => (min + max) / 2;
        public Vector3 size => max - min;
        public bool Contains(Vector3 p) =>
            p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public LayerMask excludeLayers;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        protected abstract (Vector3 center, Vector3 size) LocalBox { get; }

        public Bounds bounds
        {
            get
            {
                var (c, s) = LocalBox;
                Vector3 min = new(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    var corner = c + Vector3.Scale(s / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    var p = transform.TransformPoint(corner);
                    min = new Vector3(MathF.Min(min.x, p.x), MathF.Min(min.y, p.y), MathF.Min(min.z, p.z));
                    max = new Vector3(MathF.Max(max.x, p.x), MathF.Max(max.y, p.y), MathF.Max(max.z, p.z));
                }
                return new Bounds(min, max);
            }
        }

        /// <summary>
        /// The point is clamped to the world-aligned box from bounds, so for a rotated collider it
        /// can lie off the shape, unlike Unity, which uses the collider's oriented shape.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            var b = bounds;
            return new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y),
                Mathf.Clamp(position.z, b.min.z, b.max.z));
        }

        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        protected override (Vector3, Vector3) LocalBox => (center, size);
    }

    /// <summary>A unit box.</summary>
    public class MeshCollider : Collider
    {
        protected override (Vector3, Vector3) LocalBox => (Vector3.zero, Vector3.one);
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public ContactPoint[] contacts { get; internal set; }
        public ContactPoint GetContact(int index) => contacts[index];
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider { get; internal set; }
        public Transform transform => collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public static class Physics
    {
        public static Vector3 gravity = new(0, -9.81f, 0);
        public const int DefaultRaycastLayers = ~(1 << 2);
        static readonly HashSet<(Collider, Collider)> s_Ignored = new();
        static HashSet<(Collider, Collider)> s_Contacts = new();

        internal static void Reset()
        {
            s_Ignored.Clear();
            s_Contacts = new();
        }

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) { s_Ignored.Add((a, b)); s_Ignored.Add((b, a)); }
            else { s_Ignored.Remove((a, b)); s_Ignored.Remove((b, a)); }
        }

        static bool Ignored(Collider a, Collider b) =>
            s_Ignored.Contains((a, b)) || (a.excludeLayers & (1 << b.gameObject.layer)) != 0 ||
            (b.excludeLayers & (1 << a.gameObject.layer)) != 0;

        /// <summary>Boxes this close count as touching, as with Unity's default contact offset.</summary>
        const float c_ContactOffset = 0.01f;
        /// <summary>Sliding on top of a collider loses this much speed per second squared over g.</summary>
        const float c_Friction = 0.6f;

        static bool Overlap(Bounds a, Bounds b, float skin = 0) =>
            a.min.x < b.max.x + skin && b.min.x < a.max.x + skin && a.min.y < b.max.y + skin && b.min.y < a.max.y + skin &&
            a.min.z < b.max.z + skin && b.min.z < a.max.z + skin;

        static bool StrictOverlap(Bounds a, Bounds b) =>
            a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;

        internal static void Step(float dt)
        {
            foreach (var rb in StandIn.Live<Rigidbody>())
            {
                if (rb.isKinematic) { rb.pendingAcceleration = rb.pendingVelocity = Vector3.zero; continue; }
                var a = rb.pendingAcceleration + (rb.useGravity ? gravity : Vector3.zero);
                rb.velocity = rb.Hold(rb.velocity + a * dt + rb.pendingVelocity);
                rb.pendingAcceleration = rb.pendingVelocity = Vector3.zero;
                rb.transform.position += rb.velocity * dt;
            }

            var colliders = StandIn.Live<Collider>().Where(c => c.Live).ToList();
            var contacts = new HashSet<(Collider, Collider)>();
            var solid = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rbB = b.attachedRigidbody;
                    if ((ra == null && rbB == null) || (ra != null && ra == rbB) || Ignored(a, b) || !Overlap(a.bounds, b.bounds, c_ContactOffset)) continue;
                    contacts.Add((a, b));
                    if (!a.isTrigger && !b.isTrigger) solid.Add((a, b));
                }

            foreach (var (a, b) in solid) PushOut(a, b, dt);

            foreach (var pair in contacts)
            {
                if (!s_Contacts.Contains(pair)) Message(pair, "Enter");
                Message(pair, "Stay");
            }
            foreach (var pair in s_Contacts.Where(p => !contacts.Contains(p)).ToList())
                if (!pair.Item1.destroyed && !pair.Item2.destroyed) Message(pair, "Exit");
            s_Contacts = contacts;
        }

        static void PushOut(Collider a, Collider b, float dt)
        {
            Rigidbody ra = a.attachedRigidbody, rbB = b.attachedRigidbody;
            bool da = ra != null && ra.Dynamic, db = rbB != null && rbB.Dynamic;
            if (!da && !db) return;
            Bounds ba = a.bounds, bb = b.bounds;
            if (!StrictOverlap(ba, bb)) return;
            int axis = 0;
            float best = float.MaxValue, sign = 1;
            for (int k = 0; k < 3; k++)
            {
                float up = bb.max[k] - ba.min[k], down = ba.max[k] - bb.min[k];
                if (up < best) { best = up; axis = k; sign = 1; }
                if (down < best) { best = down; axis = k; sign = -1; }
            }
            float shareA = da && db ? 0.5f : da ? 1 : 0;
            // Two moving bodies share their velocity along the axis, weighted by mass.
            float shared = da && db ? (ra.velocity[axis] * ra.mass + rbB.velocity[axis] * rbB.mass) / (ra.mass + rbB.mass) : 0;
            Move(ra, axis, sign * best * shareA, dt);
            Move(rbB, axis, -sign * best * (1 - shareA), dt);
            if (!da || !db) return;
            var va = ra.velocity; va[axis] = shared; ra.velocity = va;
            var vb = rbB.velocity; vb[axis] = shared; rbB.velocity = vb;
        }

        static void Move(Rigidbody rb, int axis, float amount, float dt)
        {
            if (amount == 0 || rb == null) return;
            var offset = Vector3.zero;
            offset[axis] = amount;
            rb.transform.position += offset;
            var v = rb.velocity;
            if (v[axis] * amount < 0) v[axis] = 0;
            if (axis == 1 && amount > 0)
            {
                var slide = new Vector3(v.x, 0, v.z);
                var slower = slide.normalized * MathF.Max(0, slide.magnitude - c_Friction * -gravity.y * dt);
                v = new Vector3(slower.x, v.y, slower.z);
            }
            rb.velocity = v;
        }

        static void Message((Collider a, Collider b) pair, string phase)
        {
            var (a, b) = pair;
            bool trigger = a.isTrigger || b.isTrigger;
            Deliver(a, b, trigger, phase);
            Deliver(b, a, trigger, phase);
        }

        static void Deliver(Collider self, Collider other, bool trigger, string phase)
        {
            object arg;
            if (trigger) arg = other;
            else
            {
                var point = self.ClosestPoint(other.bounds.center);
                var normal = (self.bounds.center - other.ClosestPoint(self.bounds.center)).normalized;
                arg = new Collision { collider = other, contacts = new[] { new ContactPoint { point = point, normal = normal } } };
            }
            var name = (trigger ? "OnTrigger" : "OnCollision") + phase;
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                    StandIn.Send(mb, name, arg);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            var dir = direction.normalized;
            if (dir.sqrMagnitude < 1e-10f) return false;
            float nearest = maxDistance;
            bool found = false;
            foreach (var c in StandIn.Live<Collider>())
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                if (b.Contains(origin) || !Slab(origin, dir, b, out float t, out Vector3 normal) || t > nearest) continue;
                nearest = t;
                found = true;
                hitInfo = new RaycastHit { collider = c, distance = t, point = origin + dir * t, normal = normal };
            }
            return found;
        }

        static bool Slab(Vector3 o, Vector3 d, Bounds b, out float tNear, out Vector3 normal)
        {
            tNear = 0;
            float tFar = float.MaxValue;
            normal = Vector3.zero;
            for (int k = 0; k < 3; k++)
            {
                if (MathF.Abs(d[k]) < 1e-9f)
                {
                    if (o[k] < b.min[k] || o[k] > b.max[k]) return false;
                    continue;
                }
                float t1 = (b.min[k] - o[k]) / d[k], t2 = (b.max[k] - o[k]) / d[k];
                float sign = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); sign = 1; }
                if (t1 > tNear) { tNear = t1; normal = Vector3.zero; normal[k] = sign; }
                tFar = MathF.Min(tFar, t2);
                if (tNear > tFar) return false;
            }
            return true;
        }
    }

    // ---- 2D -------------------------------------------------------------------------------

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
    }

    public abstract class Collider2D : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector2 offset;
        /// <summary>Host-only for a tilemap collider: the box in x, y.</summary>
        public Vector2 size = Vector2.one;

        internal (Vector2 min, Vector2 max) Box()
        {
            var c = (Vector2)transform.position + offset;
            // The box stays aligned to the x and y axes and ignores the transform's rotation,
            // unlike Unity, where a BoxCollider2D turns with its transform.
            var s = Vector2.Scale(size, transform.lossyScale) / 2;
            return (c - s, c + s);
        }
    }

    public class BoxCollider2D : Collider2D { }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> s_Contacts = new();

        internal static void Step(float dt)
        {
            // Every Rigidbody2D falls by the 3D Physics.gravity, with no kinematic or static type,
            // unlike Unity, which uses the separate Physics2D.gravity and lets kinematic and
            // static bodies ignore it.
            foreach (var rb in StandIn.Live<Rigidbody2D>())
            {
                rb.velocity += new Vector2(0, Physics.gravity.y * rb.gravityScale * dt);
                rb.transform.position += (Vector3)(rb.velocity * dt);
            }
            var colliders = StandIn.Live<Collider2D>().Where(c => c.enabled).ToList();
            var contacts = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Pairs with no trigger are skipped, so solid 2D colliders pass through each
                    // other and only trigger Enter and Exit messages are sent, unlike Unity, which
                    // stops solid bodies and also sends OnCollisionEnter2D and OnTriggerStay2D.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.GetComponentInParent<Rigidbody2D>() == null && b.GetComponentInParent<Rigidbody2D>() == null) continue;
                    var (amin, amax) = a.Box();
                    var (bmin, bmax) = b.Box();
                    if (amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y) contacts.Add((a, b));
                }
            foreach (var (a, b) in contacts.Where(p => !s_Contacts.Contains(p))) Message(a, b, "OnTriggerEnter2D");
            foreach (var (a, b) in s_Contacts.Where(p => !contacts.Contains(p)))
                if (!a.destroyed && !b.destroyed) Message(a, b, "OnTriggerExit2D");
            s_Contacts = contacts;
        }

        static void Message(Collider2D a, Collider2D b, string name)
        {
            foreach (var mb in a.gameObject.components.OfType<MonoBehaviour>().ToList()) StandIn.Send(mb, name, b);
            foreach (var mb in b.gameObject.components.OfType<MonoBehaviour>().ToList()) StandIn.Send(mb, name, a);
        }

        internal static void Reset() => s_Contacts = new();
    }
}
