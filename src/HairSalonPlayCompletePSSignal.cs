/*
 * Carries a completed step; HairSalonAllItemView records it and plays particles.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class HairSalonPlayCompletePSSignal : Signal<HairSalonStepType>
{
    
}
