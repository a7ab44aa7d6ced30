// Stand-in for the engine's physics (UnityEngine), kept plain: every collider is a sphere around
// its object, rigidbodies move by their velocity, the ground is the plane y = 0, and touching
// pairs get OnCollisionEnter once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        internal virtual float Reach => 0.5f;
        internal Vector3 Center => transform.position;
        internal bool Touches(Collider other) => (Center - other.Center).magnitude < Reach + other.Reach;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override float Reach => Math.Max(size.x, Math.Max(size.y, size.z)) / 2;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        internal override float Reach => radius;
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public Vector3 velocity { get; private set; }
        internal override float Reach => radius;

        /// <summary>Moves by the step but not below the ground and reports each collider it touches.</summary>
        public void Move(Vector3 motion)
        {
            var from = transform.position;
            var to = from + motion;
            if (to.y < 0) to.y = 0;
            transform.position = to;
            velocity = Time.deltaTime > 0 ? (to - from) / Time.deltaTime : Vector3.zero;
            foreach (var other in Physics.LiveColliders().Where(c => c.transform.root != transform.root && Touches(c)).ToList())
            {
                var hit = new ControllerColliderHit { collider = other };
                foreach (var b in gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (!destroyed && !other.destroyed) Host.Call(b, "OnControllerColliderHit", hit);
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true;
        public bool isKinematic;
        public void AddForce(Vector3 force) { if (!isKinematic) velocity += force / mass * Time.deltaTime; }
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
        /// <summary>
        /// The point is ignored and there is no spin, so every point reports the body's velocity;
        /// Unity adds the angular velocity's share at that point.
        /// </summary>
        public Vector3 GetPointVelocity(Vector3 worldPoint) => velocity;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
        public ContactPoint[] contacts;
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider a, Collider b)
        {
            ignored.Add((a, b));
            ignored.Add((b, a));
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            LiveColliders().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0 && (c.Center - position).magnitude <= radius + c.Reach).ToArray();

        /// <summary>Hits the ground plane y = 0, which stands in for the level's ground.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            if (ray.direction.y >= 0 || ray.origin.y < 0) return false;
            float t = -ray.origin.y / ray.direction.y;
            hit.point = ray.origin + ray.direction * t;
            return true;
        }

        internal static IEnumerable<Collider> LiveColliders() =>
            Host.ActiveComponents<Collider>().Where(c => c.enabled);

        internal static void Reset() { ignored.Clear(); touching.Clear(); }

        internal static void Simulate()
        {
            float dt = Time.deltaTime;
            foreach (var rb in Host.ActiveComponents<Rigidbody>().Where(r => !r.isKinematic).ToList())
            {
                if (rb.useGravity) rb.velocity += gravity * dt;
                var p = rb.transform.position + rb.velocity * dt;
                if (rb.useGravity && p.y < 0) { p.y = 0; rb.velocity.y = 0; }
                rb.transform.position = p;
            }

            var cols = LiveColliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if ((a.rigidbody == null && b.rigidbody == null) || a.transform.root == b.transform.root || ignored.Contains((a, b)) || !a.Touches(b)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || touching.Contains((b, a))) continue;
                    Vector3 mid = (a.Center + b.Center) / 2;
                    Send(a, b, mid);
                    Send(b, a, mid);
                }
            touching = now;
        }

        static void Send(Collider self, Collider other, Vector3 point)
        {
            var collision = new Collision { collider = other, contacts = new[] { new ContactPoint { point = point, normal = (self.Center - other.Center).normalized } } };
            foreach (var b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (!self.destroyed && !other.destroyed) Host.Call(b, "OnCollisionEnter", collision);
        }
    }
}
