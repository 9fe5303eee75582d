/*
 * Signal carrying the world position of a tapped like item.
 */
using strange.extensions.signal.impl;

public class PartyVoteAddSignal : Signal<UnityEngine.Vector3>
{

}
