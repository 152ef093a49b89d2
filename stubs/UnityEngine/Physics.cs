// Stand-in for Unity's engine (UnityEngine.dll): plain physics: colliders as boxes and spheres, rays, triggers, rigidbodies, mouse messages and visibility.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    /// <summary>What the plain physics knows of a collider: a box or a sphere in world space, axis-aligned.</summary>
    internal interface IShape
    {
        GameObject gameObject { get; }
        bool Live { get; }
        bool Trigger { get; }
        void Shape(out Vector3 center, out Vector3 half, out bool sphere);
    }

    public abstract class Collider : Component, IShape
    {
        public bool enabled = true;
        public bool isTrigger;
        bool IShape.Live => enabled && !destroyed && gameObject.activeInHierarchy;
        bool IShape.Trigger => isTrigger;
        public abstract void Shape(out Vector3 center, out Vector3 half, out bool sphere);

        protected void Place(Vector3 center, Vector3 size, bool isSphere, out Vector3 c, out Vector3 half, out bool sphere)
        {
            var s = transform.lossyScale;
            s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            c = transform.TransformPoint(center);
            half = isSphere ? Vector3.one * size.x * Mathf.Max(s.x, Mathf.Max(s.y, s.z)) : Vector3.Scale(size, s) / 2;
            sphere = isSphere;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override void Shape(out Vector3 c, out Vector3 half, out bool sphere) => Place(center, size, false, out c, out half, out sphere);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override void Shape(out Vector3 c, out Vector3 half, out bool sphere) => Place(center, Vector3.one * radius, true, out c, out half, out sphere);
    }

    /// <summary>A box around the capsule.</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;
        public override void Shape(out Vector3 c, out Vector3 half, out bool sphere) =>
            Place(center, new Vector3(radius * 2, Mathf.Max(height, radius * 2), radius * 2), false, out c, out half, out sphere);
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public struct ContactFilter2D
    {
        public bool useLayerMask;
        public LayerMask layerMask;
    }

    /// <summary>A box in the XY plane: z is left out of every test.</summary>
    public abstract class Collider2D : Behaviour, IShape
    {
        public bool isTrigger;
        public Vector2 offset;
        bool IShape.Live => isActiveAndEnabled && !destroyed;
        bool IShape.Trigger => isTrigger;
        protected abstract Vector2 Size { get; }

        public void Shape(out Vector3 center, out Vector3 half, out bool sphere)
        {
            var s = transform.lossyScale;
            center = transform.TransformPoint(offset);
            center.z = 0;
            half = new Vector3(Size.x * Math.Abs(s.x) / 2, Size.y * Math.Abs(s.y) / 2, 0);
            sphere = false;
        }

        /// <summary>Fills results with the enabled colliders that overlap this one and returns their count.</summary>
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            int count = 0;
            foreach (var other in Physics.All<Collider2D>())
                if (other != this && count < results.Length && Physics.Overlap(this, other)
                    && (!contactFilter.useLayerMask || (contactFilter.layerMask & (1 << other.gameObject.layer)) != 0))
                    results[count++] = other;
            return count;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        protected override Vector2 Size => size;
    }

    public static class Physics
    {
        internal static IEnumerable<T> All<T>() where T : IShape =>
            Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).Where(c => c.Live);

        internal static bool Overlap(IShape a, IShape b)
        {
            a.Shape(out var ca, out var ha, out var sa);
            b.Shape(out var cb, out var hb, out var sb);
            if (sa && sb)
                return (ca - cb).magnitude <= ha.x + hb.x;
            if (sa || sb)
            {
                var (c, r, bc, bh) = sa ? (ca, ha.x, cb, hb) : (cb, hb.x, ca, ha);
                var d = c - Closest(bc, bh, c);
                return d.magnitude <= r;
            }
            return Math.Abs(ca.x - cb.x) <= ha.x + hb.x && Math.Abs(ca.y - cb.y) <= ha.y + hb.y && Math.Abs(ca.z - cb.z) <= ha.z + hb.z;
        }

        static Vector3 Closest(Vector3 center, Vector3 half, Vector3 p) => new Vector3(
            Mathf.Clamp(p.x, center.x - half.x, center.x + half.x), Mathf.Clamp(p.y, center.y - half.y, center.y + half.y), Mathf.Clamp(p.z, center.z - half.z, center.z + half.z));

        static bool InMask(GameObject go, int mask) => (mask & (1 << go.layer)) != 0;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(new Ray(origin, direction), 0, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) =>
            Cast(ray, 0, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);

        /// <summary>The nearest collider that the ray, widened by radius, enters; one it starts inside is not hit, as in Unity.</summary>
        static bool Cast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction triggers)
        {
            hitInfo = default;
            bool found = false;
            foreach (var c in All<Collider>())
            {
                if (!InMask(c.gameObject, layerMask) || (c.isTrigger && triggers == QueryTriggerInteraction.Ignore))
                    continue;
                c.Shape(out var center, out var half, out var sphere);
                // For a sphere cast each shape is grown by the radius as a box on every axis, so
                // near edges and corners it is hit earlier than by Unity's true sphere sweep; the
                // reported point is then taken one radius back along the normal.
                if (Enter(ray, center, half + Vector3.one * radius, sphere, out float t, out var normal) && t <= maxDistance && (!found || t < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { distance = t, normal = normal, point = ray.origin + ray.direction * t - normal * radius, collider = c };
                }
            }
            return found;
        }

        static bool Enter(Ray ray, Vector3 center, Vector3 half, bool sphere, out float t, out Vector3 normal)
        {
            t = 0;
            normal = Vector3.zero;
            var o = ray.origin - center;
            if (sphere)
            {
                float r = half.x, b = Vector3.Dot(o, ray.direction), c = o.sqrMagnitude - r * r;
                if (c <= 0 || b > 0 || b * b - c < 0)
                    return false;
                t = -b - (float)Math.Sqrt(b * b - c);
                normal = (o + ray.direction * t).normalized;
                return true;
            }
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float p = axis == 0 ? o.x : axis == 1 ? o.y : o.z, d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
                float h = axis == 0 ? half.x : axis == 1 ? half.y : half.z;
                if (Math.Abs(d) < 1e-8f)
                {
                    if (Math.Abs(p) > h)
                        return false;
                    continue;
                }
                float t1 = (-h - p) / d, t2 = (h - p) / d;
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    normal = Vector3.zero;
                    float sign = -Math.Sign(d);
                    normal = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            t = near;
            return near >= 0 && near <= far;
        }

        // ---- the physics step ----

        static HashSet<(IShape, IShape)> touching = new HashSet<(IShape, IShape)>();
        static IShape mouseTarget;
        static readonly Dictionary<Renderer, bool> seen = new Dictionary<Renderer, bool>();

        /// <summary>Moves rigidbodies and sends trigger messages for overlaps that begin or end.</summary>
        internal static void Step(float seconds)
        {
            // Bodies move only by their velocity. Unlike Unity, no gravity, drag or collision
            // response is applied, so velocity never changes here and a body with zero velocity
            // stays still.
            foreach (var body in Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Rigidbody>()).ToList())
                body.transform.position += body.velocity * seconds;
            var now = new HashSet<(IShape, IShape)>();
            // A trigger pair forms even when neither object has a rigidbody, whereas Unity needs
            // one on at least one of them. Only Enter and Exit are sent: there is never the
            // OnTriggerStay that Unity sends each step while they overlap, and solid pairs get no
            // OnCollision messages.
            Pairs(All<Collider>().Cast<IShape>().ToList(), now);
            Pairs(All<Collider2D>().Cast<IShape>().ToList(), now);
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
                Notify(pair, "Enter");
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToList())
                Notify(pair, "Exit");
            touching = now;
        }

        static void Pairs(List<IShape> shapes, HashSet<(IShape, IShape)> now)
        {
            foreach (var trigger in shapes.Where(s => s.Trigger))
                foreach (var other in shapes)
                    if (other.gameObject != trigger.gameObject && !now.Contains((other, trigger)) && Overlap(trigger, other))
                        now.Add((trigger, other));
        }

        static void Notify((IShape, IShape) pair, string phase)
        {
            string message = "OnTrigger" + phase + (pair.Item1 is Collider2D ? "2D" : "");
            foreach (var (self, other) in new[] { pair, (pair.Item2, pair.Item1) })
                if (self.Live)
                    foreach (var b in self.gameObject.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled))
                        Engine.Send(b, message, other);
        }

        /// <summary>The world under a screen point that no UI object covers: the collider nearest the main camera.</summary>
        internal static void MouseDown(Vector3 screenPoint)
        {
            mouseTarget = null;
            var camera = Camera.main;
            if (camera == null)
                return;
            var from = camera.ScreenToWorldPoint(screenPoint);
            var ray = new Ray(from, camera.transform.forward);
            float best = float.PositiveInfinity;
            foreach (var shape in All<Collider>().Cast<IShape>().Concat(All<Collider2D>()))
            {
                shape.Shape(out var center, out var half, out var sphere);
                float depth = Vector3.Dot(shape.gameObject.transform.position - from, camera.transform.forward);
                bool hit = shape is Collider2D ? Overlap(new Point(from), shape) : Enter(ray, center, half, sphere, out depth, out _);
                if (hit && depth < best && shape.gameObject.layer != 2)
                {
                    best = depth;
                    mouseTarget = shape;
                }
            }
            // Only OnMouseDown, here, and OnMouseUp, on release, are sent; Unity also sends
            // OnMouseDrag, OnMouseEnter, OnMouseOver, OnMouseExit and OnMouseUpAsButton.
            SendMouse("OnMouseDown");
        }

        internal static void MouseUp()
        {
            SendMouse("OnMouseUp");
            mouseTarget = null;
        }

        static void SendMouse(string message)
        {
            if (mouseTarget != null && mouseTarget.Live)
                foreach (var b in mouseTarget.gameObject.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled))
                    Engine.Send(b, message);
        }

        internal sealed class Point : IShape
        {
            readonly Vector3 at;
            public Point(Vector3 at) => this.at = new Vector3(at.x, at.y, 0);
            public GameObject gameObject => null;
            public bool Live => true;
            public bool Trigger => false;
            public void Shape(out Vector3 center, out Vector3 half, out bool sphere) { center = at; half = Vector3.zero; sphere = false; }
        }

        /// <summary>OnBecameVisible and OnBecameInvisible when a renderer enters or leaves the main camera's view.</summary>
        internal static void Visibility()
        {
            var camera = Camera.main;
            foreach (var r in Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Renderer>()).ToList())
            {
                bool visible = r.enabled && camera != null && camera.Sees(r.transform.position, r.transform.lossyScale);
                seen.TryGetValue(r, out bool was);
                if (visible == was)
                    continue;
                seen[r] = visible;
                foreach (var b in r.gameObject.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled))
                    Engine.Send(b, visible ? "OnBecameVisible" : "OnBecameInvisible");
            }
            foreach (var gone in seen.Keys.Where(r => r.destroyed || !r.gameObject.activeInHierarchy).ToList())
                seen.Remove(gone);
        }

        internal static void ResetAll()
        {
            touching.Clear();
            seen.Clear();
            mouseTarget = null;
        }
    }

    public static class Physics2D
    {
        /// <summary>Only the point query that a zero direction makes: the first collider holding the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Direction and distance are ignored, so a nonzero direction still finds only a
            // collider that holds the origin, where Unity would cast along the direction.
            var found = Physics.All<Collider2D>().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Physics.Overlap(new Physics.Point(origin), c));
            return new RaycastHit2D { collider = found };
        }
    }
}
