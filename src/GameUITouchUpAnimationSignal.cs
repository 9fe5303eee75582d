using strange.extensions.signal.impl;
using UnityEngine;

/// <summary>
/// Carries the UI object a finger was lifted from; GameUITouchUpAnimationCommand plays its release
/// animation.
/// </summary>
public class GameUITouchUpAnimationSignal : Signal<GameObject>
{
}
