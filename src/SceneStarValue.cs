/*
 * Pairs a scene star state with a list of star numbers built from the params arguments.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TabTale;

public struct SceneStarValue
{
    public SceneStarState state;
    public List<int> starValue;

    public SceneStarValue(SceneStarState _state, params int[] _starvalue)
    {
        this.state = _state;
        // A new list is made from the arguments; a default struct value leaves starValue null.
        this.starValue = new List<int>(_starvalue);
    }
}
