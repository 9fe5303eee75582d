// Stand-in for Unity's SphereCollider (engine not available here).
using System;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        // Sphere around the local origin; uv is the hit direction's longitude and latitude.
        internal override bool IntersectLocal(Vector3 origin, Vector3 dir, out Vector3 point, out Vector2 uv)
        {
            point = Vector3.zero;
            uv = Vector2.zero;
            float a = Vector3.Dot(dir, dir);
            float b = 2f * Vector3.Dot(origin, dir);
            float c = Vector3.Dot(origin, origin) - m_Radius * m_Radius;
            float disc = b * b - 4f * a * c;
            if (a < 1E-12f || disc < 0f)
            {
                return false;
            }
            float sq = (float)Math.Sqrt(disc);
            float s = (-b - sq) / (2f * a);
            // A ray that starts inside the sphere hits at its own origin here, whereas Unity's
            // raycasts do not detect a collider that contains the ray's origin.
            if (s < 0f)
            {
                s = (-b + sq) / (2f * a);
                if (s < 0f)
                {
                    return false;
                }
                s = 0f;   // the ray starts inside the sphere
            }
            point = origin + dir * s;
            Vector3 normal = point.normalized;
            uv = new Vector2(
                0.5f + (float)Math.Atan2(normal.z, normal.x) / (2f * Mathf.PI),
                0.5f + (float)Math.Asin(Mathf.Clamp(normal.y, -1f, 1f)) / Mathf.PI);
            return true;
        }
    }
}
