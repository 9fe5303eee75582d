// Stand-in for Unity's Screen (engine not available here).
namespace UnityEngine
{
    /// <summary>
    /// The display: 1024 x 768 landscape (the game lays its UI out for a 768-high landscape
    /// screen) at a desktop 96 dpi.
    /// </summary>
    public class Screen
    {
        public static int width
        {
            get { return 1024; }
        }

        public static int height
        {
            get { return 768; }
        }

        public static float dpi
        {
            get { return 96f; }
        }
    }
}
