// A stand-in for the Unity engine: colliders, bodies and physics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public override string ToString() => $"{GetType().Name}: enabled {enabled}; trigger {isTrigger}";
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;

        /// <summary>
        /// Acts as ForceMode.Force with a mass of 1: Unity divides the force by the body's mass,
        /// and this stub has no mass at all.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force * Time.fixedDeltaTime;

        public override string ToString() => $"Rigidbody: velocity {velocity}; useGravity {useGravity}; isKinematic {isKinematic}";
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
    }

    /// <summary>
    /// Carries only the collider; Unity's RaycastHit also gives the hit point, normal and distance.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Transform transform => collider.transform;
    }

    /// <summary>
    /// A plain physics step: gravity, landing on top of solid boxes, contact messages and rays.
    /// </summary>
    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81F, 0);

        static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

        /// <summary>
        /// The nearest collider that the ray enters within maxDistance; one that holds its start is not hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float nearest = maxDistance;
            foreach (BoxCollider collider in Colliders())
            {
                (Vector3 min, Vector3 max) = Bounds(collider);
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    float origin = Axis(ray.origin, axis), direction = Axis(ray.direction, axis);
                    float near = (Axis(min, axis) - origin) / direction, far = (Axis(max, axis) - origin) / direction;
                    if (direction == 0)
                    {
                        bool within = origin >= Axis(min, axis) && origin <= Axis(max, axis);
                        (near, far) = (within ? float.NegativeInfinity : float.PositiveInfinity, float.PositiveInfinity);
                    }
                    enter = Math.Max(enter, Math.Min(near, far));
                    exit = Math.Min(exit, Math.Max(near, far));
                }
                if (enter > 0 && enter <= exit && enter <= nearest)
                {
                    nearest = enter;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }

        static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        static IEnumerable<BoxCollider> Colliders() => Engine.objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.GetComponents<BoxCollider>()).Where(c => c.enabled);

        /// <summary>
        /// The world box: the center and size through the transform's position and scale.
        /// </summary>
        static (Vector3, Vector3) Bounds(BoxCollider collider)
        {
            Vector3 center = collider.transform.TransformPoint(collider.center), size = Vector3.Scale(collider.transform.lossyScale, collider.size);
            Vector3 half = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) / 2;
            return (center - half, center + half);
        }

        static bool Touch(BoxCollider a, BoxCollider b)
        {
            (Vector3 aMin, Vector3 aMax) = Bounds(a);
            (Vector3 bMin, Vector3 bMax) = Bounds(b);
            return aMin.x <= bMax.x + 1E-04F && bMin.x <= aMax.x + 1E-04F
                && aMin.y <= bMax.y + 1E-04F && bMin.y <= aMax.y + 1E-04F
                && aMin.z <= bMax.z + 1E-04F && bMin.z <= aMax.z + 1E-04F;
        }

        /// <summary>
        /// Moves the bodies, then sends the messages of the contacts that begin, last and end.
        /// </summary>
        internal static void Simulate()
        {
            foreach (Rigidbody body in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Rigidbody>()).Where(b => !b.isKinematic))
            {
                if (body.useGravity)
                {
                    body.velocity += gravity * Time.fixedDeltaTime;
                }
                Vector3 move = body.velocity * Time.fixedDeltaTime;
                BoxCollider solid = body.GetComponent<BoxCollider>();
                // Only a downward move is cut short, and only by the top of another solid box;
                // Unity's solver also stops sideways and upward moves into colliders.
                if (move.y < 0 && solid != null && solid.enabled && !solid.isTrigger)
                {
                    (Vector3 min, Vector3 max) = Bounds(solid);
                    foreach (BoxCollider other in Colliders().Where(c => !c.isTrigger && c.gameObject != body.gameObject))
                    {
                        (Vector3 otherMin, Vector3 otherMax) = Bounds(other);
                        if (min.x < otherMax.x && otherMin.x < max.x && min.z < otherMax.z && otherMin.z < max.z
                            && otherMax.y <= min.y + 1E-04F && otherMax.y > min.y + move.y)
                        {
                            move.y = otherMax.y - min.y;
                            body.velocity.y = 0;
                        }
                    }
                }
                body.transform.position += move;
            }

            HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
            BoxCollider[] colliders = Colliders().ToArray();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    BoxCollider a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null
                        || !Active(a) || !Active(b) || !Touch(a, b))
                    {
                        continue;
                    }
                    touching.Add((a, b));
                    bool trigger = a.isTrigger || b.isTrigger;
                    // Lasting solid contacts send nothing here, and the loop below sends only
                    // OnTriggerExit; Unity also sends OnCollisionStay and OnCollisionExit.
                    if (!contacts.Contains((a, b)))
                    {
                        Send(a, b, trigger ? "OnTriggerEnter" : "OnCollisionEnter");
                    }
                    else if (trigger)
                    {
                        Send(a, b, "OnTriggerStay");
                    }
                }
            }
            foreach ((BoxCollider a, BoxCollider b) in contacts.Where(pair => !touching.Contains(pair)))
            {
                if (Active(a) && Active(b) && (a.isTrigger || b.isTrigger))
                {
                    Send(a, b, "OnTriggerExit");
                }
            }
            contacts = touching;
        }

        static bool Active(Collider collider) => collider.enabled && collider.gameObject.activeInHierarchy;

        /// <summary>
        /// The message goes to each behaviour of both objects that defines it, with the other side.
        /// </summary>
        static void Send(BoxCollider a, BoxCollider b, string message)
        {
            foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
            {
                object argument = message == "OnCollisionEnter" ? new Collision { gameObject = other.gameObject } : other;
                foreach (MonoBehaviour behaviour in self.gameObject.GetComponents<MonoBehaviour>())
                {
                    Engine.Call(behaviour, message, argument);
                }
            }
        }

        internal static void Clear()
        {
            gravity = new Vector3(0, -9.81F, 0);
            contacts.Clear();
        }
    }
}
