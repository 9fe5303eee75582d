/*
 * Bool signal; while it is true, SceneSwitchControl holds the scene switch.
 */
using strange.extensions.injector.api;
using strange.extensions.mediation.api;
using UnityEngine;

public class GameKeepTransitionSignal : strange.extensions.signal.impl.Signal<bool>{}
