// Stand-in for Unity's MeshCollider (engine not available here).
namespace UnityEngine
{
    // Meshes carry no geometry here, so the collider is tested as the base unit box.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }
}
