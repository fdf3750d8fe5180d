// Stand-in for the Unity engine's 2D physics (UnityEngine), axis-aligned boxes only: bodies fall and
// move, solid boxes stop them, overlapping pairs get the trigger and collision messages, and rays
// find the nearest box.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;

        /// <summary>Where the last physics step left the body, to tell which way it has moved since.</summary>
        [NonSerialized]
        internal Vector2? last_position;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        /// <summary>A force over one physics step, at a mass of 1.</summary>
        public void AddForce(Vector2 force) => velocity += force * Engine.frame_time;
    }

    public class Collider2D : Behaviour
    {
        private static int _count;
        [NonSerialized]
        internal int id = ++_count;

        public bool isTrigger;
        public Vector2 offset;

        internal virtual Vector2 extent => Vector2.zero;
        internal Vector2 center => (Vector2)transform.position + offset;
        internal Vector2 min => center - extent;
        internal Vector2 max => center + extent;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// The half size ignores the transform's scale and rotation. In Unity, the box grows with
        /// the scale and turns with the object.
        /// </summary>
        internal override Vector2 extent => size / 2;
    }

    public class Collision2D
    {
        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;

        internal Collision2D(Collider2D collider) { this.collider = collider; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;

        public Transform transform => collider?.transform;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector2 gravity = new Vector2(0, -9.81f);

        /// <summary>Boxes overlap past this depth; solid ones touch within contact_gap.</summary>
        private const float depth = 1e-3f;
        private const float contact_gap = 0.01f;

        internal static HashSet<(int, int, bool)> contacts = new HashSet<(int, int, bool)>();

        private static List<Collider2D> Colliders() => Engine.objects
            .Where(o => o && o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<Collider2D>())
            .Where(c => c.enabled).ToList();

        /// <summary>The nearest box that the segment touches, triggers included, or none.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = direction.normalized;
            RaycastHit2D best = new RaycastHit2D { distance = float.MaxValue };
            foreach (Collider2D c in Colliders())
            {
                float near = 0, far = distance;
                if ((layerMask & (1 << c.gameObject.layer)) != 0
                    && Slab(origin.x, d.x, c.min.x, c.max.x, ref near, ref far)
                    && Slab(origin.y, d.y, c.min.y, c.max.y, ref near, ref far)
                    && near < best.distance)
                {
                    best = new RaycastHit2D { collider = c, distance = near };
                }
            }
            // With no hit, the result keeps distance float.MaxValue, whereas Unity's empty hit has
            // distance 0.
            return best;
        }

        private static bool Slab(float origin, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-9f)
            {
                return origin >= min && origin <= max;
            }
            float t1 = (min - origin) / d, t2 = (max - origin) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        private static (float x, float y) Overlap(Collider2D a, Collider2D b) => (
            Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x),
            Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y));

        internal static void Step(float dt)
        {
            List<Collider2D> colliders = Colliders();
            List<Rigidbody2D> bodies = Engine.objects.Where(o => o && o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<Rigidbody2D>())
                .OrderBy(b => b.transform.position.y).ToList();
            HashSet<GameObject> moving = new HashSet<GameObject>(bodies.Select(b => b.gameObject));
            foreach (Rigidbody2D body in bodies)
            {
                // Every body falls and moves here. Unlike Unity, there is no kinematic or static
                // body type, no mass other than 1 and no drag.
                body.velocity += gravity * body.gravityScale * dt;
                body.position += body.velocity * dt;
                Vector2 moved = body.position - (body.last_position ?? body.position - body.velocity * dt);
                Collider2D own = body.GetComponent<Collider2D>();
                foreach (Collider2D other in colliders.Where(c => own != null && own.enabled && !own.isTrigger && !c.isTrigger && c.gameObject != own.gameObject))
                {
                    (float x, float y) = Overlap(own, other);
                    if (x <= depth || y <= depth)
                    {
                        continue;
                    }
                    // A body that moved into a solid box is pushed back out on the shallower axis; a
                    // box that has no body stops it whichever way it came.
                    bool fixed_box = !moving.Contains(other.gameObject);
                    Vector2 toward = other.center - own.center;
                    if (x < y && (fixed_box || toward.x * moved.x > 0))
                    {
                        body.position += new Vector2(toward.x > 0 ? -x : x, 0);
                        body.velocity.x = 0;
                    }
                    else if (x >= y && (fixed_box || toward.y * moved.y > 0))
                    {
                        body.position += new Vector2(0, toward.y > 0 ? -y : y);
                        body.velocity.y = 0;
                    }
                }
                body.last_position = body.position;
            }

            HashSet<(int, int, bool)> now = new HashSet<(int, int, bool)>();
            List<(Collider2D a, Collider2D b, bool trigger, bool enter)> pairs = new List<(Collider2D, Collider2D, bool, bool)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !moving.Contains(a.gameObject) && !moving.Contains(b.gameObject))
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    (float x, float y) = Overlap(a, b);
                    bool touching = trigger
                        ? x > depth && y > depth
                        : x > depth && y > -contact_gap || y > depth && x > -contact_gap;
                    if (touching)
                    {
                        (int, int, bool) key = (Math.Min(a.id, b.id), Math.Max(a.id, b.id), trigger);
                        now.Add(key);
                        pairs.Add((a, b, trigger, !contacts.Contains(key)));
                    }
                }
            }
            contacts = now;
            foreach ((Collider2D a, Collider2D b, bool trigger, bool enter) in pairs)
            {
                // Only Enter and Stay messages are sent. Unlike Unity, a pair that stops touching
                // gets no OnTriggerExit2D or OnCollisionExit2D.
                string message = (trigger ? "OnTrigger" : "OnCollision") + (enter ? "Enter2D" : "Stay2D");
                Send(a, b, message, trigger);
                Send(b, a, message, trigger);
            }
        }

        private static void Send(Collider2D to, Collider2D other, string message, bool trigger)
        {
            foreach (MonoBehaviour behaviour in to.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (behaviour && to.gameObject.activeInHierarchy)
                {
                    // Only handlers that take one parameter are found, because Call matches the
                    // argument count. Unity also calls these messages when the handler takes no
                    // parameter.
                    Engine.Call(behaviour, message, trigger ? other : new Collision2D(other));
                }
            }
        }
    }
}
