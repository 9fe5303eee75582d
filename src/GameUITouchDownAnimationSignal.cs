using strange.extensions.signal.impl;
using UnityEngine;

/// <summary>
/// Carries the UI object a finger went down on; GameUITouchDownAnimationCommand plays its press
/// animation.
/// </summary>
public class GameUITouchDownAnimationSignal : Signal<GameObject>
{
}
