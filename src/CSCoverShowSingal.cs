/*
 * Signal carrying a bool: true shows the selected cover, false shows the normal background.
 */
using strange.extensions.signal.impl;

public class CSCoverShowSingal : Signal<bool>
{
}
