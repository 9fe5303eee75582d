// Stand-in for Unity's Rendering.ShadowCastingMode (engine not available here).
namespace UnityEngine.Rendering
{
    /// <summary>
    /// How a renderer casts shadows (Unity's values). The game imports UnityEngine.Rendering
    /// without using a type from it; this is the namespace's one member here.
    /// </summary>
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3,
    }
}
