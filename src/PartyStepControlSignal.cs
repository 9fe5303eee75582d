/*
 * Strange signal that delivers a DanceStep value to its listeners.
 */
using strange.extensions.signal.impl;

public class PartyStepControlSignal : Signal<DanceStep>{}
