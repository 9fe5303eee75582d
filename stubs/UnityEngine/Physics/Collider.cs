// Stand-in for Unity's Collider (engine not available here).
using System;

namespace UnityEngine
{
    // No physics engine: a collider is a plain shape in its transform's local space (a unit box
    // unless a subclass says otherwise), which Raycast tests against.
    public class Collider : Component
    {
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Transform t = transform;
            Vector3 localOrigin = t.InverseTransformPoint(ray.origin);
            Vector3 localDir = t.InverseTransformPoint(ray.origin + ray.direction) - localOrigin;
            Vector3 localPoint;
            Vector2 uv;
            if (!IntersectLocal(localOrigin, localDir, out localPoint, out uv))
            {
                return false;
            }
            Vector3 point = t.TransformPoint(localPoint);
            float distance = (point - ray.origin).magnitude;
            if (distance > maxDistance)
            {
                return false;
            }
            hitInfo.m_Collider = this;
            hitInfo.m_Point = point;
            hitInfo.m_Distance = distance;
            hitInfo.m_UV = uv;
            return true;
        }

        // First hit of origin + s * dir (s >= 0) with the shape, in local space.
        internal virtual bool IntersectLocal(Vector3 origin, Vector3 dir, out Vector3 point, out Vector2 uv)
        {
            return IntersectBox(origin, dir, new Vector3(0.5f, 0.5f, 0.5f), out point, out uv);
        }

        // Axis-aligned box around the local origin; uv is the hit point's x, y across the box.
        internal static bool IntersectBox(Vector3 origin, Vector3 dir, Vector3 half, out Vector3 point, out Vector2 uv)
        {
            point = Vector3.zero;
            uv = Vector2.zero;
            float tMin = 0f;
            float tMax = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { dir.x, dir.y, dir.z };
            float[] h = { half.x, half.y, half.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1E-12f)
                {
                    if (o[i] < -h[i] || o[i] > h[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i];
                float t2 = (h[i] - o[i]) / d[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax)
                {
                    return false;
                }
            }
            point = origin + dir * tMin;   // tMin stays 0 when the ray starts inside
            uv = new Vector2(
                Mathf.Clamp01(half.x > 0f ? (point.x + half.x) / (2f * half.x) : 0f),
                Mathf.Clamp01(half.y > 0f ? (point.y + half.y) / (2f * half.y) : 0f));
            return true;
        }
    }
}
