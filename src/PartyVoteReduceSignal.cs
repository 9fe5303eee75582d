/*
 * Parameterless signal dispatched when a dislike item is tapped.
 */
using strange.extensions.signal.impl;

public class PartyVoteReduceSignal : Signal
{

}
