/*
 * Signal sent when a paint stroke ends, carrying the painting button's name.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class MakeupPaintEndSignal : Signal<string>
{
}
