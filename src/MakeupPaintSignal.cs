/*
 * Signal carrying a screen-space point where paint should be applied.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class MakeupPaintSignal : Signal<Vector2>
{
}
