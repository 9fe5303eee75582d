// Stand-in for Unity's FilterMode (engine not available here).
namespace UnityEngine
{
    public enum FilterMode
    {
        Bilinear = 1,
        Trilinear = 2
    }
}
