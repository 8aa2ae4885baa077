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

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81F, 0);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            return false;
        }

        internal static void Simulate()
        {
        }

        internal static void Clear()
        {
            gravity = new Vector3(0, -9.81F, 0);
        }
    }
}
