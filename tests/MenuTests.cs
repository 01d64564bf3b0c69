/*
 * Checks the menus, skin unlocks, sound and ad buttons, rate prompt and test groups by running the
 * example in its own process through Game. Each test seeds the saved file with "type key value"
 * lines so the game opens in a chosen state, then types clicks and waits and checks the printed
 * screen, the whole Log or the saved PlayerPrefs.txt. A Do with false only types its line, and the
 * next Do reads everything printed since, so a click and a wait are read as one screen.
 */
using System;
using Xunit;

/// <summary>Menus, unlocks, modes and the platform layer, from the example.</summary>
public class MenuTests
{
    /// <summary>
    /// Formats the day before now as the saved last-login value, so a game started with it sees a
    /// new login day; the format pads neither month nor day.
    /// </summary>
    static string Yesterday() { return DateTime.Now.AddDays(-1).ToString("yyyy : M : d"); }

    [Fact]
    public void TheSkinsScreenListsEverySkinAndAnUnlockedOneCanBeChosen()
    {
        using (Game game = new Game(1, "string PlayerPrefs_BallData2 2 : True"))
        {
            // The click's Do returns an empty string, so the text is the wait's output, which
            // holds every line printed since the click; the half second lets the skins screen
            // open.
            string list = game.Do("click BallBtn", false) + game.Do("wait 0.5");
            // Skin 2 saved as completed, plus the starting skin 1, gives 2 of 6; the other 4 items
            // show as off.
            Assert.Contains("BallUI label Process: [86eaff]2[-]/6", list);
            Assert.Equal(6, Game.Count(list, "BallUI button BallSkinsItem(Clone)"));
            Assert.Equal(4, Game.Count(list, "BallUI button BallSkinsItem(Clone) (off)"));
            Assert.Contains("BallUI label Condition: Pass level 2", list);
            Assert.Contains("BallUI slider Progress: 0.00", list);
            Assert.Contains("ball: Ball_01(Clone)", list);

            string chosen = game.Do("click BallSkinsItem(Clone):2");
            Assert.Contains("ball: Ball_02(Clone)", chosen);
            Assert.Contains("int PlayerPrefs_CurrBallID 2", game.SavedFile());
            Assert.Contains("click: BallSkinsItem(Clone):3 does not respond", game.Do("click BallSkinsItem(Clone):3"));

            string back = game.Do("click BackBtn", false) + game.Do("wait 0.5");
            Assert.DoesNotContain("  BallUI", back);
            Assert.Contains("GameUI label SongName: Twinkle Twinkle Little Star", back);
            Assert.Contains("ball: Ball_02(Clone) ball_02 (Instance) with SkinTrail_02 at", back);

            // A skin chosen again takes its own trail back.
            game.Do("click BallBtn", false);
            game.Do("wait 0.5", false);
            // Skin 1 is chosen first so that choosing skin 2 again is a real change of skin.
            game.Do("click BallSkinsItem(Clone):1", false);
            Assert.Contains("ball: Ball_02(Clone) ball_02 (Instance) with SkinTrail_02 at", game.Do("click BallSkinsItem(Clone):2"));
        }
    }

    [Fact]
    public void ASecondLoginDayCompletesASkinThatAnnouncesItselfAndUnlocks()
    {
        // Last login yesterday and skin 3 at 1 of its 2 login days, not completed, so this start
        // should finish it.
        using (Game game = new Game(1, "string PlayerPrefs_LastDateTime " + Yesterday(), "string PlayerPrefs_BallData3 1 : False"))
        {
            string shown = game.Do("wait 0.2");
            Assert.Contains("BallStateUI label Desc: Login|Play on 2 days", shown);
            Assert.Contains("BallStateUI label Process: 2/2", shown);
            Assert.Contains("string PlayerPrefs_BallData3 2 : True", game.SavedFile());

            Assert.DoesNotContain("  BallStateUI", game.Do("click OKBtn"));
            string list = game.Do("click BallBtn", false) + game.Do("wait 0.5");
            Assert.Contains("BallUI label Process: [86eaff]2[-]/6", list);
            Assert.Contains("ball: Ball_03(Clone)", game.Do("click BallSkinsItem(Clone):3"));
        }
    }

    [Fact]
    public void SavedSoundOffStartsTheBackgroundMutedAndTheButtonTurnsItOnAndOff()
    {
        // Both the background and the effect volume are saved at 0.
        using (Game game = new Game(1, "float PlayerPrefs_VolumeBg 0", "float PlayerPrefs_VolumeEffect 0"))
        {
            string start = game.Screen();
            Assert.Contains("sound: Bg_Wind (volume 0)", start);
            Assert.Contains("GameUI button SoundBtn [shengYin_02]", start);

            string on = game.Do("click SoundBtn", false) + game.Do("wait 2");
            Assert.Contains("GameUI button SoundBtn [shengYin_01]", on);
            Assert.Contains("event: UI_A Button_Clicks=Sound_On", on);
            // The newline right after the note name means it played without the "(volume 0)" tag.
            Assert.Contains("sound: piano_01\n", on);
            Assert.Contains("float PlayerPrefs_VolumeEffect 1", game.SavedFile());

            string off = game.Do("click SoundBtn", false) + game.Do("wait 2");
            Assert.Contains("GameUI button SoundBtn [shengYin_02]", off);
            Assert.Contains("sound: piano_05 (volume 0)", off);
            Assert.Contains("float PlayerPrefs_VolumeBg 0", game.SavedFile());
        }
    }

