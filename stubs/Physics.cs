// Stand-in for Unity: bodies moved by their forces, box colliders and the ground ray. No gravity
// and no contact detection: the host sends the trigger and collision messages.
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse }

    public enum PhysicMaterialCombine { Minimum, Maximum }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        Vector3 Change(Vector3 amount, ForceMode mode) =>
            mode == ForceMode.Force ? amount * (Time.fixedDeltaTime / mass)
            : mode == ForceMode.Acceleration ? amount * Time.fixedDeltaTime
            : amount * (1 / mass);

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);

        // Mass stands in for the inertia.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(torque, mode);

        internal void Step(float dt)
        {
            velocity *= Mathf.Max(0, 1 - drag * dt);
            angularVelocity *= Mathf.Max(0, 1 - angularDrag * dt);
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            // Only position moves here: angularVelocity is damped and capped but never turns the
            // transform, unlike in Unity.
            transform.position += velocity * dt;
        }
    }

    // A box: transform.position +- localScale / 2.
    public class Collider : Component
    {
        internal bool Hit(Vector3 origin, Vector3 direction, float distance)
        {
            // near starts at 0, so a ray that starts inside a box counts as a hit. Unity's
            // raycasts do not detect a collider that contains the origin.
            float near = 0, far = distance;
            for (int i = 0; i < 3; i++)
            {
                float low = transform.position[i] - transform.localScale[i] / 2, high = low + transform.localScale[i];
                if (Mathf.Abs(direction[i]) < 1e-6f)
                {
                    if (origin[i] < low || origin[i] > high) return false;
                    continue;
                }
                float t1 = (low - origin[i]) / direction[i], t2 = (high - origin[i]) / direction[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            return near <= far;
        }
    }

    /// <summary>
    /// Hit ignores radius and tests the box of the transform, unlike Unity's sphere.
    /// </summary>
    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public PhysicMaterial material { get; set; }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial(string name) => this.name = name;

        public float dynamicFriction { get; set; }
        public float staticFriction { get; set; }
        public float bounciness { get; set; }
        public PhysicMaterialCombine frictionCombine { get; set; }
        public PhysicMaterialCombine bounceCombine { get; set; }
    }

    public struct ContactPoint
    {
        public Vector3 normal { get; set; }
    }

    // Host: filled in by whoever reports the contact.
    public class Collision
    {
        public GameObject gameObject { get; set; }
        public ContactPoint[] contacts { get; set; }
        public Vector3 relativeVelocity { get; set; }
    }

    public struct LayerMask
    {
        int mask;

        public static implicit operator int(LayerMask layers) => layers.mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { mask = mask };
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            foreach (var collider in Engine.Live<Collider>())
                if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Hit(origin, direction.normalized, maxDistance))
                    return true;
            return false;
        }
    }
}
