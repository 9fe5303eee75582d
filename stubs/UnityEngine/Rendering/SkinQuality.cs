// Stand-in for Unity's SkinQuality (engine not available here).
namespace UnityEngine
{
    public enum SkinQuality
    {
        Bone4 = 4
    }
}
