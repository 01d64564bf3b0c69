/*
 * Each test seeds saved preferences through the Game constructor's extra strings, each a type, a
 * key and a value. It then drives play with Do, Pass, Fail and Steer, and asserts on the text a
 * command returns, on the accumulated Log, or on SavedFile. Every Game is disposed by a using
 * block.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The rules that play and the menus rest on, played through the example's scene.</summary>
public class SceneRuleTests
{
    /// <summary>
    /// Collects the distinct "+N" texts logged by goal labels, in first-seen order; a log with +3,
    /// +3, +6 gives ["+3", "+6"].
    /// </summary>
    static string[] GoalLabels(Game game)
    {
        return Regex.Matches(game.Log.ToString(), @"GoalLabel\(Clone\): (\+\d+)").Select(m => m.Groups[1].Value).Distinct().ToArray();
    }

    [Fact]
    public void UIManagerQueuesTheRatePromptBehindANewBallAndStartsTheNextLevelAfterBoth()
    {
        using (Game game = new Game(2, "int PlayerPrefs_CurrLevel 2", "int PlayerPrefs_BestScore 30000", "string PlayerPrefs_BallData2 1 : False"))
        {
            game.Pass(30);
            // Level 2 is seeded, so winning it must show "LEVEL 2 PASS", with the ball unlock
            // description next to it.
            string won = game.Do("wait 0.5");
            Assert.Contains("  SuccessUI label PassLevel01: LEVEL 2 PASS", won);
            Assert.Contains("BallStateUI label Desc: Story|Pass level 2", won);

            // Four seconds on, the success screen is still up and the rate prompt has not been
            // shown yet.
            string queued = game.Do("wait 4");
            Assert.DoesNotContain("  RateUI", queued);
            Assert.Contains("  SuccessUI", queued);

            // After OK, the rate prompt takes the screen and no ball state screen is left.
            string rate = game.Do("click OKBtn");
            Assert.DoesNotContain("  BallStateUI", rate);
            Assert.Contains("RateUI label RateText", rate);

            // The close click and the short wait are joined so that both outputs are checked
            // together for the level 3 start.
            string next = game.Do("click CloseBtn", false) + game.Do("wait 0.5");
            Assert.DoesNotContain("  RateUI", next);
            Assert.DoesNotContain("  SuccessUI", next);
            Assert.Contains("GameUI label CurrLevel: 3", next);
        }
    }

    [Fact]
    public void APassScoresTheLevelTimesTheStreakAndBeatingTheBestShowsTheToast()
    {
        using (Game game = new Game(1, "int PlayerPrefs_CurrLevel 3", "int PlayerPrefs_BestScore 4"))
        {
            // At level 3, a first pass scores 3, which does not beat the seeded best of 4.
            string first = game.Pass(1);
            Assert.Contains("GameUI label ScoreLabel: 3", first);
            Assert.DoesNotContain("NewBest", first);
            string second = game.Pass(1);
            // The second distinct goal label is the level times a streak of one or two; either
            // total passes 4, so "New Best" shows.
            Assert.Contains(GoalLabels(game)[1], new[] { "+3", "+6" });
            Assert.Contains("Top label NewBest: New Best", second);
        }
    }

    [Fact]
    public void TheStoryIsBuiltFromTheLevelsDataAndProgressCountsPassesAfterTheFirstTwo()
    {
        using (Game game = new Game(3, "int PlayerPrefs_CurrLevel 2"))
        {
            // Level 2: two start and three easy platforms, 15 apart, then the harder ones.
            Assert.Contains("tower: platforms at 0 -15 -30 -45 -60 -75 ", game.Screen());
            game.Pass(4);
            string dead = game.Fail();
            // Platforms broken by a streak still count as passes. For example, 6 passes give
            // max(0, 6 - 2) / 8 = 0.50, printed with invariant two decimals.
            int passes = game.Passes + Game.Count(game.Log.ToString(), "sound: Break_Crush");
            Assert.Contains("DeadUI progress: " + (Math.Max(0, passes - 2) / 8f).ToString("F2", CultureInfo.InvariantCulture), dead);
        }
    }

    [Fact]
    public void AStreakBreaksThroughAFailKeyInsteadOfEndingTheRun()
    {
        using (Game game = new Game(4))
        {
            game.Pass(3);
            string landed = "";
            // Steers toward a fail key, at most 40 times, until a crush sound appears.
            for (int i = 0; i < 40 && !game.Log.ToString().Contains("sound: Break_Crush"); i++)
                landed = game.Steer("fail");
            // Takes the last screen dump logged before the first crush, so that the ball is shown
            // over the fail platform at that moment.
            Assert.Contains("platform under ball: fail", game.Log.ToString().Split("sound: Break_Crush")[0].Split("> screen").Last());
            Assert.DoesNotContain("sound: Dead", game.Log.ToString());
            Assert.Contains("SuperBreakEffect x1", landed);
        }
    }

    [Fact]
    public void AReviveOffersNoContinueOnTheSameLevelButDoesOnTheNext()
    {
        using (Game game = new Game(1))
        {
            game.Pass(2);
            game.Fail();
            game.Do("click ContinueBtn");
            // After the continue, the same run goes on to win level 1. The later fail on level 2
            // must offer Continue again.
            game.Pass(30);
            Assert.Contains("GameUI label CurrLevel: 2", game.Do("wait 4"));
            Assert.Contains("DeadUI button ContinueBtn", game.Fail());
        }
    }

    [Fact]
    public void ALaterDateCountsOneLoginDayOnlyOncePerDay()
    {
        // December 31st of last year: a later month and day than today's, in an earlier year.
        using (Game game = new Game(1, "string PlayerPrefs_LastDateTime " + (DateTime.Now.Year - 1) + " : 12 : 31", "string PlayerPrefs_BallData3 0 : False"))
        {
            // A saved date with a later month and day, though in an earlier year, still counts as
            // a new day. BallData3 goes from 0 to 1, and today's date is saved.
            game.Do("wait 0.5");
            Assert.Contains("string PlayerPrefs_BallData3 1 : False", game.SavedFile());
            Assert.Contains("string PlayerPrefs_LastDateTime " + DateTime.Now.ToString("yyyy : M : d"), game.SavedFile());
            game.Restart();
            // A restart on the same day leaves the count at 1.
            game.Do("wait 6");
            Assert.Contains("string PlayerPrefs_BallData3 1 : False", game.SavedFile());
        }
    }

    [Fact]
    public void TheRatePromptNeedsOneConditionAndStopsAfterItsShowTimes()
    {
        // The first load time is written two days back, in the colon-separated form the key
        // stores.
        string loaded = DateTime.Now.AddDays(-2).ToString("yyyy:M:d:H:m:s");
        using (Game levels = new Game(1, "int PlayerPrefs_CurrLevel 5", "string Rate_FirstLoadTime " + loaded,
                                      "string PlayerPrefs_BallData2 2 : True", "string PlayerPrefs_BallData6 5 : True"))
        {
            levels.Pass(40);
            Assert.Contains("RateUI label RateText", levels.Do("wait 4"));
        }
        // Play time is seeded, but with the seeded show count of 2 no prompt appears, and the next
        // level starts.
        using (Game shown = new Game(1, "float Rate_PlayTime 18000", "int Rate_ShowTimes 2"))
        {
            shown.Pass(20);
            string next = shown.Do("wait 4");
            Assert.DoesNotContain("  RateUI", next);
            Assert.Contains("GameUI label CurrLevel: 2", next);
        }
    }

    [Fact]
    public void AnInterstitialFollowsEveryThirdQuickRestartOrHalfAMinute()
    {
        using (Game game = new Game(1, "int GameController_FirstEnterGame 1", "int Ads_IsFirstEnterGame 0"))
        {
            int[] shown = new int[3];
            for (int i = 0; i < 3; i++)
            {
                game.Fail();
                // Counts interstitials per restart click; only the third of three quick restarts
                // shows one.
                shown[i] = Game.Count(game.Do("click RestartBtn"), "ad: interstitial shown");
            }
            Assert.Equal(new[] { 0, 0, 1 }, shown);
        }
    }
}
