// Stand-in for Unity's CapsuleCollider (engine not available here).
namespace UnityEngine
{
    // Unity's default capsule (radius 0.5, height 2, upright), tested as its bounding box.
    public class CapsuleCollider : Collider
    {
        internal override bool IntersectLocal(Vector3 origin, Vector3 dir, out Vector3 point, out Vector2 uv)
        {
            return IntersectBox(origin, dir, new Vector3(0.5f, 1f, 0.5f), out point, out uv);
        }
    }
}
