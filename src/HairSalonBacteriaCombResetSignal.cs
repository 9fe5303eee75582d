/*
 * Parameterless signal; the bacteria comb view uses it to re-arm bug detection.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class HairSalonBacteriaCombResetSignal : Signal
{

}
