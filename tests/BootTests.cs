using System;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootCountsLaunchesInTheRecords()
    {
        Assert.NotNull(GameMainController.Instance);
        Assert.Equal(1, Get<GameRecordStateModel>().GetInt(PlayerKey.UB_LuanchTimes));

        // A second start in the same data folder reads the saved records.
        PlayerLoopDriver.ResetWorld();
        strange.extensions.context.impl.Context.firstContext = null;
        FirstScene.Open();
        Frames(2);
        Assert.Equal(2, Get<GameRecordStateModel>().GetInt(PlayerKey.UB_LuanchTimes));
        Assert.Equal(2, CCBehavior.SessionNumber);
    }
}
