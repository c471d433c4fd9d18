// Stand-in for part of the Unity engine (UnityEngine physics components: rigidbodies, colliders, joints), written for this project; not Unity's code.
using System;

namespace UnityEngine
{
    /// <summary>Holds the flags and velocity the game sets; no physics runs.</summary>
    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }

        /// <summary>Applied as an impulse on a body of mass 1: added to velocity at once.</summary>
        public void AddForce(Vector3 force) { velocity = velocity + force; }
    }

    public class Collider : Component
    {
        // Unity's Collider is a Component with its own enabled flag (it is not a Behaviour).
        public bool enabled { get; set; } = true;

        /// <summary>
        /// World box: a BoxCollider's center and size scaled by the transform's lossyScale, around
        /// transform.position, axis aligned (rotation ignored). Any other collider: a zero-size box
        /// at transform.position.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 position = transform.position;
                if (this is BoxCollider box)
                {
                    Vector3 scale = transform.lossyScale;
                    Vector3 size = Vector3.Scale(box.size, scale);
                    size = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z));
                    return new Bounds(position + Vector3.Scale(box.center, scale), size);
                }
                return new Bounds(position, Vector3.zero);
            }
        }

        /// <summary>The point of bounds nearest to position (position itself when inside).</summary>
        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds b = bounds;
            Vector3 lo = b.min, hi = b.max;
            return new Vector3(
                Math.Clamp(position.x, lo.x, hi.x),
                Math.Clamp(position.y, lo.y, hi.y),
                Math.Clamp(position.z, lo.z, hi.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class CharacterController : Collider
    {
        /// <summary>Settable here (not in Unity) so the host can say whether the character stands on ground.</summary>
        public bool isGrounded { get; set; }

        /// <summary>Moves the transform by motion; nothing is collided with.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            transform.position = transform.position + motion;
            return CollisionFlags.None;
        }
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4,
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
    }

    public class CharacterJoint : Joint
    {
    }

    public class FixedJoint : Joint
    {
    }
}
