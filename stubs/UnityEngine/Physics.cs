// Stand-in for the Unity engine (UnityEngine): colliders as axis-aligned boxes, raycasts, rigidbodies
// moved by their velocity each fixed step, trigger enter messages, and the orthographic camera's
// screen <-> world mapping. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's physics: rigidbodies move by their velocity once per fixed step, colliders
    /// are axis-aligned boxes used by raycasts and trigger checks, and a camera maps screen points
    /// to world points orthographically.
    /// </summary>
    public struct Ray
    {
        Vector3 m_Direction;
        public Vector3 origin;
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + m_Direction * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    // Not a Behaviour in Unity, but it has its own enabled switch.
    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public abstract Bounds bounds { get; }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }
        internal override void EngineFixedUpdate() { Physics.Simulate(); }
    }

    // A box around the object: centre and size in its local space, scaled by lossyScale (kept axis-aligned).
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.position + transform.rotation * Vector3.Scale(center, s);
                Vector3 z = Vector3.Scale(size, s);
                return new Bounds(c, new Vector3(Math.Abs(z.x), Math.Abs(z.y), Math.Abs(z.z)));
            }
        }
    }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        Vector3 m_Velocity;
        public float mass { get { return m_Mass; } set { m_Mass = value; } }
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        /// <summary>
        /// Velocity changes at once in this stub; in Unity, forces are accumulated and reach the
        /// velocity only at the next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: m_Velocity += force / m_Mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: m_Velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: m_Velocity += force / m_Mass; break;
                case ForceMode.VelocityChange: m_Velocity += force; break;
            }
        }
        internal override void EngineFixedUpdate() { Physics.Simulate(); }
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in ActiveColliders())
            {
                float t;
                if (Cross(ray, c.bounds, out t) && t <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, point = ray.GetPoint(t), distance = t });
            }
            return hits.ToArray();
        }

        // Slab test. Like Unity, a collider that the ray starts inside is not reported.
        static bool Cross(Ray ray, Bounds b, out float enter)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector3 min = b.min, max = b.max;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z;
                float hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi) { enter = 0; return false; }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) tmin = t1;
                if (t2 < tmax) tmax = t2;
            }
            enter = tmin;
            return tmin <= tmax && tmin >= 0f;
        }

        static List<Collider> ActiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in EngineHost.LiveGameObjects())
                if (go.activeInHierarchy)
                    foreach (Collider c in go.GetComponents<Collider>())
                        if (c.enabled) list.Add(c);
            return list;
        }

        // Once a frame, on the first physics component's fixed step (after every FixedUpdate):
        // bodies move, then trigger pairs that begin to overlap get OnTriggerEnter on both objects.
        static int simulatedFrame = -1;
        static float simulatedTime = -1f;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>(new PairComparer());

        internal static void Simulate()
        {
            if (Time.frameCount == simulatedFrame && Time.time == simulatedTime) return;
            simulatedFrame = Time.frameCount;
            simulatedTime = Time.time;

            // Bodies move with no gravity and no collision response here, unlike Unity, where
            // rigidbodies fall by default and solid colliders push each other apart.
            foreach (GameObject go in EngineHost.LiveGameObjects())
                if (go.activeInHierarchy)
                    foreach (Rigidbody r in go.GetComponents<Rigidbody>())
                        if (r.velocity != Vector3.zero) r.transform.position += r.velocity * Time.fixedDeltaTime;

            List<Collider> cs = ActiveColliders();
            Bounds[] bs = cs.Select(c => c.bounds).ToArray();
            Rigidbody[] rbs = cs.Select(c => c.attachedRigidbody).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>(new PairComparer());
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    if (!cs[i].isTrigger && !cs[j].isTrigger) continue;
                    if ((rbs[i] == null && rbs[j] == null) || ReferenceEquals(rbs[i], rbs[j])) continue;
                    if (!Overlap(bs[i], bs[j])) continue;
                    var pair = (cs[i], cs[j]);
                    now.Add(pair);
                    if (!touching.Contains(pair)) entered.Add(pair);
                }
            touching = now;
            // Only OnTriggerEnter is sent in this stub; Unity also sends OnTriggerStay and
            // OnTriggerExit.
            foreach (var (a, b) in entered)
            {
                EngineHost.CallMethod(a.gameObject, "OnTriggerEnter", b, true);
                EngineHost.CallMethod(b.gameObject, "OnTriggerEnter", a, true);
            }
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        class PairComparer : IEqualityComparer<(Collider, Collider)>
        {
            public bool Equals((Collider, Collider) p, (Collider, Collider) q)
            {
                return (ReferenceEquals(p.Item1, q.Item1) && ReferenceEquals(p.Item2, q.Item2)) || (ReferenceEquals(p.Item1, q.Item2) && ReferenceEquals(p.Item2, q.Item1));
            }
            public int GetHashCode((Collider, Collider) p)
            {
                return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
            }
        }
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float aspect { get { return Screen.width / (float)Screen.height; } }

        // The enabled camera on the active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.LiveGameObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        /// <summary>
        /// The mapping stays orthographic even when orthographic is false, unlike Unity, which uses
        /// a perspective projection then.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float h = orthographicSize;
            Vector3 local = new Vector3((position.x / Screen.width - 0.5f) * 2f * h * aspect, (position.y / Screen.height - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = orthographicSize;
            return new Vector3((local.x / (2f * h * aspect) + 0.5f) * Screen.width, (local.y / (2f * h) + 0.5f) * Screen.height, local.z);
        }

        /// <summary>
        /// The ray starts on the camera's own plane in this stub, while Unity starts it on the near
        /// clip plane.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);
        }
    }
}
