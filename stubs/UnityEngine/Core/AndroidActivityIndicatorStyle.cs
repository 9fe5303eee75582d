// Stand-in for Unity's AndroidActivityIndicatorStyle (engine not available here).
namespace UnityEngine
{
    /// <summary>Look of the system's busy spinner on Android (Unity's values).</summary>
    public enum AndroidActivityIndicatorStyle
    {
        DontShow = -1,
        Small = 2,
    }
}
