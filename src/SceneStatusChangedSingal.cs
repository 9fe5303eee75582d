/*
 * Strange signal that sends a SceneStatus to its listeners when dispatched.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class SceneStatusChangedSingal :Signal<SceneStatus>
{
        
}
