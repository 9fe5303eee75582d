/*
 * A signal that carries one bool and adds no members of its own.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class SpaNozzleStatusSignal : Signal<bool>
{

}
