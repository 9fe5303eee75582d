/*
 * Carries an animation descriptor and a flag; the comb dispatches it when a drag starts.
 */
using UnityEngine;
using UnityEngine.Events;
using strange.extensions.signal.impl;

public class HairSalonSwitchAnimationSignal : Signal<CCAnimationData, bool>
{

}
