// Stand-in for the Unity engine: 2D colliders, rigid bodies and queries. Shapes are tested by
// their bounds; bodies move by gravity and force and come to rest on top of solid colliders
// that have no body; overlapping pairs get the trigger and collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        // The shape's box in local space, before the offset.
        internal abstract void LocalBox(out Vector2 center, out Vector2 size);

        // Offset and shape scaled, and mirrored, by the transform.
        public Bounds bounds
        {
            get
            {
                LocalBox(out Vector2 center, out Vector2 size);
                Vector3 s = transform.lossyScale;
                Vector2 c = offset + center;
                return new Bounds(transform.position + new Vector3(c.x * s.x, c.y * s.y, 0),
                    new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override void LocalBox(out Vector2 center, out Vector2 size) { center = Vector2.zero; size = this.size; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override void LocalBox(out Vector2 center, out Vector2 size) { center = Vector2.zero; size = new Vector2(2 * radius, 2 * radius); }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override void LocalBox(out Vector2 center, out Vector2 size) => Box(points, out center, out size);

        internal static void Box(Vector2[] points, out Vector2 center, out Vector2 size)
        {
            Vector2 min = points[0], max = points[0];
            foreach (Vector2 p in points)
            {
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }
            center = (min + max) * 0.5f;
            size = max - min;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override void LocalBox(out Vector2 center, out Vector2 size) => PolygonCollider2D.Box(points, out center, out size);
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
        public float mass = 1;
        public Vector2 velocity;
        [NonSerialized] Vector2 force;

        public void AddForce(Vector2 force) => this.force += force;

        internal void Move(float dt)
        {
            velocity += Physics2D.gravity * gravityScale * dt + force / mass * dt;
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class HingeJoint2D : Behaviour
    {
        public bool useMotor = true;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Collider2D collider;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        // With a zero direction: the enabled colliders of active objects under the point, on the
        // mask's layers.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = ~0)
        {
            // Direction and distance are not read, so the only hits are colliders whose bounds
            // hold the origin; Unity instead casts along the direction for the distance. The
            // default mask of ~0 also takes every layer, where Unity's default leaves out Ignore
            // Raycast.
            foreach (Collider2D c in CollidersAt(origin, layerMask)) return new RaycastHit2D { collider = c };
            return new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = ~0)
        {
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in CollidersAt(origin, layerMask)) hits.Add(new RaycastHit2D { collider = c });
            return hits.ToArray();
        }

        internal static List<Collider2D> CollidersAt(Vector2 point, int layerMask)
        {
            var found = new List<Collider2D>();
            foreach (Collider2D c in Colliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.Contains(point)) found.Add(c);
            return found;
        }

        static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (GameObject go in Host.LiveObjects())
                if (go.activeInHierarchy && !go.waiting)
                    foreach (Component c in go.components)
                        if (c is Collider2D col && col.enabled && col) list.Add(col);
            return list;
        }

        // Moves the bodies, rests them on solid ground, then sends enter and exit messages for
        // pairs that started or stopped overlapping.
        internal static void Step(float dt)
        {
            foreach (GameObject go in Host.LiveObjects())
                if (go.activeInHierarchy && !go.waiting && go.GetComponent<Rigidbody2D>() is Rigidbody2D body) body.Move(dt);
            List<Collider2D> colliders = Colliders();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((!ra && !rb) || ReferenceEquals(ra, rb) || !a.bounds.Intersects(b.bounds)) continue;
                    if (!a.isTrigger && !b.isTrigger) { Rest(ra, a, b, rb, dt); Rest(rb, b, a, ra, dt); }
                    touching.Add((a, b));
                }
            // Only Enter and Exit are sent; Unity also sends Stay messages on each step that a
            // pair keeps overlapping.
            foreach ((Collider2D, Collider2D) pair in touching)
                if (!contacts.Contains(pair)) Notify(pair.Item1, pair.Item2, "Enter");
            foreach ((Collider2D, Collider2D) pair in new List<(Collider2D, Collider2D)>(contacts))
                if (!touching.Contains(pair)) Notify(pair.Item1, pair.Item2, "Exit");
            contacts.Clear();
            contacts.UnionWith(touching);
        }

        // A falling body that reaches the top of a solid collider without a body stops on it.
        static void Rest(Rigidbody2D body, Collider2D own, Collider2D ground, Rigidbody2D groundBody, float dt)
        {
            if (!body || groundBody || body.velocity.y > 0) return;
            float depth = ground.bounds.max.y - own.bounds.min.y;
            if (depth < 0 || depth > -body.velocity.y * dt + 0.05f) return;
            body.transform.position += new Vector3(0, depth, 0);
            body.velocity = new Vector2(body.velocity.x, 0);
        }

        static void Notify(Collider2D a, Collider2D b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            if (a && a.gameObject.activeInHierarchy) Send(a, b, phase, trigger);
            if (b && b.gameObject.activeInHierarchy) Send(b, a, phase, trigger);
        }

        static void Send(Collider2D self, Collider2D other, string phase, bool trigger)
        {
            foreach (Component c in self.gameObject.components.ToArray())
            {
                if (!(c is MonoBehaviour) || !c) continue;
                if (trigger) Host.Send(c, "OnTrigger" + phase + "2D", other);
                else Host.Send(c, "OnCollision" + phase + "2D", new Collision2D { gameObject = other.gameObject, collider = other });
            }
        }
    }
}
