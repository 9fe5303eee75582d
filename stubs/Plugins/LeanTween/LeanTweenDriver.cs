// Stand-in for LeanTween's hidden updater object: advances every tween once a frame.
using UnityEngine;

internal class LeanTweenDriver : MonoBehaviour
{
    private void Update()
    {
        LeanTween.UpdateAll(Time.deltaTime, LeanTween.UnscaledDeltaTime());
    }
}
