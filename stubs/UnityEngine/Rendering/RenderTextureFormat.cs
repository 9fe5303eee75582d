// Stand-in for Unity's RenderTextureFormat (engine not available here).
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }
}
