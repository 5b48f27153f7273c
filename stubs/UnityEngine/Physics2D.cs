// Stand-in for Unity's 2D physics: plain bodies with gravity, damping and forces, box colliders,
// raycasts and trigger messages. No collision solver; joints keep what is set on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public float mass = 1;
        public float gravityScale = 1;
        public float linearDamping;
        public Vector2 linearVelocity;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            linearVelocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        internal abstract Vector2 min { get; }

        internal abstract Vector2 max { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        /// <summary>
        /// The box ignores the transform's rotation and scale, unlike Unity, whose BoxCollider2D
        /// turns and scales with its object.
        /// </summary>
        internal override Vector2 min => (Vector2)transform.position + offset - size / 2;

        internal override Vector2 max => (Vector2)transform.position + offset + size / 2;
    }

    public class SpringJoint2D : Component
    {
        public bool autoConfigureDistance = true;
        public Vector2 connectedAnchor;
        public float distance;
        public float frequency;
        public float dampingRatio;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static Vector2 gravity = new Vector2(0, -9.81f);

        // The nearest box the ray meets; a ray that starts inside a box hits at its origin.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            direction = direction.normalized;
            RaycastHit2D nearest = default;
            foreach (var collider in Host.Live<Collider2D>())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }

                float enter = 0, exit = distance;
                float[] from = { origin.x, origin.y }, along = { direction.x, direction.y };
                float[] low = { collider.min.x, collider.min.y }, high = { collider.max.x, collider.max.y };
                for (int axis = 0; axis < 2 && enter <= exit; axis++)
                {
                    if (Math.Abs(along[axis]) < 1e-6f)
                    {
                        exit = from[axis] < low[axis] || from[axis] > high[axis] ? -1 : exit;
                        continue;
                    }

                    float a = (low[axis] - from[axis]) / along[axis], b = (high[axis] - from[axis]) / along[axis];
                    enter = Math.Max(enter, Math.Min(a, b));
                    exit = Math.Min(exit, Math.Max(a, b));
                }

                if (enter <= exit && (nearest.collider == null || enter < nearest.distance))
                {
                    nearest = new RaycastHit2D { collider = collider, point = origin + direction * enter, distance = enter };
                }
            }

            return nearest;
        }

        internal static void Simulate(float step)
        {
            foreach (var body in Host.Live<Rigidbody2D>())
            {
                if (body.bodyType == RigidbodyType2D.Dynamic)
                {
                    body.linearVelocity += gravity * body.gravityScale * step;
                    body.linearVelocity /= 1 + body.linearDamping * step;
                }

                body.position += body.linearVelocity * step;
            }

            var colliders = Host.Live<Collider2D>();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if ((a.isTrigger || b.isTrigger) && (bodyA || bodyB) && bodyA != bodyB
                        && a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y)
                    {
                        now.Add((a, b));
                    }
                }
            }

            // Only enter and exit messages are raised here; Unity also sends OnTriggerStay2D while
            // a pair keeps overlapping.
            foreach (var (a, b) in now)
            {
                if (!touching.Contains((a, b)))
                {
                    Notify(a, b, "OnTriggerEnter2D");
                }
            }

            foreach (var (a, b) in touching)
            {
                if (!now.Contains((a, b)))
                {
                    Notify(a, b, "OnTriggerExit2D");
                }
            }

            touching = now;
        }

        private static void Notify(Collider2D a, Collider2D b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
            {
                if (!self)
                {
                    continue;
                }

                var targets = new List<Component>(self.gameObject.components);
                Rigidbody2D body = self.attachedRigidbody;
                if (body && body.gameObject != self.gameObject)
                {
                    targets.AddRange(body.gameObject.components);
                }

                foreach (var target in targets)
                {
                    // Only behaviours whose isOn holds get the message, whereas Unity also
                    // delivers trigger messages to disabled scripts.
                    if (target is Behaviour behaviour && behaviour.isOn)
                    {
                        Host.Send(behaviour, message, other);
                    }
                }
            }
        }

        internal static void Reset() => touching.Clear();
    }
}
