// Stand-in for Unity's TextureFormat (engine not available here).
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }
}
