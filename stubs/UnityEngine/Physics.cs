// Stand-in for Unity's physics, plain: every collider is its world axis-aligned box; queries test those boxes;
// bodies get gravity and velocity (a kinematic one, that of its MovePosition), are pushed out of solid colliders, and get collision and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public sealed class PhysicMaterial : Object
    {
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.one);

        /// <summary>The world axis-aligned box of the transformed shape.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBox;
                Transform t = transform;
                var b = new Bounds(t.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 c = local.center + Vector3.Scale(local.extents,
                        new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    b.Encapsulate(t.TransformPoint(c));
                }
                return b;
            }
        }

        /// <summary>
        /// Returns the nearest point on the world box, unlike Unity, which uses the collider's real
        /// shape. For a capsule or a rotated collider, the point can therefore lie off the actual
        /// surface.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 p) => bounds.ClosestPoint(p);
        internal bool Live => !m_destroyed && enabled && gameObject.activeInHierarchy;
        public override string ToString() => $"{GetType().Name} enabled={enabled} trigger={isTrigger} bounds=({bounds}) material={(material ? material.name : "none")}";
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBox => new Bounds(center, size);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        internal override Bounds LocalBox
        {
            get
            {
                Vector3 size = Vector3.one * radius * 2f;
                size[direction] = Math.Max(height, radius * 2f);
                return new Bounds(center, size);
            }
        }
    }

    /// <summary>
    /// MeshCollider keeps the base unit box around its transform, and convex changes nothing. Unity
    /// instead collides with the assigned mesh.
    /// </summary>
    public class MeshCollider : Collider
    {
        public bool convex;
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        internal Vector3? m_movePosition;
        internal Quaternion? m_moveRotation;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public void MovePosition(Vector3 p) { m_movePosition = p; }
        public void MoveRotation(Quaternion r) { m_moveRotation = r; }
        /// <summary>
        /// The change reaches velocity at once, unlike Unity, which accumulates the force and
        /// applies it at the next physics step. Force and Acceleration scale by fixedDeltaTime: a
        /// force of 10 on mass 2 with a 0.02 step adds 0.1.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float dt = Time.fixedDeltaTime;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * dt / mass; break;
                case ForceMode.Acceleration: velocity += force * dt; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
        /// <summary>
        /// Bodies never sleep here and WakeUp does nothing, unlike Unity, where a body at rest can
        /// sleep until woken.
        /// </summary>
        public bool IsSleeping() => false;
        public void WakeUp() { }

        internal IEnumerable<Collider> Colliders() =>
            GetComponentsInChildren<Collider>().Where(c => c.Live && !c.isTrigger && c.attachedRigidbody == this);

        public bool SweepTest(Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            hit = default;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                Bounds b = c.bounds;
                foreach (RaycastHit h in Physics.Cast(b.center, b.extents, direction, maxDistance, -1, q, false))
                    if (h.collider.attachedRigidbody != this && (!found || h.distance < hit.distance)) { hit = h; found = true; }
            }
            return found;
        }

        public override string ToString() => $"Rigidbody velocity={velocity} kinematic={isKinematic} constraints={constraints}";
    }

    public sealed class FixedJoint : Component
    {
        Rigidbody m_connected;
        internal Vector3 m_offset;
        public bool enableCollision;
        public Rigidbody connectedBody
        {
            get { return m_connected; }
            // Only the position offset is stored, and Simulate snaps the body to it each step and
            // copies the connected velocity. Unity's joint also keeps the relative rotation, as a
            // solver constraint rather than a snap.
            set { m_connected = value; if (value != null) m_offset = transform.position - value.position; }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float separation { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> s_contacts = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> s_triggers = new HashSet<(Collider, Collider)>();
        const float kSkin = 1e-3f;

        internal static void Reset()
        {
            s_contacts = new HashSet<(Collider, Collider)>();
            s_triggers = new HashSet<(Collider, Collider)>();
        }

        static IEnumerable<Collider> All(int mask, QueryTriggerInteraction q) =>
            Engine.LiveComponents().OfType<Collider>().Where(c => c.Live && ((1 << c.gameObject.layer) & mask) != 0 &&
                                                                    !(c.isTrigger && q == QueryTriggerInteraction.Ignore));

        static bool Overlaps(Bounds a, Bounds b) => a.Intersects(b);

        // ---- queries --------------------------------------------------------------------------

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) => OverlapBox(center, halfExtents, Quaternion.identity);
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = -1,
                                            QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
        {
            Bounds box = OrientedBox(center, halfExtents, orientation);
            return All(layerMask, q).Where(c => Overlaps(box, c.bounds)).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 center, float radius, int layerMask = -1,
                                               QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            All(layerMask, q).Where(c => (c.bounds.ClosestPoint(center) - center).sqrMagnitude <= radius * radius).ToArray();

        static Bounds OrientedBox(Vector3 center, Vector3 half, Quaternion r)
        {
            var b = new Bounds(center, Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(center + r * Vector3.Scale(half, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
            return b;
        }

        /// <summary>Slab test of a ray against a box; no hit when the ray starts inside.</summary>
        static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float dist, out Vector3 normal)
        {
            dist = 0; normal = Vector3.zero;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < b.min[i] || o[i] > b.max[i]) return false;
                    continue;
                }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Math.Min(tmax, t2);
            }
            if (tmin > tmax || tmin < 0 || axis < 0) return false;
            dist = tmin;
            normal[axis] = d[axis] > 0 ? -1 : 1;
            return true;
        }

        static IEnumerable<RaycastHit> Ray(Vector3 origin, Vector3 direction, float maxDistance, int mask, QueryTriggerInteraction q)
        {
            Vector3 d = direction.normalized;
            foreach (Collider c in All(mask, q))
                if (RayBox(origin, d, c.bounds, out float dist, out Vector3 n) && dist <= maxDistance)
                    yield return new RaycastHit { collider = c, distance = dist, point = origin + d * dist, normal = n };
        }

        /// <summary>A box of half extents swept along a direction; one that starts overlapping reports distance 0 and point zero
        /// (the single casts, as Unity's, leave those out).</summary>
        internal static IEnumerable<RaycastHit> Cast(Vector3 center, Vector3 half, Vector3 direction, float maxDistance, int mask, QueryTriggerInteraction q, bool startOverlaps = true)
        {
            Vector3 d = direction.normalized;
            var start = new Bounds(center, half * 2f);
            foreach (Collider c in All(mask, q))
            {
                Bounds b = c.bounds;
                if (Overlaps(start, b))
                {
                    if (startOverlaps) yield return new RaycastHit { collider = c, distance = 0, point = Vector3.zero, normal = -d };
                    continue;
                }
                var grown = new Bounds(b.center, b.size + half * 2f);
                if (RayBox(center, d, grown, out float dist, out Vector3 n) && dist <= maxDistance)
                    yield return new RaycastHit { collider = c, distance = dist, point = b.ClosestPoint(center + d * dist), normal = n };
            }
        }

        static bool First(IEnumerable<RaycastHit> hits, out RaycastHit hit)
        {
            hit = default;
            bool found = false;
            foreach (RaycastHit h in hits)
                if (!found || h.distance < hit.distance) { hit = h; found = true; }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity,
                                   int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            First(Ray(origin, direction, maxDistance, layerMask, q), out hit);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
                                              QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Ray(origin, direction, maxDistance, layerMask, q).ToArray();
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);

        /// <summary>
        /// The sphere sweeps as a cube with half extent radius, unlike Unity's SphereCast. It can
        /// hit corners that a true sphere would pass by.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity,
                                      int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            First(Cast(origin, Vector3.one * radius, direction, maxDistance, layerMask, q, false), out hit);

        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation,
                                              float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
                                              QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
            Cast(center, OrientedBox(Vector3.zero, halfExtents, orientation).extents, direction, maxDistance, layerMask, q).ToArray();

        // ---- simulation -----------------------------------------------------------------------

        internal static void Simulate(float dt)
        {
            List<Rigidbody> bodies = Engine.LiveComponents().OfType<Rigidbody>().Where(b => b.gameObject.activeInHierarchy).ToList();
            foreach (Rigidbody rb in bodies)
            {
                if (rb.m_moveRotation.HasValue) rb.transform.rotation = rb.m_moveRotation.Value;
                if (rb.isKinematic) rb.velocity = rb.m_movePosition.HasValue ? (rb.m_movePosition.Value - rb.position) / dt : Vector3.zero;
                if (rb.m_movePosition.HasValue) rb.transform.position = rb.m_movePosition.Value;
                rb.m_movePosition = null; rb.m_moveRotation = null;
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.velocity = Freeze(rb.velocity, rb.constraints);
                rb.transform.position += rb.velocity * dt;
            }

            var contacts = new HashSet<(Collider, Collider)>();
            var messages = new List<(Collider self, Collider other, ContactPoint contact)>();
            foreach (Rigidbody rb in bodies.Where(b => !b.isKinematic))
                foreach (Collider mine in rb.Colliders().ToList())
                    foreach (Collider other in All(-1, QueryTriggerInteraction.Ignore).ToList())
                    {
                        Rigidbody body = other.attachedRigidbody;
                        // A pair of dynamic bodies is resolved by moving only the lighter one, or
                        // both when their masses are equal. In Unity, both bodies respond
                        // according to their masses.
                        if (body == rb || IsJoined(rb, other) || (body != null && !body.isKinematic && body.mass < rb.mass)) continue;
                        Bounds a = mine.bounds, b = other.bounds;
                        var grown = new Bounds(a.center, a.size + Vector3.one * 2f * kSkin);
                        if (!Overlaps(grown, b)) continue;
                        Vector3 normal = PushOut(rb, a, b, out float depth);
                        contacts.Add((mine, other));
                        var contact = new ContactPoint { normal = normal, separation = 0f, point = b.ClosestPoint(a.center) };
                        messages.Add((mine, other, contact));
                    }

            foreach (FixedJoint j in Engine.LiveComponents().OfType<FixedJoint>().ToList())
            {
                Rigidbody body = j.GetComponent<Rigidbody>();
                if (j.connectedBody == null || body == null) continue;
                body.transform.position = j.connectedBody.position + j.m_offset;
                body.velocity = j.connectedBody.velocity;
            }

            foreach (var (self, other, contact) in messages)
            {
                string msg = s_contacts.Contains((self, other)) ? "OnCollisionStay" : "OnCollisionEnter";
                Engine.SendToObject(self.attachedRigidbody.gameObject, msg, new Collision { collider = other, contacts = new[] { contact } });
                var back = new ContactPoint { normal = -contact.normal, separation = contact.separation, point = contact.point };
                GameObject target = other.attachedRigidbody != null ? other.attachedRigidbody.gameObject : other.gameObject;
                Engine.SendToObject(target, msg, new Collision { collider = self, contacts = new[] { back } });
            }
            foreach (var (self, other) in s_contacts.Where(p => !contacts.Contains(p)).ToList())
            {
                if (self.m_destroyed || other.m_destroyed) continue;
                Engine.SendToObject(self.gameObject, "OnCollisionExit", new Collision { collider = other, contacts = new ContactPoint[0] });
                Engine.SendToObject(other.gameObject, "OnCollisionExit", new Collision { collider = self, contacts = new ContactPoint[0] });
            }
            s_contacts = contacts;

            UpdateTriggers();
        }

        static bool IsJoined(Rigidbody rb, Collider other) =>
            rb.GetComponents<FixedJoint>().Any(j => j.connectedBody != null && other.attachedRigidbody == j.connectedBody);

        static Vector3 Freeze(Vector3 v, RigidbodyConstraints c)
        {
            if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            return v;
        }

        /// <summary>Moves the body out along the shallowest axis and cancels its velocity into that face (it is then touching:
        /// separation 0). Lighter dynamic bodies do not push a body.</summary>
        static Vector3 PushOut(Rigidbody rb, Bounds a, Bounds b, out float depth)
        {
            int axis = 0; float best = float.PositiveInfinity, sign = 1;
            for (int i = 0; i < 3; i++)
            {
                float up = b.max[i] - a.min[i], down = a.max[i] - b.min[i];
                if (up < best) { best = up; axis = i; sign = 1; }
                if (down < best) { best = down; axis = i; sign = -1; }
            }
            depth = Math.Max(best, 0f);
            Vector3 normal = Vector3.zero;
            normal[axis] = sign;
            if (depth > 0) rb.transform.position += normal * depth;
            if (Vector3.Dot(rb.velocity, normal) < 0) rb.velocity -= normal * Vector3.Dot(rb.velocity, normal);
            return normal;
        }

        static void UpdateTriggers()
        {
            var now = new HashSet<(Collider, Collider)>();
            List<Collider> all = All(-1, QueryTriggerInteraction.Collide).ToList();
            foreach (Collider t in all.Where(c => c.isTrigger))
                foreach (Collider o in all)
                {
                    if (o == t || (o.isTrigger && o.m_id < t.m_id)) continue;
                    if (t.attachedRigidbody == null && o.attachedRigidbody == null) continue;
                    if (t.attachedRigidbody != null && t.attachedRigidbody == o.attachedRigidbody) continue;
                    if (Overlaps(t.bounds, o.bounds)) now.Add((t, o));
                }
            foreach (var (t, o) in now.Where(p => !s_triggers.Contains(p)).ToList())
            {
                // Only Enter and Exit messages are sent here. Unity also sends OnTriggerStay each
                // step while a pair overlaps.
                Engine.SendToObject(t.gameObject, "OnTriggerEnter", o);
                Engine.SendToObject(o.gameObject, "OnTriggerEnter", t);
            }
            foreach (var (t, o) in s_triggers.Where(p => !now.Contains(p)).ToList())
            {
                if (!t.m_destroyed) Engine.SendToObject(t.gameObject, "OnTriggerExit", o);
                if (!o.m_destroyed) Engine.SendToObject(o.gameObject, "OnTriggerExit", t);
            }
            s_triggers = now;
        }
    }
}
