// Stand-in for Unity's physics: colliders, rigidbodies, trigger and collision messages, OverlapBox, layers; walls stop MovePosition, no other collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>
        /// An unknown name is added as a new layer and its index is returned, while Unity returns
        /// -1. So GetMask gives unknown names a bit here, while Unity leaves them out of the mask.
        /// </summary>
        public static int NameToLayer(string name)
        {
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual Vector3 HalfSize => Vector3.zero;
        internal bool IsSphere => this is SphereCollider;

        internal Vector3 WorldCenter => transform.TransformPoint(center);

        /// <summary>Half extents of the world-space box around the collider.</summary>
        internal Vector3 Extents
        {
            get
            {
                var h = Vector3.Scale(HalfSize, transform.lossyScale);
                var r = transform.rotation;
                Vector3 ax = r * new Vector3(h.x, 0, 0), ay = r * new Vector3(0, h.y, 0), az = r * new Vector3(0, 0, h.z);
                return new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                    Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
                    Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            }
        }

        internal float Radius
        {
            get { var s = transform.lossyScale; return ((SphereCollider)this).radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }

        internal bool Overlaps(Vector3 c, Vector3 e, bool sphere, float radius)
        {
            Vector3 c2 = WorldCenter;
            if (sphere && IsSphere) return (c - c2).magnitude < radius + Radius;
            if (sphere || IsSphere)
            {
                Vector3 bc = sphere ? c2 : c, be = sphere ? Extents : e, sc = sphere ? c : c2;
                float r = sphere ? radius : Radius;
                var closest = new Vector3(Mathf.Clamp(sc.x, bc.x - be.x, bc.x + be.x), Mathf.Clamp(sc.y, bc.y - be.y, bc.y + be.y), Mathf.Clamp(sc.z, bc.z - be.z, bc.z + be.z));
                return (closest - sc).magnitude < r;
            }
            var e2 = Extents;
            return Mathf.Abs(c.x - c2.x) < e.x + e2.x && Mathf.Abs(c.y - c2.y) < e.y + e2.y && Mathf.Abs(c.z - c2.z) < e.z + e2.z;
        }

        internal bool Overlaps(Collider o, Vector3 move = default) => o.Overlaps(WorldCenter + move, IsSphere ? Vector3.zero : Extents, IsSphere, IsSphere ? Radius : 0);
        internal bool IsLive => enabled && !destroyed && gameObject.activeInHierarchy && !gameObject.isPrefab;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 HalfSize => size / 2;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        /// <summary>
        /// The move takes effect at once and is cut short by walls, while Unity's MovePosition
        /// moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = isKinematic ? p : transform.position + Physics.Slide(this, p - transform.position);

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += Change(force, mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            angularVelocity += Change(transform.rotation * torque, mode);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }

        /// <summary>
        /// Torque is divided by mass here in the Force and Impulse modes, while Unity scales torque
        /// by the body's inertia tensor.
        /// </summary>
        Vector3 Change(Vector3 v, ForceMode mode) =>
            mode == ForceMode.Force ? v * Time.fixedDeltaTime / mass : mode == ForceMode.Acceleration ? v * Time.fixedDeltaTime : mode == ForceMode.Impulse ? v / mass : v;

        /// <summary>Moves a free body by its velocity; gravity pulls it down to the ground plane y = 0.</summary>
        internal void Integrate(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += new Vector3(0, -9.81f, 0) * dt;
            var p = transform.position + velocity * dt;
            if (useGravity && p.y < 0) { p.y = 0; velocity = Vector3.zero; }
            transform.position = p;
            if (angularVelocity != Vector3.zero)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => touching.Clear();

        internal static void Step(float dt)
        {
            foreach (var rb in Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList()) rb.Integrate(dt);
            var colliders = Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c.IsLive).ToList();
            var now = new HashSet<(Collider, Collider)>();
            var body = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            foreach (var a in colliders.Where(c => body[c] != null))
                foreach (var b in colliders)
                {
                    // Two kinematic bodies raise OnCollisionEnter here, while Unity reports no
                    // collision between two kinematic rigidbodies unless one collider is a
                    // trigger.
                    if (ReferenceEquals(a, b) || ReferenceEquals(body[a], body[b])) continue;
                    var pair = Order(a, b);
                    if (!now.Contains(pair) && a.Overlaps(b)) now.Add(pair);
                }
            var entered = now.Where(p => !touching.Contains(p)).ToList();
            var exited = touching.Where(p => !now.Contains(p) && p.Item1.IsLive && p.Item2.IsLive).ToList();
            touching = now;
            foreach (var (a, b) in entered)
            {
                if (a.isTrigger || b.isTrigger) { Message(a, "OnTriggerEnter", b); Message(b, "OnTriggerEnter", a); }
                else { Message(a, "OnCollisionEnter", Hit(b)); Message(b, "OnCollisionEnter", Hit(a)); }
            }
            // Only trigger exits are sent, so OnCollisionExit, OnTriggerStay and OnCollisionStay
            // never arrive here, unlike in Unity.
            foreach (var (a, b) in exited)
                if (a.isTrigger || b.isTrigger) { Message(a, "OnTriggerExit", b); Message(b, "OnTriggerExit", a); }
        }

        /// <summary>
        /// The part of the move a body that is not kinematic makes: the whole move, else its x part, else
        /// its z part, else none. A move is blocked when it carries one of the body's solid colliders into
        /// a solid collider with no Rigidbody; one that it already overlaps blocks only a move that brings
        /// the centres closer.
        /// </summary>
        internal static Vector3 Slide(Rigidbody body, Vector3 move)
        {
            var own = body.GetComponentsInChildren<Collider>().Where(c => c.IsLive && !c.isTrigger && c.attachedRigidbody == body).ToList();
            var walls = Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>())
                .Where(w => w.IsLive && !w.isTrigger && w.attachedRigidbody == null).ToList();
            bool Blocked(Vector3 m) => walls.Any(w => own.Any(c => c.Overlaps(w, m) &&
                (!c.Overlaps(w) || (w.WorldCenter - c.WorldCenter - m).magnitude < (w.WorldCenter - c.WorldCenter).magnitude)));
            Vector3 alongX = new Vector3(move.x, move.y, 0), alongZ = new Vector3(0, move.y, move.z);
            return !Blocked(move) ? move : !Blocked(alongX) ? alongX : !Blocked(alongZ) ? alongZ : Vector3.zero;
        }

        static (Collider, Collider) Order(Collider a, Collider b) => a.id < b.id ? (a, b) : (b, a);

        static Collision Hit(Collider other) => new Collision { collider = other, gameObject = (other.attachedRigidbody ?? (Component)other).gameObject };

        static void Message(Collider target, string name, object arg)
        {
            var objects = new List<GameObject> { target.gameObject };
            var rb = target.attachedRigidbody;
            if (rb != null && rb.gameObject != target.gameObject) objects.Add(rb.gameObject);
            foreach (var g in objects)
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, name, arg);
        }

        /// <summary>
        /// The orientation is ignored, so the box is always axis-aligned, while Unity rotates the
        /// box by it.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) =>
            Engine.objects.Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0)
                .SelectMany(g => g.components.OfType<Collider>()).Where(c => c.IsLive && c.Overlaps(center, halfExtents, false, 0)).ToArray();
    }
}
