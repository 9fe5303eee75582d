// Stand-in for Unity's RuntimePlatform (engine not available here).
namespace UnityEngine
{
    /// <summary>Platforms the game checks, and the desktop players this stand-in runs as (Unity's values).</summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }
}
