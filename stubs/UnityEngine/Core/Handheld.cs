// Stand-in for Unity's Handheld (engine not available here).
namespace UnityEngine
{
    /// <summary>The device's busy spinner: there is no screen here, so nothing shows and nothing is kept.</summary>
    public class Handheld
    {
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
        {
        }

        public static void StartActivityIndicator()
        {
        }

        public static void StopActivityIndicator()
        {
        }
    }
}
