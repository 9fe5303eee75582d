// Stand-in for Unity's Touch (engine not available here).
namespace UnityEngine
{
    /// <summary>One finger on a touch screen.</summary>
    public struct Touch
    {
        public int fingerId { get; set; }
    }
}
