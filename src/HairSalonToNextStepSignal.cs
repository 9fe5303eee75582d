/*
 * Carries the step being left; HairSalonAllItemView then tweens to the next step.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class HairSalonToNextStepSignal : Signal<HairSalonStepType>
{
    
}
