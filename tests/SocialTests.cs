using System.Collections.Generic;
using TabTale;
using TabTale.Zenmenia;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
    /// <summary>
    /// The tap stays open for the test's lifetime, and the assertions read its Lines.
    /// </summary>
    private readonly List<string> m_Log = new LogTap().Lines;

    public SocialTests()
    {
        SceneKit.Prefab<AppModalView>(PlayerKey.Store_NoInternet);
    }

    /// <summary>
    /// Config values are written as JSON strings, with the numbers quoted.
    /// </summary>
    private static void RateUsConfig(int threshold, int coolDown)
    {
        GeneralParameterConfigModel config = Get<GeneralParameterConfigModel>();
        config.AddRow("{\"key\":\"RateUsSatisfactionPointsThreshold\",\"value\":\"" + threshold + "\"}");
        config.AddRow("{\"key\":\"RateUsCoolDown\",\"value\":\"" + coolDown + "\"}");
    }

    /// <summary>
    /// Below the threshold nothing shows. Reaching it shows once and spends the points, so a second
    /// check is false. Choosing OpenStore beforehand blocks every later prompt.
    /// </summary>
    [Theory]
    [InlineData(3, 2, false, false)]
    [InlineData(3, 3, false, true)]
    [InlineData(3, 3, true, false)]
    public void RateUsNeedsThresholdPointsAndSpendsThem(int threshold, int smallGoals, bool neverShow, bool shows)
    {
        RateUsConfig(threshold, 0);
        var rateUs = (RateUsService)Get<IRateUsService>();
        if (neverShow)
        {
            rateUs.DialogResultEvent(RateUsDialogResult.OpenStore, true);
        }

        for (int i = 0; i < smallGoals; i++)
        {
            rateUs.SmallSatisfactionPointReached();
        }

        Assert.Equal(shows, rateUs.ShouldShowRateUs());
        Assert.False(rateUs.ShouldShowRateUs());
        Assert.Equal(!neverShow, rateUs.LargeSatisfactionPointReached());
    }

    /// <summary>
    /// With a 60 cool down, a second request right after closing the popup must close at once and
    /// fire the close signal once.
    /// </summary>
    [Fact]
    public void RateUsCommandOpensThePopupThenClosesAtOnceDuringTheCoolDown()
    {
        RateUsConfig(5, 60);
        SceneKit.Prefab<AppModalView>(PlayerKey.RateUsPopup);
        int closes = 0;
        Get<GameCloseRateUsSignal>().AddListener(() => closes++);

        Get<GameShowRateUsSignal>().Dispatch();
        Frames(1);
        Assert.True(StoreScene.IsOpen(PlayerKey.RateUsPopup));
        Assert.Equal(0, closes);

        GameObject.Find(PlayerKey.RateUsPopup).GetComponent<AppModalView>().Close();
        Get<GameShowRateUsSignal>().Dispatch();
        Frames(1);
        Assert.False(StoreScene.IsOpen(PlayerKey.RateUsPopup));
        Assert.Equal(1, closes);
    }

    /// <summary>
    /// Without sign-in, no sign-in line is logged and the no-internet popup opens. The leaderboard
    /// score is logged as dropped under its configured id.
    /// </summary>
    [Fact]
    public void SignInLeaderboardAndScoresGoThroughTheSocialService()
    {
        GameMainController main = Get<GameMainController>();
        Get<LeaderboardConfigModel>().AddRow("{\"name\":\"leaderboard_fans\",\"id\":\"LB_FANS\"}");

        main.ProcessAuthenticateGameCenter();
        Frames(30);
        main.ShowLeaderboard();
        main.SetLeaderboardScore("leaderboard_fans", 42);

        Assert.DoesNotContain(m_Log, line => line.Contains("sign-in"));
        Assert.True(StoreScene.IsOpen(PlayerKey.Store_NoInternet));
        Assert.Contains("[SocialService] leaderboard 'LB_FANS' score 42 dropped: not signed in", m_Log);
    }

    [Theory]
    [InlineData("Nail", 2, 5, "achievement_nailfreak_i")]
    [InlineData("Nail", 10, 15, "achievement_nailfreak_ii")]
    [InlineData("Makeup", 9, 0, null)]
    [InlineData("Dressup", 10, 5, "achievement_fashionista_i")]
    [InlineData("DanceMoves", 3, 5, "achievement_choreographystar_i")]
    public void CollectionAchievementsRewardEachTierOnce(string collection, int distinct, int fans, string achievement)
    {
        GameMainController main = Get<GameMainController>();
        Get<AchievementsConfigModel>().AddRow("{\"name\":\"" + achievement + "\",\"id\":\"ACH\"}");
        int before = GameData.Instance.CharacterFans;

        for (int i = 0; i < distinct; i++)
        {
            // Every id is sent twice, so a duplicate must not count as a new item.
            foreach (int id in new[] { i, i })
            {
                switch (collection)
                {
                    case "Nail": main.SetNailSalonAchievements("nail" + id); break;
                    case "Makeup": main.SetMakeupAchievements("makeup" + id); break;
                    case "Dressup": main.SetDressupAchievements("dress" + id); break;
                    default: main.SetDanceMovesAchievements(id); break;
                }
            }
        }

        // Tiers add up. Ten nails pay the 5 fans of tier i plus the next tier, 15 in all. Nine
        // makeups reach no tier.
        Assert.Equal(fans, GameData.Instance.CharacterFans - before);
        Assert.Equal(achievement != null, m_Log.Contains("[SocialService] achievement 'ACH' progress 100 dropped: not signed in"));
    }

    /// <summary>
    /// Each row feeds the steps in order, negative ones included, and checks the total fan gain.
    /// </summary>
    [Theory]
    [InlineData(new[] { 2 }, 5)]
    [InlineData(new[] { 7, 2 }, 0)]
    [InlineData(new[] { 7, 1, -20, 2 }, 55)]
    public void HairSalonAchievementsFireOnlyWhenTheTotalLandsOnATier(int[] steps, int fans)
    {
        int before = GameData.Instance.CharacterFans;

        foreach (int step in steps)
        {
            Get<GameMainController>().SetHairSalonAchievements(step);
        }

        Assert.Equal(fans, GameData.Instance.CharacterFans - before);
    }

    /// <summary>
    /// Leagues -1 and 90 grant nothing. League 15 pays every tier it covers, 1105 fans. A repeat
    /// call with the same league must return false and add no fans.
    /// </summary>
    [Theory]
    [InlineData(-1, false, 0)]
    [InlineData(90, false, 0)]
    [InlineData(70, true, 5)]
    [InlineData(15, true, 1105)]
    public void LeagueAchievementsAreCumulativeAndGrantedOnce(int league, bool granted, int fans)
    {
        GameMainController main = Get<GameMainController>();
        int before = GameData.Instance.CharacterFans;

        Assert.Equal(granted, main.SetLeagueAchievements(league));
        Assert.False(main.SetLeagueAchievements(league));
        Assert.Equal(fans, GameData.Instance.CharacterFans - before);
    }
}
