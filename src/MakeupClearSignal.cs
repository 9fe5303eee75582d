/*
 * Payload-free signal used to request clearing the makeup.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class MakeupClearSignal : Signal
{

}
