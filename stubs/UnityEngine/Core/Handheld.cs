// Stand-in for Unity's Handheld (engine not available here).
namespace UnityEngine
{
    /// <summary>The device's busy spinner: its style and whether it shows are kept as state (nothing is drawn).</summary>
    public class Handheld
    {
        internal static AndroidActivityIndicatorStyle s_Style = AndroidActivityIndicatorStyle.DontShow;
        internal static bool s_Showing;

        internal static void ResetState()
        {
            s_Style = AndroidActivityIndicatorStyle.DontShow;
            s_Showing = false;
        }

        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
        {
            s_Style = style;
        }

        public static void StartActivityIndicator()
        {
            s_Showing = s_Style != AndroidActivityIndicatorStyle.DontShow;
        }

        public static void StopActivityIndicator()
        {
            s_Showing = false;
        }
    }
}
