// Stand-in for Unity's AudioClip (engine not available here).
namespace UnityEngine
{
    // No sample data here, so a clip is a name with no length.
    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }
}
