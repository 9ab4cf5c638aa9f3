// Stand-in for the Unity engine's 2D and 3D physics: box colliders as boxes along the world axes
// (rotation moves them, it does not turn them), enter messages once per contact, and rigidbodies
// that move by impulses, forces and gravity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum RigidbodyConstraints2D { None = 0, FreezeAll = 7 }
    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
    public enum ForceMode2D { Force, Impulse }
    public enum ForceMode { Force, Impulse }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);
        internal Bounds bounds => Physics.WorldBox(transform, offset, new Vector3(size.x, size.y, 1));
    }

    public class BoxCollider2D : Collider2D { }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal Bounds bounds => Physics.WorldBox(transform, center, size);
    }

    public class BoxCollider : Collider { }
    public class MeshCollider : Collider { }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
        public ContactPoint2D GetContact(int index) => contacts[index];
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public RigidbodyConstraints2D constraints;
        public float gravityScale = 1, mass = 1;
        public Vector2 velocity;
        public float angularVelocity;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += force * ((mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime) / mass);

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) =>
            angularVelocity += torque * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime) / mass;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic, useGravity = true;
        public RigidbodyConstraints constraints;
        public float mass = 1;
        public Vector3 velocity, angularVelocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += force * ((mode == ForceMode.Impulse ? 1 : Time.fixedDeltaTime) / mass);

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) =>
            angularVelocity += torque * (Mathf.Rad2Deg * (mode == ForceMode.Impulse ? 1 : Time.fixedDeltaTime) / mass);
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f);
        static HashSet<(Object, Object)> _touching = new HashSet<(Object, Object)>();

        internal static void Reset() => _touching.Clear();

        /// <summary>The box's corners in the world, bounded along the world axes.</summary>
        internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
        {
            var extents = Vector3.Scale(t.lossyScale, size / 2);
            extents = new Vector3(Mathf.Abs(extents.x), Mathf.Abs(extents.y), Mathf.Abs(extents.z));
            return new Bounds(t.TransformPoint(center), extents * 2);
        }

        /// <summary>One fixed step: move the free bodies, then send enter messages for new overlaps.</summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var rb in EngineHost.FindAll<Rigidbody2D>())
            {
                if (rb.bodyType != RigidbodyType2D.Dynamic || rb.constraints != RigidbodyConstraints2D.None || !rb.gameObject.activeInHierarchy) continue;
                rb.velocity += (Vector2)gravity * (rb.gravityScale * dt);
                rb.transform.position += (Vector3)rb.velocity * dt;
                rb.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rb.angularVelocity * dt)) * rb.transform.rotation;
            }
            foreach (var rb in EngineHost.FindAll<Rigidbody>())
            {
                if (rb.isKinematic || rb.constraints != RigidbodyConstraints.None || !rb.gameObject.activeInHierarchy) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.transform.position += rb.velocity * dt;
                rb.transform.rotation = Quaternion.Euler(rb.angularVelocity * dt) * rb.transform.rotation;
            }
            var touching = new HashSet<(Object, Object)>();
            Touch(EngineHost.FindAll<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList(), c => c.bounds, touching, (a, b, point) =>
            {
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendMessage("OnTriggerEnter2D", b);
                    b.gameObject.SendMessage("OnTriggerEnter2D", a);
                    return;
                }
                var contacts = new[] { new ContactPoint2D { point = point } };
                a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject, contacts = contacts });
                b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject, contacts = contacts });
            });
            Touch(EngineHost.FindAll<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList(), c => c.bounds, touching, (a, b, point) =>
            {
                string message = a.isTrigger || b.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter";
                a.gameObject.SendMessage(message, a.isTrigger || b.isTrigger ? b : new Collision { gameObject = b.gameObject });
                b.gameObject.SendMessage(message, a.isTrigger || b.isTrigger ? a : new Collision { gameObject = a.gameObject });
            });
            _touching = touching;
        }

        static void Touch<T>(List<T> colliders, System.Func<T, Bounds> box, HashSet<(Object, Object)> touching, System.Action<T, T, Vector3> enter) where T : Component
        {
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    T a = colliders[i], b = colliders[j];
                    if (a.destroyed || b.destroyed || a.transform.root == b.transform.root) continue;
                    Bounds ba = box(a), bb = box(b);
                    if (!ba.Intersects(bb)) continue;
                    touching.Add((a, b));
                    if (_touching.Contains((a, b))) continue;
                    var low = new Vector3(System.Math.Max(ba.min.x, bb.min.x), System.Math.Max(ba.min.y, bb.min.y));
                    var high = new Vector3(System.Math.Min(ba.max.x, bb.max.x), System.Math.Min(ba.max.y, bb.max.y));
                    enter(a, b, (low + high) / 2);
                }
            }
        }
    }
}
