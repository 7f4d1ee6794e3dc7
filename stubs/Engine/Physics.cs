// Stand-in for the game engine's 2D physics (UnityEngine): each frame a Rigidbody2D moves its object
// by its velocity, and its circle colliders are tested against the enabled colliders (circles and
// boxes) of objects without a rigidbody. Triggers get OnTriggerEnter2D once per entry; a solid hit
// pushes the mover out and sends OnCollisionEnter2D, then OnCollisionStay2D while touching. No
// gravity, mass, rotation or layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
    }

    public sealed class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    internal static class Physics2D
    {
        const float Skin = 0.001f, MaxStep = 0.05f;
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step(float dt)
        {
            List<GameObject> active = Engine.Objects;
            List<Collider2D> statics = active.Where(o => o.GetComponent<Rigidbody2D>() == null)
                .SelectMany(o => o.components.OfType<Collider2D>()).ToList();
            HashSet<(Collider2D, Collider2D)> stayed = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D body in active.Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null))
            {
                int steps = Math.Max(1, (int)Math.Ceiling((body.velocity * dt).magnitude / MaxStep));
                for (int i = 0; i < steps && body.gameObject.activeInHierarchy; i++)
                {
                    body.transform.position += (Vector3)(body.velocity * (dt / steps));
                    foreach (CircleCollider2D mover in body.gameObject.components.OfType<CircleCollider2D>().ToList())
                        foreach (Collider2D other in statics)
                            Test(mover, other, stayed);
                }
            }
        }

        static void Test(CircleCollider2D mover, Collider2D other, HashSet<(Collider2D, Collider2D)> stayed)
        {
            var pair = (mover, other);
            if (!mover.enabled || !other.enabled || !mover.gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy)
            {
                touching.Remove(pair);
                return;
            }
            // The circle is centred on the transform position and uses its unscaled radius,
            // ignoring any offset or object scale. Unity scales colliders with their transform.
            Vector2 p = mover.transform.position;
            Vector2 q = Closest(p, other, out Vector2 normal);
            float dist = (p - q).magnitude;
            bool trigger = mover.isTrigger || other.isTrigger;
            // When a pair stops touching, or a collider is disabled (see above), the pair is only
            // dropped. No OnTriggerExit2D, OnCollisionExit2D or OnTriggerStay2D is sent, whereas
            // Unity sends all three.
            if (dist >= mover.radius + (trigger ? 0 : Skin)) { touching.Remove(pair); return; }
            bool entered = touching.Add(pair);
            if (trigger)
            {
                if (entered)
                {
                    Engine.Send(mover.gameObject, "OnTriggerEnter2D", other);
                    Engine.Send(other.gameObject, "OnTriggerEnter2D", mover);
                }
                return;
            }
            if (dist < mover.radius) mover.transform.position = (Vector3)(q + normal * mover.radius);
            if (!entered && !stayed.Add(pair)) return;
            string message = entered ? "OnCollisionEnter2D" : "OnCollisionStay2D";
            ContactPoint2D[] at = { new ContactPoint2D { point = q, normal = normal } };
            ContactPoint2D[] back = { new ContactPoint2D { point = q, normal = -normal } };
            Engine.Send(mover.gameObject, message, new Collision2D { gameObject = other.gameObject, contacts = at });
            Engine.Send(other.gameObject, message, new Collision2D { gameObject = mover.gameObject, contacts = back });
        }

        // The point of the other collider nearest to p, and the normal from it towards p.
        static Vector2 Closest(Vector2 p, Collider2D other, out Vector2 normal)
        {
            Vector2 c = other.transform.position;
            if (other is CircleCollider2D circle)
            {
                normal = (p - c).magnitude > 0 ? (p - c).normalized : new Vector2(0, 1);
                return c + normal * circle.radius;
            }
            Vector2 h = ((BoxCollider2D)other).size / 2;
            Vector2 q = new Vector2(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y));
            if ((p - q).magnitude > 0)
            {
                normal = (p - q).normalized;
                return q;
            }
            // Inside the box: out through the nearest side.
            float dx = h.x - Math.Abs(p.x - c.x), dy = h.y - Math.Abs(p.y - c.y);
            normal = dx < dy ? new Vector2(Math.Sign(p.x - c.x + 1e-9f), 0) : new Vector2(0, Math.Sign(p.y - c.y + 1e-9f));
            return dx < dy ? new Vector2(c.x + normal.x * h.x, p.y) : new Vector2(p.x, c.y + normal.y * h.y);
        }
    }
}
