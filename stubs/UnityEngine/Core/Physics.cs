// Stand-in for UnityEngine.Rigidbody, Rigidbody2D, Collider, SphereCollider, BoxCollider, Collision,
// ContactPoint, CollisionDetectionMode and RigidbodyInterpolation (Unity engine): physics-lite in the XY
// plane, plain, for running the game without Unity. Each physics step (after FixedUpdate, every
// Time.fixedDeltaTime of scaled time) bodies move by their velocity; spheres are tested against boxes and
// spheres (radius x scale, size x scale, centred on the transform + center, z ignored). A pair needs a
// Rigidbody on one side. Non-trigger pairs get OnCollisionEnter, OnCollisionStay each step while
// touching, then OnCollisionExit; the moving sphere is pushed out along the contact normal and loses
// the velocity into the other collider. Collision.contacts[0].normal points from the other collider
// toward the receiver. Trigger pairs get OnTriggerEnter/OnTriggerExit only. Disabled colliders and
// inactive objects take no part.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CollisionDetectionMode
    {
        Discrete = 0,
        Continuous = 1,
        ContinuousDynamic = 2,
        ContinuousSpeculative = 3
    }

    public enum RigidbodyInterpolation
    {
        None = 0,
        Interpolate = 1,
        Extrapolate = 2
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        /// <summary>
        /// freezeRotation, interpolation and collisionDetectionMode are only stored here, unlike
        /// Unity, which applies them: the step never reads them and never rotates a body, and every
        /// mode acts as plain discrete stepping, so a fast sphere can pass through a thin box
        /// between two steps.
        /// </summary>
        public bool freezeRotation { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        // The body's place is its transform's (no interpolation is simulated).
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }
    }

    public class Rigidbody2D : Component
    {
        private Vector2 force;

        public bool simulated { get; set; } = true;
        public Vector2 velocity { get; set; }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        // A force over the next physics step (mass 1, gravity 9.81 down).
        public void AddForce(Vector2 force)
        {
            this.force += force;
        }

        internal void Step(float dt)
        {
            velocity += (new Vector2(0f, -9.81f) + force) * dt;
            force = Vector2.zero;
            position += velocity * dt;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    // What the receiver hit: the other collider, its object and body, and the contact.
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }

        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    internal static class PhysicsWorld
    {
        private const float ContactOffset = 0.01f;

        // A collider taking part in this step, with its world shape in the XY plane.
        private class Shape
        {
            public Collider collider;
            public Rigidbody body;
            public bool sphere;
            public Vector2 center;
            public float radius;
            public Vector2 half;

            public void Measure()
            {
                Transform t = collider.transform;
                Vector3 ls = t.lossyScale;
                if (sphere)
                {
                    SphereCollider s = (SphereCollider)collider;
                    center = XY(t.TransformPoint(s.center));
                    radius = s.radius * Math.Max(Math.Abs(ls.x), Math.Max(Math.Abs(ls.y), Math.Abs(ls.z)));
                }
                else
                {
                    BoxCollider b = (BoxCollider)collider;
                    center = XY(t.TransformPoint(b.center));
                    half = new Vector2(Math.Abs(b.size.x * ls.x) / 2f, Math.Abs(b.size.y * ls.y) / 2f);
                }
            }
        }

        private struct Contact
        {
            public Collider a;
            public Collider b;
            public Vector3 point;
            // Points from b toward a.
            public Vector3 normal;
            public float separation;
            public bool trigger;
        }

        private static Dictionary<long, Contact> touching = new Dictionary<long, Contact>();

        private static void ResetForBoot()
        {
            touching = new Dictionary<long, Contact>();
        }

        private static bool Takes(Collider c)
        {
            return !c.m_Destroyed && c.enabled && c.m_GameObject.activeInHierarchy && (c is SphereCollider || c is BoxCollider);
        }

        private static Vector2 XY(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        // Contact of a sphere (a) with a box or sphere (b); the normal points from b toward a.
        private static bool Touch(Shape a, Shape b, out Contact contact)
        {
            contact = new Contact();
            Vector2 n;
            float dist;
            Vector2 point;
            if (b.sphere)
            {
                Vector2 d = a.center - b.center;
                float m = d.magnitude;
                if (m - b.radius - a.radius >= ContactOffset)
                    return false;
                n = m > 1E-06f ? d / m : Vector2.up;
                dist = m - b.radius;
                point = b.center + n * b.radius;
            }
            else
            {
                Vector2 local = a.center - b.center;
                if (Math.Abs(local.x) - b.half.x - a.radius >= ContactOffset || Math.Abs(local.y) - b.half.y - a.radius >= ContactOffset)
                    return false;
                Vector2 closest = new Vector2(Mathf.Clamp(local.x, -b.half.x, b.half.x), Mathf.Clamp(local.y, -b.half.y, b.half.y));
                Vector2 d = local - closest;
                float m = d.magnitude;
                if (m > 1E-06f)
                {
                    n = d / m;
                    dist = m;
                    point = b.center + closest;
                }
                else
                {
                    // Centre inside the box: out through the nearest face.
                    float px = b.half.x - Math.Abs(local.x);
                    float py = b.half.y - Math.Abs(local.y);
                    if (px < py)
                    {
                        n = new Vector2(local.x < 0f ? -1f : 1f, 0f);
                        dist = -px;
                        point = b.center + new Vector2(n.x * b.half.x, local.y);
                    }
                    else
                    {
                        n = new Vector2(0f, local.y < 0f ? -1f : 1f);
                        dist = -py;
                        point = b.center + new Vector2(local.x, n.y * b.half.y);
                    }
                }
            }
            float separation = dist - a.radius;
            if (separation >= ContactOffset)
                return false;
            contact.a = a.collider;
            contact.b = b.collider;
            contact.normal = new Vector3(n.x, n.y, 0f);
            contact.point = new Vector3(point.x, point.y, a.collider.transform.position.z);
            contact.separation = separation;
            contact.trigger = a.collider.isTrigger || b.collider.isTrigger;
            return true;
        }

        private static long Key(Collider a, Collider b)
        {
            return ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
        }

        private static Rigidbody Dynamic(Rigidbody rb)
        {
            return rb != null && !rb.isKinematic ? rb : null;
        }

        // One physics step of dt seconds.
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Engine.Live<Rigidbody>())
            {
                if (rb.isKinematic || !rb.m_GameObject.activeInHierarchy)
                    continue;
                // Gravity here is a fixed 9.81 down the y axis with no mass or drag, unlike Unity,
                // where Physics.gravity can be changed and drag slows the body.
                if (rb.useGravity)
                    rb.velocity += new Vector3(0f, -9.81f, 0f) * dt;
                rb.transform.position += rb.velocity * dt;
            }
            // Rigidbody2D bodies are only moved, never collided: no 2D collider is ever tested,
            // unlike Unity's 2D physics.
            foreach (Rigidbody2D rb in Engine.Live<Rigidbody2D>())
            {
                if (rb.simulated && rb.m_GameObject.activeInHierarchy)
                    rb.Step(dt);
            }

            List<Shape> shapes = new List<Shape>();
            foreach (Collider c in Engine.Live<Collider>())
            {
                if (!Takes(c))
                    continue;
                Shape s = new Shape();
                s.collider = c;
                s.body = c.attachedRigidbody;
                s.sphere = c is SphereCollider;
                s.Measure();
                shapes.Add(s);
            }
            Dictionary<long, Contact> now = new Dictionary<long, Contact>();
            List<long> order = new List<long>();
            for (int i = 0; i < shapes.Count; i++)
            {
                Shape a = shapes[i];
                // Only spheres start a test, so two boxes never touch or raise messages even with
                // a Rigidbody on one, unlike Unity, which also collides box against box.
                if (!a.sphere)
                    continue;
                for (int j = 0; j < shapes.Count; j++)
                {
                    Shape b = shapes[j];
                    // A sphere against a box, or two spheres once; one side needs a Rigidbody.
                    if (i == j || (b.sphere && j < i) || ((object)a.body == null && (object)b.body == null))
                        continue;
                    // Quick reject on the bounding squares.
                    float reach = a.radius + (b.sphere ? b.radius : 0f) + ContactOffset;
                    if (Math.Abs(a.center.x - b.center.x) > reach + b.half.x || Math.Abs(a.center.y - b.center.y) > reach + b.half.y)
                        continue;
                    // Only colliders on the same GameObject are skipped here, so two colliders on
                    // different objects under one Rigidbody are still tested against each other,
                    // unlike Unity, which does not collide the parts of one compound body.
                    if ((object)a.collider.m_GameObject == (object)b.collider.m_GameObject)
                        continue;
                    Contact contact;
                    if (!Touch(a, b, out contact))
                        continue;
                    // A pair whose only Rigidbodies are kinematic still gets OnCollision messages
                    // here, unlike Unity, which sends them only when one side has a non-kinematic
                    // Rigidbody.
                    if (!contact.trigger && Resolve(a, b, contact))
                    {
                        a.Measure();
                        b.Measure();
                    }
                    long key = Key(a.collider, b.collider);
                    now[key] = contact;
                    order.Add(key);
                }
            }

            Dictionary<long, Contact> before = touching;
            touching = now;
            foreach (long key in order)
            {
                Contact c = now[key];
                if (!Takes(c.a) || !Takes(c.b))
                    continue;
                bool stay = before.ContainsKey(key);
                if (c.trigger)
                {
                    if (!stay)
                        SendTrigger(c, "OnTriggerEnter");
                }
                else
                {
                    SendCollision(c, stay ? "OnCollisionStay" : "OnCollisionEnter");
                }
            }
            foreach (KeyValuePair<long, Contact> pair in before)
            {
                Contact c = pair.Value;
                if (now.ContainsKey(pair.Key) || !Takes(c.a) || !Takes(c.b))
                    continue;
                if (c.trigger)
                    SendTrigger(c, "OnTriggerExit");
                else
                    SendCollision(c, "OnCollisionExit");
            }
        }

        // The moving side is pushed out along the normal and loses its velocity into the other.
        private static bool Resolve(Shape a, Shape b, Contact c)
        {
            Rigidbody ra = Dynamic(a.body);
            Rigidbody rb = Dynamic(b.body);
            if (ra == null && rb == null)
                return false;
            float depth = c.separation < 0f ? -c.separation : 0f;
            if (ra != null && rb != null)
                depth /= 2f;
            if (ra != null)
                PushOut(ra, c.normal, depth);
            if (rb != null)
                PushOut(rb, Vector3.zero - c.normal, depth);
            return depth > 0f;
        }

        private static void PushOut(Rigidbody body, Vector3 normal, float depth)
        {
            body.transform.position += normal * depth;
            float into = Vector3.Dot(body.velocity, normal);
            if (into < 0f)
                body.velocity -= normal * into;
        }

        private static Collision Seen(Collider receiver, Collider other, Vector3 normal, Contact c)
        {
            Collision col = new Collision();
            col.collider = other;
            col.rigidbody = other.attachedRigidbody;
            ContactPoint p = new ContactPoint();
            p.point = c.point;
            p.normal = normal;
            // This stub always gives one contact point and no impulse or relative velocity, unlike
            // Unity, where a Collision can carry several contacts.
            col.contacts = new[] { p };
            return col;
        }

        private static void SendCollision(Contact c, string message)
        {
            Send(c.a, message, Seen(c.a, c.b, c.normal, c));
            Send(c.b, message, Seen(c.b, c.a, Vector3.zero - c.normal, c));
        }

        private static void SendTrigger(Contact c, string message)
        {
            Send(c.a, message, c.b);
            Send(c.b, message, c.a);
        }

        // To every component of the collider's object, and of its Rigidbody's object if that differs.
        private static void Send(Collider receiver, string message, object arg)
        {
            if (receiver.m_Destroyed || !receiver.m_GameObject.activeInHierarchy)
                return;
            GameObject go = receiver.m_GameObject;
            Engine.SendMessage(go, message, arg);
            Rigidbody rb = receiver.attachedRigidbody;
            if (rb != null && rb.m_GameObject != go)
                Engine.SendMessage(rb.m_GameObject, message, arg);
        }
    }
}
