// Stand-in for Unity's Rendering.ShadowCastingMode (engine not available here).
namespace UnityEngine.Rendering
{
    /// <summary>
    /// How a renderer casts shadows. The game imports UnityEngine.Rendering
    /// without using a type from it; this is the namespace's one member here.
    /// </summary>
    public enum ShadowCastingMode
    {
    }
}
