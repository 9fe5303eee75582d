// Stand-in for Unity's SystemLanguage (engine not available here).
namespace UnityEngine
{
    /// <summary>Languages the game checks (Unity's values), and Unknown for the others.</summary>
    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        Japanese = 22,
        Korean = 23,
        Russian = 30,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42,
    }
}
