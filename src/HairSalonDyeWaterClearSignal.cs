/*
 * Signal type whose listeners receive a single int argument.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class HairSalonDyeWaterClearSignal : Signal<int>
{

}
