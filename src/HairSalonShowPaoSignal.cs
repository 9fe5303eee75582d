/*
 * Signal type whose listeners receive a bool and an int.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class HairSalonShowPaoSignal : Signal<bool, int>
{

}
