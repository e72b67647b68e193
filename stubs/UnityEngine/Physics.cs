// Stand-in for Unity's physics (Rigidbody, Rigidbody2D, Collider, SphereCollider, Collision,
// Physics.OverlapSphere). Physics is not simulated: a Rigidbody keeps the velocity and drag it is
// given, AddForce moves nothing, and no collision or trigger message is sent.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force
    }

    public enum ForceMode2D
    {
        Force
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;

        public void AddForce(Vector3 force, ForceMode mode)
        {
        }
    }

    public class Rigidbody2D : Component
    {
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
        }
    }

    public class Collider : Component
    {
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Collision
    {
    }

    public static class Physics
    {
        /// <summary>
        /// The sphere colliders of active scene objects that meet the sphere.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> found = new List<Collider>();
            foreach (SphereCollider c in Player.Colliders())
            {
                if (Vector3.Distance(c.transform.position, position) <= radius + c.radius)
                    found.Add(c);
            }

            return found.ToArray();
        }
    }
}
