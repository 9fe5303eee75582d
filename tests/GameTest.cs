using System;
using System.IO;
using strange.extensions.context.impl;
using UnityEngine;

/// <summary>
/// Each test starts the game as the host does, in a fresh data folder, and tears the world down after.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const float Frame = 1f / 30f;
    protected readonly GameObject Root;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
        PlayerLoopDriver.ResetWorld();
        Context.firstContext = null;
        Root = FirstScene.Open();
        PlayerLoopDriver.Run(2, Frame);
    }

    protected static T Get<T>()
    {
        return ((CrossContext)Context.firstContext).injectionBinder.GetInstance<T>();
    }

    protected static void Frames(int count)
    {
        PlayerLoopDriver.Run(count, Frame);
    }

    public void Dispose()
    {
        PlayerLoopDriver.ResetWorld();
        Context.firstContext = null;
    }
}
