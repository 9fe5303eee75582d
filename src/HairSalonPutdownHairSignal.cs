/*
 * Carries a pile index; HairSalonCroppedHairAnim plays the pile that matches it.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class HairSalonPutdownHairSignal : Signal<int>
{

}
