// Stand-in for the Unity engine's physics: Rigidbody bodies fly under gravity into BoxColliders
// and get OnCollisionEnter at the entry point; HingeJoint keeps its spring.
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Motion here is a plain step: gravity is added to velocity, the body sweeps in a straight
    /// line against box bounds, and at the nearest entry it stops dead and its own behaviours alone
    /// get OnCollisionEnter, whereas Unity also tells the struck object and resolves bounce and
    /// friction.
    /// </summary>
    public enum ForceMode
    {
        Impulse
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        internal static void Step(float dt)
        {
            if (dt <= 0f)
                return;
            foreach (Rigidbody body in Engine.objects.ToList().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Rigidbody>()).ToList())
            {
                if (body.isKinematic || body.destroyed)
                    continue;
                body.velocity += gravity * dt;
                Vector3 from = body.transform.position, to = from + body.velocity * dt;
                body.transform.rotation = body.transform.rotation * Quaternion.Euler(body.angularVelocity * (Mathf.Rad2Deg * dt));
                BoxCollider hit = null;
                float nearest = 1f;
                foreach (BoxCollider box in Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<BoxCollider>()))
                {
                    if (!box.enabled || box.transform.root == body.transform.root)
                        continue;
                    float t = Entry(box.bounds, from, to);
                    if (t >= 0f && t <= nearest)
                    {
                        nearest = t;
                        hit = box;
                    }
                }
                if (hit == null)
                {
                    body.transform.position = to;
                    continue;
                }
                Vector3 point = from + (to - from) * nearest;
                body.transform.position = point;
                body.velocity = Vector3.zero;
                Collision collision = new Collision { collider = hit, gameObject = hit.gameObject, contacts = new[] { new ContactPoint { point = point } } };
                foreach (MonoBehaviour b in body.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Engine.Send(b, "OnCollisionEnter", collision);
            }
        }

        // Where the segment enters the box, as a fraction of its length; -1 when it does not,
        // or when it starts inside.
        static float Entry(Bounds b, Vector3 from, Vector3 to)
        {
            float[] f = { from.x, from.y, from.z }, d = { to.x - from.x, to.y - from.y, to.z - from.z };
            float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0f)
                {
                    if (f[i] < min[i] || f[i] > max[i])
                        return -1f;
                    continue;
                }
                float t1 = (min[i] - f[i]) / d[i], t2 = (max[i] - f[i]) / d[i];
                enter = System.Math.Max(enter, System.Math.Min(t1, t2));
                exit = System.Math.Min(exit, System.Math.Max(t1, t2));
            }
            return enter <= exit && enter > 0f && enter <= 1f ? enter : -1f;
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;

        // An impulse changes velocity by force / mass.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            // The mode is ignored, so every call acts as Unity's Impulse, the only member this
            // enum has.
            velocity += force / mass;
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode)
        {
            AddForce(transform.rotation * force, mode);
        }

        // Spin about the body's own axes, capped at Unity's default of 7 radians a second.
        public void AddRelativeTorque(float x, float y, float z, ForceMode mode)
        {
            // Torque is divided by mass here, while Unity divides it by the inertia tensor.
            angularVelocity += new Vector3(x, y, z) / mass;
            if (angularVelocity.magnitude > 7f)
                angularVelocity = angularVelocity * (7f / angularVelocity.magnitude);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        // The world box around the turned collider.
        public override Bounds bounds
        {
            get
            {
                Quaternion r = transform.rotation;
                // The transform's scale is ignored here, while Unity's world bounds include it.
                Vector3 ax = r * new Vector3(size.x / 2f, 0f, 0f), ay = r * new Vector3(0f, size.y / 2f, 0f), az = r * new Vector3(0f, 0f, size.z / 2f);
                Vector3 e = new Vector3(Abs(ax.x) + Abs(ay.x) + Abs(az.x), Abs(ax.y) + Abs(ay.y) + Abs(az.y), Abs(ax.z) + Abs(ay.z) + Abs(az.z));
                return new Bounds(transform.position + r * center, e * 2f);
            }
        }

        static float Abs(float f) => System.Math.Abs(f);
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct JointSpring
    {
        public float spring, damper, targetPosition;
    }

    public class HingeJoint : Component
    {
        public JointSpring spring;
    }
}
