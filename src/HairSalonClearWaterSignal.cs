/*
 * Parameterless signal type; it carries no data to its listeners.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class HairSalonClearWaterSignal : Signal
{

}
