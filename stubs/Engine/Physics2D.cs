// Stand-in for the game engine's 2D physics, plain: no gravity and no collision response. Bodies
// move by their velocity; touching colliders get trigger and collision messages; joints break
// only when the host breaks them. Also the 3D Rigidbody's torque.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public PhysicsMaterial2D sharedMaterial;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
            => velocity += mode == ForceMode2D.Force ? force / mass * Time.fixedDeltaTime : force / mass;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Collider2D otherCollider;
        public Rigidbody2D rigidbody;
        public Vector2 relativeVelocity;
        public GameObject gameObject => collider.gameObject;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>The collider's outline in world space: one point for a circle's centre.</summary>
        internal abstract Vector2[] WorldPoints();

        internal virtual float WorldRadius => 0f;

        public Bounds bounds => BoundsOf(WorldPoints(), WorldRadius);

        /// <summary>The box around the outline's points grown by the radius.</summary>
        internal Bounds BoundsOf(Vector2[] pts, float r)
        {
            if (pts.Length == 0) return new Bounds(transform.position, Vector3.zero);
            float z = transform.position.z;
            var b = new Bounds(new Vector3(pts[0].x, pts[0].y, z), Vector3.zero);
            foreach (var p in pts) b.Encapsulate(new Vector3(p.x, p.y, z));
            b.SetMinMax(b.min - new Vector3(r, r, 0), b.max + new Vector3(r, r, 0));
            return b;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2[] WorldPoints() => new Vector2[] { transform.TransformPoint(offset) };
        internal override float WorldRadius
        {
            get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override Vector2[] WorldPoints() => points.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray();
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, -0.5f) };
        internal override Vector2[] WorldPoints() => points.Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2[] WorldPoints()
        {
            float x = size.x / 2, y = size.y / 2;
            return new[] { new Vector2(-x, -y), new Vector2(-x, y), new Vector2(x, y), new Vector2(x, -y) }
                .Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray();
        }
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
        public float maxMotorTorque;
    }

    public struct JointSuspension2D
    {
        public float dampingRatio;
        public float frequency;
        public float angle;
    }

    public abstract class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public bool enableCollision;
    }

    public abstract class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor;
        public Vector2 connectedAnchor;
    }

    public class HingeJoint2D : AnchoredJoint2D { }

    public class WheelJoint2D : AnchoredJoint2D
    {
        public bool useMotor;
        public JointMotor2D motor;
        public JointSuspension2D suspension = new JointSuspension2D { dampingRatio = 0.7f, frequency = 2f, angle = 90f };
    }

    public static class Physics2D
    {
        private static HashSet<(Collider2D, Collider2D)> s_touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear() => s_touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Unlike Unity, no gravity is applied and touching bodies are never pushed apart or
        /// bounced: each body only moves by its velocity, slowed by its drag, and contacts only
        /// produce messages.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (var rb in Scene.AllComponents().OfType<Rigidbody2D>().Where(r => r.gameObject.activeInHierarchy).ToArray())
            {
                rb.velocity *= 1f / (1f + dt * rb.drag);
                rb.angularVelocity *= 1f / (1f + dt * rb.angularDrag);
                rb.transform.position += (Vector3)(rb.velocity * dt);
                rb.transform.rotation = Quaternion.AngleAxis(rb.angularVelocity * dt, Vector3.forward) * rb.transform.rotation;
            }

            var colliders = Scene.AllComponents().OfType<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy)
                .Select(c => new Shape(c)).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Shape a = colliders[i], b = colliders[j];
                    if ((a.Body == null && b.Body == null) || a.Body == b.Body) continue;
                    if (Touching(a, b)) now.Add((a.Collider, b.Collider));
                }

            foreach (var pair in now)
                Notify(pair.Item1, pair.Item2, s_touching.Contains(pair) ? "Stay2D" : "Enter2D");
            foreach (var pair in s_touching.Where(p => !now.Contains(p)).ToArray())
                Notify(pair.Item1, pair.Item2, "Exit2D");
            s_touching = now;
        }

        private static void Notify(Collider2D a, Collider2D b, string what)
        {
            if (a.isTrigger || b.isTrigger)
            {
                // Triggers never hear OnTriggerStay2D in this stub; Unity sends it every physics
                // step while the colliders overlap.
                if (what == "Stay2D") return;
                Scene.SendMessage(a.gameObject, "OnTrigger" + what, b);
                Scene.SendMessage(b.gameObject, "OnTrigger" + what, a);
                return;
            }
            Vector2 va = a ? a.attachedRigidbody?.velocity ?? Vector2.zero : Vector2.zero;
            Vector2 vb = b ? b.attachedRigidbody?.velocity ?? Vector2.zero : Vector2.zero;
            Collide(a, b, vb - va, what);
            Collide(b, a, va - vb, what);
        }

        private static void Collide(Collider2D self, Collider2D other, Vector2 relativeVelocity, string what)
        {
            if (!self || !other) return;
            Scene.SendMessage(self.gameObject, "OnCollision" + what, new Collision2D
            {
                collider = other, otherCollider = self, rigidbody = other.attachedRigidbody, relativeVelocity = relativeVelocity
            });
        }

        /// <summary>Host: the collider hits another with the given relative velocity.</summary>
        public static void HostCollide(Collider2D self, Collider2D other, Vector2 relativeVelocity)
            => Collide(self, other, relativeVelocity, "Enter2D");

        /// <summary>Host: the joint breaks; its object hears OnJointBreak2D, then it is destroyed.</summary>
        public static void HostBreakJoint(Joint2D joint)
        {
            Scene.SendMessage(joint.gameObject, "OnJointBreak2D", joint);
            Object.Destroy(joint);
        }

        private class Shape
        {
            public readonly Collider2D Collider;
            public readonly Rigidbody2D Body;
            public readonly Vector2[] Points;
            public readonly float Radius;
            public readonly Bounds Bounds;

            public Shape(Collider2D c)
            {
                Collider = c;
                Body = c.attachedRigidbody;
                Points = c.WorldPoints();
                Radius = c.WorldRadius;
                Bounds = c.BoundsOf(Points, Radius);
            }

            public bool IsCircle => Collider is CircleCollider2D;
            public bool IsOutline => Collider is EdgeCollider2D || Collider is PolygonCollider2D;
        }

        private static bool Touching(Shape a, Shape b)
        {
            if (a.Bounds.min.x > b.Bounds.max.x || b.Bounds.min.x > a.Bounds.max.x
                || a.Bounds.min.y > b.Bounds.max.y || b.Bounds.min.y > a.Bounds.max.y) return false;
            if (a.IsCircle && b.IsCircle)
                return Vector2.Distance(a.Points[0], b.Points[0]) <= a.Radius + b.Radius;
            if (b.IsCircle && a.IsOutline) (a, b) = (b, a);
            if (a.IsCircle && b.IsOutline)
            {
                var c = a.Points[0];
                bool closed = b.Collider is PolygonCollider2D;
                if (closed && Inside(c, b.Points)) return true;
                int n = b.Points.Length, segments = closed ? n : n - 1;
                for (int i = 0; i < segments; i++)
                    if (DistanceToSegment(c, b.Points[i], b.Points[(i + 1) % n]) <= a.Radius) return true;
                return false;
            }
            // Any other pair, such as two boxes, a box and a circle, or two polygons, counts as
            // touching as soon as their bounding boxes overlap; Unity tests the exact shapes.
            return true;
        }

        private static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            var ab = b - a;
            float len = ab.sqrMagnitude, t = len == 0 ? 0 : Mathf.Clamp01(Vector2.Dot(p - a, ab) / len);
            return Vector2.Distance(p, a + ab * t);
        }

        private static bool Inside(Vector2 p, Vector2[] poly)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                if ((poly[i].y > p.y) != (poly[j].y > p.y)
                    && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                    inside = !inside;
            return inside;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;
        public float mass = 1f;

        /// <summary>Torque about the body's own axes, applied over one physics step.</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            var change = transform.rotation * torque;
            // Force and Impulse divide the torque by the mass here, where Unity divides by the
            // body's inertia tensor.
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) change /= mass;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) change *= Time.fixedDeltaTime;
            angularVelocity += change;
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
    }
}
