// Stand-in for Unity's AnimationClip (engine not available here).
namespace UnityEngine
{
    // Clips carry no curves here. Unity derives length from the curves; here it is settable so the
    // host and tests can give a clip its duration.
    public class AnimationClip : Object
    {
        public float length { get; set; }

        // There are no curves to apply to the object.
        public void SampleAnimation(GameObject go, float time)
        {
        }
    }
}
