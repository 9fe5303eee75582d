// Stand-in for Unity's Physics (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    // Casts against every enabled collider on an active GameObject, each tested as its plain
    // shape (see Collider.Raycast).
    public static class Physics
    {
        // The nearest hit, if any.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit hit in RaycastAll(ray))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        // Every hit, in no particular order (as Unity).
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                RaycastHit hit;
                if (collider.Raycast(ray, out hit, float.PositiveInfinity))
                {
                    hits.Add(hit);
                }
            }
            return hits.ToArray();
        }
    }
}
