// Stand-in for Unity's physics: rigidbodies moved each fixed step, sphere colliders, and the
// trigger and collision messages sent when two colliders start to overlap. Plain: no gravity,
// no inertia tensor (torque is divided by mass) and no collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse }

    public class Rigidbody : Component
    {
        public float mass = 1, drag, angularDrag = 0.05f;
        public Vector3 velocity, angularVelocity;
        // What Force and Acceleration add is applied at the next fixed step.
        private Vector3 acceleration, angularAcceleration;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            Add(ref acceleration, ref velocity, force, mode);

        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) =>
            Add(ref angularAcceleration, ref angularVelocity, transform.rotation * new Vector3(x, y, z), mode);

        /// <summary>Pushes away from position, falling off to nothing at radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            var away = transform.position - explosionPosition;
            if (away.magnitude < explosionRadius)
                AddForce(away.normalized * explosionForce * (1 - away.magnitude / explosionRadius));
        }

        private void Add(ref Vector3 pending, ref Vector3 rate, Vector3 amount, ForceMode mode)
        {
            if (mode is ForceMode.Force or ForceMode.Impulse)
                amount /= mass;
            if (mode == ForceMode.Impulse)
                rate += amount;
            else
                pending += amount;
        }

        internal void Step(float dt)
        {
            velocity = (velocity + acceleration * dt) * Mathf.Clamp01(1 - drag * dt);
            angularVelocity = (angularVelocity + angularAcceleration * dt) * Mathf.Clamp01(1 - angularDrag * dt);
            acceleration = angularAcceleration = Vector3.zero;
            transform.position += velocity * dt;
            var turn = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (turn > 0)
                transform.rotation = (Quaternion.AngleAxis(turn, angularVelocity) * transform.rotation).normalized;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>A sphere that grows with the largest of its object's scales.</summary>
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal float WorldRadius {
            get {
                var scale = transform.localScale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    internal static class Physics
    {
        private static HashSet<(SphereCollider, SphereCollider)> touching = new();

        internal static void Reset() => touching.Clear();

        internal static void Step(float dt)
        {
            var live = Scene.Objects.Where(o => o.activeInHierarchy).ToList();
            var bodies = live.Select(o => o.GetComponent<Rigidbody>()).Where(body => body != null).ToList();
            foreach (var body in bodies)
                body.Step(dt);
            var moving = bodies.Select(body => body.gameObject).ToHashSet();
            var colliders = live.Select(o => o.GetComponent<SphereCollider>()).Where(c => c != null).ToList();
            var now = colliders.SelectMany((a, i) => colliders.Skip(i + 1).Select(b => (a, b)))
                .Where(p => (moving.Contains(p.a.gameObject) || moving.Contains(p.b.gameObject))
                    && Vector3.Distance(p.a.transform.position, p.b.transform.position) < p.a.WorldRadius + p.b.WorldRadius)
                .ToHashSet();
            var started = now.Where(pair => !touching.Contains(pair)).ToList();
            touching = now;
            foreach (var (a, b) in started)
            {
                Touch(a, b);
                Touch(b, a);
            }
        }

        private static Rigidbody Body(Component c) => c.GetComponent<Rigidbody>();

        private static void Touch(SphereCollider self, SphereCollider other)
        {
            if (self.isTrigger || other.isTrigger)
            {
                self.gameObject.SendMessage("OnTriggerEnter", other);
                return;
            }
            var toward = (other.transform.position - self.transform.position).normalized;
            self.gameObject.SendMessage("OnCollisionEnter", new Collision {
                gameObject = other.gameObject,
                relativeVelocity = (Body(self)?.velocity ?? Vector3.zero) - (Body(other)?.velocity ?? Vector3.zero),
                contacts = new[] { new ContactPoint { point = self.transform.position + toward * self.WorldRadius } },
            });
        }
    }
}
