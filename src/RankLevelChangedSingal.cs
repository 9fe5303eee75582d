/*
 * A strange signal with no payload that announces a change of rank level.
 */
using UnityEngine;
using strange.extensions.signal.impl;


public class RankLevelChangedSingal : Signal {}
