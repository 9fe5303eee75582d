/*
 * Signal type whose listeners receive an int and a bool.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class HairSalonToggleChangeSignal : Signal<int, bool>
{

}
