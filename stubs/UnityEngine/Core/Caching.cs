// Stand-in for Unity's Caching (engine not available here).
namespace UnityEngine
{
    /// <summary>Unity's cache of downloaded asset bundles. Nothing is downloaded here, so it is always empty.</summary>
    public class Caching
    {
        /// <summary>Clears the (empty) cache; true as Unity returns when nothing is in use.</summary>
        public static bool CleanCache()
        {
            return true;
        }
    }
}
