using System;
using System.IO;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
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
        Root = Restart();
    }

    /// <summary>Starts the game again as the host does, in the same data folder.</summary>
    protected static GameObject Restart()
    {
        PlayerLoopDriver.ResetWorld();
        Context.firstContext = null;
        GameObject root = FirstScene.Open();
        Frames(2);
        return root;
    }

    public static ICrossContextInjectionBinder InjectionBinder
    {
        get { return ((CrossContext)Context.firstContext).injectionBinder; }
    }

    public static T Get<T>()
    {
        return InjectionBinder.GetInstance<T>();
    }

    public static void Frames(int count)
    {
        PlayerLoopDriver.Run(count, Frame);
    }

    public void Dispose()
    {
        PlayerLoopDriver.ResetWorld();
        Context.firstContext = null;
        SceneKit.Forget();
    }
}