    [Fact]
    public void TheNoAdsButtonBuysNothingAndAdsStay()
    {
        using (Game game = new Game(1))
        {
            string tapped = game.Do("click NoAdsBtn");
            Assert.Contains("store: billing no_ads not bought", tapped);
            Assert.Contains("event: UI_A Button_Clicks=NoAds", tapped);
            // Fail steers into a fail key; the banner ad shown there proves the failed purchase
            // left ads on.
            Assert.Contains("ad: banner shown", game.Fail());
        }
    }

    [Fact]
    public void TheRatePromptFollowsAWonLevelAndEitherButtonGoesOn()
    {
        // A play time already saved lets the rate prompt come after the first won level.
        using (Game game = new Game(1, "float Rate_PlayTime 18000"))
        {
            game.Pass(20);
            string prompt = game.Do("wait 4");
            Assert.Contains("RateUI label RateText", prompt);
            Assert.Contains("RateUI button RateBtn", prompt);
            Assert.Contains("GameUI label CurrLevel: 1", prompt);

            string rated = game.Do("click RateBtn", false) + game.Do("wait 0.5");
            Assert.Contains("store: rating page not opened", rated);
            Assert.DoesNotContain("  RateUI", rated);
            Assert.Contains("GameUI label CurrLevel: 2", rated);
            Assert.Contains("int Rate_IsClickRateBtn 1", game.SavedFile());
        }
    }

    [Fact]
    public void GroupBReadsItsOwnStoriesPlatformsAndBuild()
    {
        // A saved type of 1 puts the game in group B.
        using (Game game = new Game(1, "int ABTest_CurrType 1"))
        {
            string screen = game.Screen();
            Assert.Contains("GameUI label TestType: B", screen);
            Assert.Contains("platform: start_new(Clone)", screen);
            // B's build: drops of 15 to the end of easy, then 17.5 and 18.
            Assert.Contains("tower: platforms at 0 -15 -30 -45 -60 -78 -95 -113", screen);
            Assert.Contains("event: Level_B Level_Start=1", game.Log.ToString());
        }
        // B's fourth level ends in very hard platforms.
        using (Game game = new Game(1, "int ABTest_CurrType 1", "int PlayerPrefs_CurrLevel 4"))
        {
            // Pass returns the screen on which the success window first shows, so finding it
            // proves level 4 can be won by steering through gaps.
            Assert.Contains("SuccessUI", game.Pass(20));
        }
    }

    [Fact]
    public void EventsAndAdsCarryTheGroupAndTheNewUserName()
    {
        using (Game fresh = new Game(1))
        {
            string log = fresh.Screen();
            Assert.Contains("event: Num login_successful_ANew=times", log);
            Assert.Contains("event: Level_ANew Level_Start=1", log);
        }
        using (Game old = new Game(1, "int GameController_FirstEnterGame 1", "int Ads_IsFirstEnterGame 0"))
        {
            old.Do("wait 30");
            old.Fail();
            Assert.Contains("event: Level_A Level_Fail=1", old.Log.ToString());
            // Read from the whole Log, since the banner's ready event may print during any of the
            // earlier steps.
            Assert.Contains("event: Ads_A Ads_Banner=Ready", old.Log.ToString());
            string restarted = old.Do("click RestartBtn");
            Assert.Contains("ad: interstitial shown", restarted);
            Assert.Contains("event: Ads_A Ads_Interstitial=All", restarted);
            Assert.DoesNotContain("New", old.Log.ToString());
        }
    }

    [Fact]
    public void LevelSkinSoundAndBestScoresLastAcrossRuns()
    {
        using (Game game = new Game(1, "string PlayerPrefs_BallData3 2 : True"))
        {
            // Sound starts on, so this click turns it off; the skins screen then gets half a
            // second to open before skin 3 is chosen.
            game.Do("click SoundBtn", false);
            game.Do("click BallBtn", false);
            game.Do("wait 0.5");
            game.Do("click BallSkinsItem(Clone):3", false);
            game.Do("click BackBtn", false);
            game.Do("wait 0.5");
            // Winning level 1 and waiting 4 seconds puts level 2 on screen before the run fails;
            // the best score is read from the dead screen.
            game.Pass(20);
            game.Do("wait 4");
            int best = Game.Score(game.Fail());

            // Restart quits the process and starts a new one on the same saved file, so everything
            // checked below was read back from disk.
            string again = game.Restart();
            Assert.Contains("GameUI label CurrLevel: 2", again);
            Assert.Contains("GameUI label ScoreLabel: Best : " + best, again);
            Assert.Contains("GameUI button SoundBtn [shengYin_02]", again);
            Assert.Contains("ball: Ball_03(Clone)", again);
            Assert.DoesNotContain("GameUI label SlideGuideLabel", again);
        }
    }
}
