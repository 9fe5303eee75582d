// Stand-in for Unity's MeshRenderer (engine not available here).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
