// Stand-in for Unity's WrapMode (engine not available here).
namespace UnityEngine
{
    public enum WrapMode
    {
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }
}
