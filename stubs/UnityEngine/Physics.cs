// Stand-in for Unity's physics, plain: sphere colliders, bodies moved by their velocity, trigger enter/exit
// and collision enter messages, no collision response; Raycast, OverlapSphere, IgnoreCollision.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true, isKinematic;
        public float mass = 1, maxAngularVelocity = 7;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
                velocity += Change(force, mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic)
                return;
            // Torque changes angular velocity through mass alone, with no inertia tensor as in
            // Unity.
            angularVelocity += Change(transform.rotation * torque, mode);
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }

        // Falls off linearly to nothing at radius.
        public void AddExplosionForce(float force, Vector3 position, float radius)
        {
            Vector3 d = transform.position - position;
            AddForce((d == Vector3.zero ? Vector3.up : d.normalized) * force * (1 - Mathf.Clamp01(d.magnitude / radius)));
        }

        // Applied over one fixed step.
        Vector3 Change(Vector3 v, ForceMode mode) => v * Time.fixedDeltaTime / (mode == ForceMode.Force ? mass : 1);
    }

    public class Collider : Component
    {
        public bool isTrigger;
        internal HashSet<Collider> ignored = new HashSet<Collider>();
        internal virtual float worldRadius => 0;

        // The nearest Rigidbody at or above the collider.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t is not null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody rb)
                        return rb;
                return null;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    /// <summary>
    /// Carries no data, unlike Unity's Collision, which gives the other collider, contacts and
    /// relative velocity.
    /// </summary>
    public class Collision
    {
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal static void Step(float dt)
        {
            foreach (var rb in Host.Scene<Rigidbody>().Where(r => !r.isKinematic))
            {
                if (rb.useGravity)
                    rb.velocity += new Vector3(0, -9.81f, 0) * dt;
                rb.transform.position += rb.velocity * dt;
                if (rb.angularVelocity != Vector3.zero)
                    rb.transform.rotation = Quaternion.AngleAxis(rb.angularVelocity.magnitude * dt * Mathf.Rad2Deg, rb.angularVelocity) * rb.transform.rotation;
            }

            var cols = Host.Scene<Collider>().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ReferenceEquals(ra, rb) || a.ignored.Contains(b) ||
                        Vector3.Distance(a.transform.position, b.transform.position) > a.worldRadius + b.worldRadius)
                        continue;
                    now.Add((a, b));
                    if (!contacts.Contains((a, b)) && !contacts.Contains((b, a)))
                        Touch(a, b, a.isTrigger || b.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter");
                }
            foreach (var (a, b) in contacts)
                if (!now.Contains((a, b)) && !now.Contains((b, a)) && !a.destroyed && !b.destroyed && (a.isTrigger || b.isTrigger))
                    Touch(a, b, "OnTriggerExit");
            contacts = now;
        }

        static void Touch(Collider a, Collider b, string message)
        {
            bool trigger = message != "OnCollisionEnter";
            Host.Send(a.gameObject, message, trigger ? b : new Collision());
            Host.Send(b.gameObject, message, trigger ? a : new Collision());
        }

        // The nearest hit; skips layer "Ignore Raycast" and colliders that the ray starts in.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            float best = float.MaxValue;
            foreach (var c in Host.Scene<Collider>().Where(c => c.gameObject.layer != 2))
            {
                Vector3 oc = ray.origin - c.transform.position;
                float r = c.worldRadius, b = Vector3.Dot(oc, ray.direction), cc = Vector3.Dot(oc, oc) - r * r, disc = b * b - cc;
                if (cc <= 0 || disc < 0)
                    continue;
                float t = -b - MathF.Sqrt(disc);
                if (t >= 0 && t < best)
                {
                    best = t;
                    hit.point = ray.origin + ray.direction * t;
                }
            }
            return best < float.MaxValue;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Host.Scene<Collider>().Where(c => Vector3.Distance(c.transform.position, position) <= radius + c.worldRadius).ToArray();

        public static void IgnoreCollision(Collider a, Collider b)
        {
            a.ignored.Add(b);
            b.ignored.Add(a);
        }
    }
}
