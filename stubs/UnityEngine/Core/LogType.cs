// Stand-in for Unity's LogType (engine not available here).
namespace UnityEngine
{
    /// <summary>Kind of a log message, with Unity's values.</summary>
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }
}
