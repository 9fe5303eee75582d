/*
 * Signal that SceneSwitchControl dispatches once the target scene is playable.
 */
using strange.extensions.injector.api;
using strange.extensions.mediation.api;
using UnityEngine;

public class GameLoadLevelFinishedSignal : strange.extensions.signal.impl.Signal{}
