/*
 * A signal with a string and a bool callback, which GameContext binds to SaveImageCommand.
 */
using strange.extensions.signal.impl;
using System;

public class SaveImageSignal : Signal<string, Action<bool>>
{
    public SaveImageSignal()
    {
    }
}
