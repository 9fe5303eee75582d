/*
 * Carries a step type; the bacteria comb dispatches it with Direr.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class HairSalonStepFinish : Signal<HairSalonStepType>
{
    
}
