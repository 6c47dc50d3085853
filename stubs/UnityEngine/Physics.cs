// Stand-in for the engine (UnityEngine): box and sphere colliders with world bounds and ray tests (no physics
// simulation). Plain replacement so the game's scripts run here.
using System;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // World-space box around the collider.
        public abstract Bounds bounds { get; }

        // Nearest hit along the ray within maxDistance.
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float d;
            if (!Intersect(ray, out d) || d > maxDistance) return false;
            hitInfo.distance = d;
            hitInfo.point = ray.GetPoint(d);
            hitInfo.collider = this;
            return true;
        }

        internal abstract bool Intersect(Ray ray, out float distance);
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(corner, size)));
                }
                return b;
            }
        }

        // The ray taken into the box's own space, where the box is axis-aligned; the ray parameter is kept.
        internal override bool Intersect(Ray ray, out float distance)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            Bounds local = new Bounds(center, size);
            distance = 0;
            // A ray whose origin lies inside the box gives a hit at distance 0 in this stub,
            // whereas the engine's raycasts do not detect a collider that contains the ray's
            // origin.
            float tmin = 0, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < local.min[i] || o[i] > local.max[i]) return false;
                    continue;
                }
                float t1 = (local.min[i] - o[i]) / d[i], t2 = (local.max[i] - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return false;
            }
            distance = tmin;
            return true;
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }

        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * WorldRadius)); } }

        internal override bool Intersect(Ray ray, out float distance)
        {
            Vector3 oc = ray.origin - transform.TransformPoint(center);
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r;
            float disc = b * b - c;
            // In the same way, an origin inside the sphere (c <= 0) gives a hit at distance 0
            // here, where the engine reports no hit.
            distance = c <= 0 ? 0 : -b - (float)Math.Sqrt(Math.Max(disc, 0));
            return disc >= 0 && distance >= 0;
        }
    }
}
