// Stand-in for Unity's Collider family (engine not available here): plain shapes in world space.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool _enabled = true;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public bool isTrigger { get; set; }

        /// <summary>The Rigidbody on this object or its nearest parent, as in Unity.</summary>
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>World-space axis-aligned bounds.</summary>
        public Bounds bounds
        {
            // The box is computed the same whether or not the collider is enabled or its object is
            // active. Unity gives an empty bounding box for a disabled collider or an inactive
            // object.
            get
            {
                if (IsSphere)
                {
                    float r = WorldRadius;
                    return new Bounds(WorldCenter, new Vector3(r, r, r) * 2f);
                }
                Vector3 c = LocalCenter, h = LocalHalfSize;
                Vector3 min = Vector3.positiveInfinity, max = Vector3.negativeInfinity;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = ToWorld(c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                Bounds b = new Bounds();
                b.SetMinMax(min, max);
                return b;
            }
        }

        // The world pose, taken once in a pass of the physics step (Physics.s_Pass; at each use outside one).
        internal int m_Pass;
        // Its Rigidbody at the last physics step.
        internal Rigidbody m_Body;
        Vector3 m_Position, m_Scale;
        Quaternion m_Rotation;

        void Pose()
        {
            if (0 == Physics.s_Pass || m_Pass != Physics.s_Pass)
            {
                Transform t = transform;
                m_Position = t.position;
                m_Rotation = t.rotation;
                m_Scale = t.lossyScale;
                m_Pass = Physics.s_Pass;
            }
        }

        // Shape: a sphere (SphereCollider) or a box in local space (the others).
        internal virtual bool IsSphere { get { return false; } }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalHalfSize { get { return Vector3.zero; } }
        internal virtual float LocalRadius { get { return 0f; } }

        internal Vector3 WorldCenter { get { return ToWorld(LocalCenter); } }

        internal float WorldRadius
        {
            get
            {
                Pose();
                return LocalRadius * Mathf.Max(Mathf.Abs(m_Scale.x), Mathf.Max(Mathf.Abs(m_Scale.y), Mathf.Abs(m_Scale.z)));
            }
        }

        internal float Volume
        {
            get
            {
                if (IsSphere)
                {
                    float r = WorldRadius;
                    return 4f / 3f * Mathf.PI * r * r * r;
                }
                Vector3 s = Vector3.Scale(LocalHalfSize * 2f, transform.lossyScale);
                return Mathf.Abs(s.x * s.y * s.z);
            }
        }

        internal Vector3 ToWorld(Vector3 local)
        {
            Pose();
            return m_Position + m_Rotation * Vector3.Scale(local, m_Scale);
        }

        internal Vector3 ToLocal(Vector3 world)
        {
            Pose();
            return Vector3.Scale(Quaternion.Inverse(m_Rotation) * (world - m_Position), Inverse(m_Scale));
        }

        internal Vector3 ToLocalDirection(Vector3 world)
        {
            Pose();
            return Vector3.Scale(Quaternion.Inverse(m_Rotation) * world, Inverse(m_Scale));
        }

        static Vector3 Inverse(Vector3 s)
        {
            return new Vector3(s.x != 0f ? 1f / s.x : 0f, s.y != 0f ? 1f / s.y : 0f, s.z != 0f ? 1f / s.z : 0f);
        }

        /// <summary>The point of this collider nearest to a world point (the point itself when inside).</summary>
        internal Vector3 ClosestPoint(Vector3 world)
        {
            if (IsSphere)
            {
                Vector3 c = WorldCenter, d = world - c;
                float r = WorldRadius;
                return d.sqrMagnitude <= r * r ? world : c + d.normalized * r;
            }
            Vector3 l = ToLocal(world) - LocalCenter, h = LocalHalfSize;
            l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
            return ToWorld(l + LocalCenter);
        }

        /// <summary>Ray test; distance is along the (normalized) world direction.</summary>
        internal bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 dir = ray.direction.normalized;
            float dist;
            Vector3 normal;
            if (IsSphere)
            {
                Vector3 oc = ray.origin - WorldCenter;
                float r = WorldRadius, b = Vector3.Dot(oc, dir), c = oc.sqrMagnitude - r * r;
                // A ray starting inside a collider does not hit it, as in Unity.
                if (c <= 0f || b > 0f)
                {
                    return false;
                }
                float disc = b * b - c;
                if (disc < 0f)
                {
                    return false;
                }
                dist = Mathf.Max(0f, -b - Mathf.Sqrt(disc));
                normal = (ray.origin + dir * dist - WorldCenter).normalized;
            }
            else
            {
                Vector3 o = ToLocal(ray.origin) - LocalCenter, d = ToLocalDirection(dir), h = LocalHalfSize;
                float tMin = 0f, tMax = float.PositiveInfinity;
                int axis = -1;
                float sign = 0f;
                for (int i = 0; i < 3; i++)
                {
                    if (Mathf.Abs(d[i]) < 1e-8f)
                    {
                        if (o[i] < -h[i] || o[i] > h[i])
                        {
                            return false;
                        }
                        continue;
                    }
                    float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                    float s = -1f;
                    if (t1 > t2)
                    {
                        float tmp = t1; t1 = t2; t2 = tmp;
                        s = 1f;
                    }
                    if (t1 > tMin)
                    {
                        tMin = t1;
                        axis = i;
                        sign = s;
                    }
                    tMax = Mathf.Min(tMax, t2);
                    if (tMin > tMax)
                    {
                        return false;
                    }
                }
                if (axis < 0)
                {
                    return false;
                }
                // The local parameter equals the world distance, since d maps one world unit.
                dist = tMin;
                Vector3 n = Vector3.zero;
                n[axis] = sign;
                normal = (transform.rotation * n).normalized;
            }
            if (dist > maxDistance)
            {
                return false;
            }
            hit.collider = this;
            hit.distance = dist;
            hit.point = ray.origin + dir * dist;
            hit.normal = normal;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center;

        internal override bool IsSphere { get { return true; } }
        internal override Vector3 LocalCenter { get { return center; } }
        internal override float LocalRadius { get { return radius; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalHalfSize { get { return size * 0.5f; } }
    }

    /// <summary>Treated as the box around it.</summary>
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        public Vector3 center;

        internal override Vector3 LocalCenter { get { return center; } }

        internal override Vector3 LocalHalfSize
        {
            get
            {
                Vector3 h = new Vector3(radius, radius, radius);
                h[direction] = Mathf.Max(radius, height * 0.5f);
                return h;
            }
        }
    }
}
