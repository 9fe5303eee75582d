/*
 * Signal that carries the character name chosen in the naming popup.
 */
using System;
using TabTale.Plugins.StrangeIoC.scripts.fw.mvcs.implementations;
using UnityEngine;

using strange.extensions.signal.impl;

public class FaceMorphNameSignal : Signal<String>
{
	
}
