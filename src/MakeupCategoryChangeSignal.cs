/*
 * Signal that carries the newly chosen makeup category's data.
 */
using strange.extensions.signal.impl;

public class MakeupCategoryChangeSignal : Signal<MakeupCategoryTypeData>
{
}
