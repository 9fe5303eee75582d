/*
 * Signal that carries the chosen makeup item, or null when nothing is chosen.
 */
using strange.extensions.signal.impl;

public class MakeupCategoryItemChangeSignal : Signal<MakeupItemData>
{
}
