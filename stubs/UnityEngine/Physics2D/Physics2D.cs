// Plain stand-in for the Unity engine: Physics2D, the 2D physics step (move bodies, push bodies out of solid colliders, trigger and collision messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        // Colliders closer than this count as touching (Box2D keeps contacts within a small skin).
        private const float ContactSkin = 0.01f;
        private const int Iterations = 8;
        // As in Box2D's position correction, a body is pushed out by at most this much per step, so a
        // collider moved by its transform can pass over a body instead of sweeping it along.
        private const float MaxCorrection = 0.2f;

        /// <summary>
        /// Gravity is fixed here. Unity exposes Physics2D.gravity as a settable property with this
        /// same default.
        /// </summary>
        private static readonly Vector2 Gravity = new Vector2(0f, -9.81f);

        private static HashSet<Pair> s_Contacts = new HashSet<Pair>();

        internal struct Shape
        {
            public bool circle;
            public Vector2 center;
            public Vector2 half;
            public float radius;
            // A box's own axes and half extents along them (half is its axis-aligned bound).
            public Vector2 ux, uy, ext;
        }

        private struct Pair : IEquatable<Pair>
        {
            public Collider2D a;
            public Collider2D b;
            public bool trigger;

            public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) && trigger == o.trigger; }
            public override bool Equals(object o) { return o is Pair p && Equals(p); }
            public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a) * 31 + System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b) + (trigger ? 1 : 0); }
        }

        static Physics2D()
        {
            EngineHooks.FixedStep += Step;
            EngineHooks.Reset += () => s_Contacts = new HashSet<Pair>();
        }

        /// <summary>
        /// An empty body: calling it only makes sure the static constructor has run and has hooked
        /// Step onto the fixed step. Unity's Physics2D has no such member.
        /// </summary>
        internal static void Start()
        {
        }

        internal static Shape ShapeOf(Collider2D collider)
        {
            Vector2 c, ax, ay;
            collider.WorldAxes(out c, out ax, out ay);
            Shape s = new Shape { center = c };
            CircleCollider2D circle = collider as CircleCollider2D;
            if (circle != null)
            {
                s.circle = true;
                s.radius = circle.radius * Math.Max(ax.magnitude, ay.magnitude);
                s.half = new Vector2(s.radius, s.radius);
            }
            else
            {
                Vector2 size = ((BoxCollider2D)collider).size * 0.5f;
                s.ux = ax.normalized;
                s.uy = ay.normalized;
                s.ext = new Vector2(size.x * ax.magnitude, size.y * ay.magnitude);
                s.half = new Vector2(
                    Math.Abs(ax.x) * size.x + Math.Abs(ay.x) * size.y,
                    Math.Abs(ax.y) * size.x + Math.Abs(ay.y) * size.y);
            }
            return s;
        }

        // Signed distance between two shapes (negative when they overlap) and the normal from b to a.
        private static float Separation(Shape a, Shape b, out Vector2 normal)
        {
            if (a.circle && b.circle)
            {
                Vector2 d = a.center - b.center;
                float dist = d.magnitude;
                normal = dist > 1E-06f ? d / dist : Vector2.up;
                return dist - a.radius - b.radius;
            }
            if (!a.circle && b.circle)
            {
                float s = Separation(b, a, out normal);
                normal = -normal;
                return s;
            }
            float dx = a.center.x - b.center.x, dy = a.center.y - b.center.y;
            float sx = dx < 0f ? -1f : 1f, sy = dy < 0f ? -1f : 1f;
            if (a.circle)
            {
                // In the box's own frame, so that a turned box (a turned camera's children) is not taken for its bound.
                Vector2 rel = a.center - b.center;
                Vector2 local = new Vector2(Vector2.Dot(rel, b.ux), Vector2.Dot(rel, b.uy));
                Vector2 d = local - new Vector2(Mathf.Clamp(local.x, -b.ext.x, b.ext.x), Mathf.Clamp(local.y, -b.ext.y, b.ext.y));
                float dist = d.magnitude;
                if (dist > 1E-06f)
                {
                    normal = (b.ux * d.x + b.uy * d.y) / dist;
                    return dist - a.radius;
                }
                float fx = b.ext.x - Math.Abs(local.x), fy = b.ext.y - Math.Abs(local.y);
                normal = fx < fy ? b.ux * (local.x < 0f ? -1f : 1f) : b.uy * (local.y < 0f ? -1f : 1f);
                return -(Math.Min(fx, fy) + a.radius);
            }
            float px = a.half.x + b.half.x - Math.Abs(dx);
            float py = a.half.y + b.half.y - Math.Abs(dy);
            if (px > 0f && py > 0f)
            {
                normal = px < py ? new Vector2(sx, 0f) : new Vector2(0f, sy);
                return -Math.Min(px, py);
            }
            if (px <= 0f && py <= 0f)
            {
                normal = new Vector2(sx, sy).normalized;
                return (float)Math.Sqrt(px * px + py * py);
            }
            normal = px <= 0f ? new Vector2(sx, 0f) : new Vector2(0f, sy);
            return Math.Max(-px, -py);
        }

        private static bool Near(Shape a, Shape b, float margin)
        {
            return Math.Abs(a.center.x - b.center.x) <= a.half.x + b.half.x + margin
                && Math.Abs(a.center.y - b.center.y) <= a.half.y + b.half.y + margin;
        }

        private static void Step(float dt)
        {
            List<Collider2D> colliders = LiveList<Collider2D>.Active().FindAll(c => c.enabled);
            List<Rigidbody2D> bodies = LiveList<Rigidbody2D>.Active();

            foreach (Rigidbody2D body in bodies)
            {
                // Every body acts as a plain dynamic body: there is no mass, drag or body type,
                // all of which Unity's Rigidbody2D has.
                body.velocity += Gravity * (body.gravityScale * dt);
                if (body.velocity.x != 0f || body.velocity.y != 0f)
                {
                    body.transform.position += (Vector3)(body.velocity * dt);
                }
            }

            Dictionary<Transform, Rigidbody2D> bodyOf = new Dictionary<Transform, Rigidbody2D>();
            foreach (Rigidbody2D body in bodies)
            {
                bodyOf[body.transform] = body;
            }
            Rigidbody2D[] owner = new Rigidbody2D[colliders.Count];
            Shape[] shapes = new Shape[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                for (Transform t = colliders[i].transform; t != null && owner[i] == null; t = t.parent)
                {
                    bodyOf.TryGetValue(t, out owner[i]);
                }
                shapes[i] = ShapeOf(colliders[i]);
            }

            foreach (Rigidbody2D body in bodies)
            {
                Resolve(body, colliders, owner, shapes);
            }

            HashSet<Pair> current = new HashSet<Pair>();
            List<Pair> touching = new List<Pair>();
            for (int i = 0; i < colliders.Count; i++)
            {
                if (owner[i] == null)
                {
                    continue;
                }
                for (int j = 0; j < colliders.Count; j++)
                {
                    if (j == i || (owner[j] != null && (j < i || owner[j] == owner[i])) || !Near(shapes[i], shapes[j], ContactSkin))
                    {
                        continue;
                    }
                    bool trigger = colliders[i].isTrigger || colliders[j].isTrigger;
                    Vector2 n;
                    float s = Separation(shapes[i], shapes[j], out n);
                    if (trigger ? s < 0f : s <= ContactSkin)
                    {
                        Pair p = i < j ? new Pair { a = colliders[i], b = colliders[j], trigger = trigger } : new Pair { a = colliders[j], b = colliders[i], trigger = trigger };
                        if (current.Add(p))
                        {
                            touching.Add(p);
                        }
                    }
                }
            }

            HashSet<Pair> previous = s_Contacts;
            s_Contacts = current;
            foreach (Pair p in previous)
            {
                if (!current.Contains(p))
                {
                    Send(p, "Exit2D");
                }
            }
            foreach (Pair p in touching)
            {
                Send(p, previous.Contains(p) ? "Stay2D" : "Enter2D");
            }
        }

        private static void Resolve(Rigidbody2D body, List<Collider2D> colliders, Rigidbody2D[] owner, Shape[] shapes)
        {
            List<int> own = new List<int>();
            for (int i = 0; i < colliders.Count; i++)
            {
                if (owner[i] == body && !colliders[i].isTrigger)
                {
                    own.Add(i);
                }
            }
            // One contact per pass, the one with the largest overlap first, so that a body sliding
            // along a row of boxes is not caught on the seams between them.
            float budget = MaxCorrection;
            for (int iteration = 0; iteration < Iterations && own.Count > 0 && budget > 0f; iteration++)
            {
                float best = 0f, depth = 0f;
                Vector2 normal = Vector2.zero;
                foreach (int i in own)
                {
                    for (int j = 0; j < colliders.Count; j++)
                    {
                        if (owner[j] == body || colliders[j].isTrigger || !Near(shapes[i], shapes[j], 0f))
                        {
                            continue;
                        }
                        Vector2 n;
                        float sep = Separation(shapes[i], shapes[j], out n);
                        float area = (shapes[i].half.x + shapes[j].half.x - Math.Abs(shapes[i].center.x - shapes[j].center.x))
                            * (shapes[i].half.y + shapes[j].half.y - Math.Abs(shapes[i].center.y - shapes[j].center.y));
                        if (sep < 0f && area > best)
                        {
                            best = area;
                            depth = -sep;
                            normal = n;
                        }
                    }
                }
                if (best <= 0f)
                {
                    break;
                }
                // Overlap is removed by moving the transform directly, and only the part of the
                // velocity pointing into the contact is cancelled. So there is no bounce and no
                // friction, while Unity's default physics material applies friction.
                Vector2 push = normal * Math.Min(depth, budget);
                budget -= push.magnitude;
                body.transform.position += (Vector3)push;
                float vn = Vector2.Dot(body.velocity, normal);
                if (vn < 0f)
                {
                    body.velocity -= normal * vn;
                }
                foreach (int k in own)
                {
                    shapes[k].center += push;
                }
            }
            for (int i = 0; i < colliders.Count; i++)
            {
                if (owner[i] == body && colliders[i].isTrigger)
                {
                    shapes[i] = ShapeOf(colliders[i]);
                }
            }
        }

        private static bool Usable(Collider2D c)
        {
            return !c.IsDestroyed && c.enabled && c.gameObject.activeInHierarchy;
        }

        private static void Send(Pair p, string phase)
        {
            bool exit = phase == "Exit2D";
            if (p.a.IsDestroyed || p.b.IsDestroyed || (!exit && (!Usable(p.a) || !Usable(p.b))))
            {
                return;
            }
            string method = (p.trigger ? "OnTrigger" : "OnCollision") + phase;
            SendSide(p.a, p.b, method, p.trigger);
            if (!p.b.IsDestroyed && (exit || (Usable(p.a) && Usable(p.b))))
            {
                SendSide(p.b, p.a, method, p.trigger);
            }
        }

        private static void SendSide(Collider2D self, Collider2D other, string method, bool trigger)
        {
            object arg = trigger ? (object)other : new Collision2D(other);
            Rigidbody2D body = self.attachedRigidbody;
            self.SendMessageInternal(method, arg);
            if (body != null && !body.IsDestroyed && !self.IsDestroyed && body.gameObject != self.gameObject)
            {
                body.SendMessageInternal(method, arg);
            }
        }
    }
}
