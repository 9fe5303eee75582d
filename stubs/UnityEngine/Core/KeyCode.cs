// Stand-in for Unity's KeyCode (engine not available here).
namespace UnityEngine
{
    /// <summary>Keyboard keys the game names (Unity's values).</summary>
    public enum KeyCode
    {
        S = 115,
    }
}
