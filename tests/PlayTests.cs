/*
 * Plays level 1 of a fresh save, seeded with 1, through Game: the opening screen, the first swipe,
 * landing and bouncing, passing gaps and streaks, failing, restarting, continuing and winning.
 * Each test reads the screen printed after a typed command and, where an event may have printed
 * earlier, the whole Log or the saved file. Pass and Fail steer by the screen's listings, each
 * "kind a..b (drag n)", where n is the drag that brings that run under the ball.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>A level played from the example, as a player plays it.</summary>
public class PlayTests
{
    [Fact]
    public void StartShowsTheLevelTheSongAndTheGuideOverPlatformsFromTheData()
    {
        using (Game game = new Game(1))
        {
            string screen = game.Screen();
            Assert.Contains("GameUI label CurrLevel: 1", screen);
            Assert.Contains("GameUI label NextLevel: 2", screen);
            Assert.Contains("GameUI label ScoreLabel: Best : 0", screen);
            Assert.Contains("GameUI label SongName: Twinkle Twinkle Little Star", screen);
            Assert.Contains("GameUI label SlideGuideLabel: Slide to turn the tower", screen);
            // Level 1 of group A: the first platform, then drops of 15, 15 and 15 (start and easy).
            Assert.Contains("tower: platforms at 0 -15 -30 -45 -60", screen);
            Assert.Contains("event: Level_A Level_Start=1", game.Log.ToString());
            Assert.Contains("sound: Bg_Wind\n", game.Log.ToString());
        }
    }

    [Fact]
    public void TheFirstSwipeTurnsTheTowerAndSwapsTheMenuForTheScore()
    {
        using (Game game = new Game(1))
        {
            string before = game.Screen();
            Assert.Contains("GameUI button BallBtn", before);
            // Before any turn the gap spans 170 to -170 through 180, so a drag of 180 brings its
            // middle under the ball.
            Assert.Contains("gap 170..-170 (drag 180)", before);

            // Dragging 30 moves each bound and the needed drag down by 30: 170 to 140, -170 to
            // -200, read as 160, and 180 to 150.
            string after = game.Do("drag 30");
            Assert.Contains("gap 140..160 (drag 150)", after);
            Assert.DoesNotContain("GameUI button BallBtn", after);
            Assert.DoesNotContain("GameUI button SoundBtn", after);
            Assert.Contains("GameUI label ScoreLabel: 0", after);
        }
    }

    [Fact]
    public void LandingOnAKeyBouncesPlaysTheSongsNextNoteAndReturnsItsEffects()
    {
        using (Game game = new Game(1))
        {
            string landed = game.Do("wait 1.1");
            Assert.Contains("sound: piano_01", landed);
            Assert.Contains("effects: DropEffect x1, PlatformEffect x1, note x1", landed);

            string bounced = game.Do("wait 0.35");
            // The line ending right after the note shows the platform effect has already gone
            // back.
            Assert.Contains("effects: DropEffect x1, note x1\n", bounced);
            // Parsed with the invariant culture so the decimal point reads the same on any
            // machine; the height after 0.35 s must exceed 6.
            Assert.True(float.Parse(Regex.Match(bounced, @"at height ([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture) > 6f);

            // After 1.1 + 0.35 + 3 = 4.45 s of play, the notes are taken from the whole Log in
            // order, six of them.
            string song = game.Do("wait 3");
            // Twinkle Twinkle Little Star: 1 1 5 5 6 6 5; each drop effect goes back after 1.5 s.
            Assert.Equal("01 01 05 05 06 06", string.Join(" ", Regex.Matches(game.Log.ToString(), @"sound: piano_(\d+)").Select(m => m.Groups[1].Value)));
            Assert.Matches(@"effects: DropEffect x[123]\b", song);
        }
    }

    [Fact]
    public void PassingAGapScoresBreaksThePlatformAndBuildsOneBelow()
    {
        using (Game game = new Game(1))
        {
            // The ball is let land first; Pass(1) then steers until one more Break_Break sound has
            // counted a pass.
            game.Do("wait 1.2");
            string screen = game.Pass(1);
            Assert.Contains("GameUI label ScoreLabel: 1", screen);
            Assert.Contains("Top label GoalLabel(Clone): +1", screen);
            Assert.Contains("Top label Combo: [i]1[/i]", screen);
            Assert.Contains("BreakEffect x1", screen);
            // The broken top platform at 0 has left the listing, which now starts at -15 and
            // reaches further down.
            Assert.Contains("tower: platforms at -15 -30 -45 -60 -76 -92 -109 -124", screen);
            Assert.Contains("GameUI progress: 0.02", screen);
        }
    }

    [Fact]
    public void AStreakOfThreeBreaksThePlatformTheBallLandsOnAndShiftsTheColours()
    {
        using (Game game = new Game(1))
        {
            string before = game.Screen();
            string streak = game.Pass(3);
            Assert.Contains("GameUI label ScoreLabel: 6", streak);
            // The trail colour shown before the streak is gone from the streak's screen, so the
            // colours shifted.
            Assert.DoesNotContain(Regex.Match(before, "colours: trail [^,]*").Value, streak);

            // The ball lands on the next platform after the streak, which breaks it with a crush,
            // a vibration and a score of 10.
            string landed = game.Do("wait 1");
            Assert.Contains("sound: Break_Crush", landed);
            Assert.Contains("device: vibrate 50 ms", landed);
            Assert.Contains("ShockEffect x1", landed);
            Assert.Contains("SuperBreakEffect x1", landed);
            Assert.Contains("GameUI label ScoreLabel: 10", landed);
        }
    }

    [Fact]
    public void AFailKeyEndsTheRunWithTheDeadWindowAndSavesTheBest()
    {
        using (Game game = new Game(1))
        {
            game.Pass(2);
            string dead = game.Fail();
            int score = Game.Score(dead);
            Assert.Contains("DeadUI label Score: " + score, dead);
            Assert.Contains("DeadUI label Best: Best:" + score, dead);
            Assert.Contains("DeadUI label CurrLevel: 1", dead);
            Assert.Contains("DeadUI button ContinueBtn", dead);
            Assert.Contains("DeadUI button RestartBtn", dead);
            // Fail waits 2.6 s after the death, when the continue timer must read between 0.60 and
            // 0.89.
            Assert.Matches(@"DeadUI slider ContinueTimer: 0\.[6-8]\d", dead);
            Assert.Contains("int PlayerPrefs_BestScore " + score, game.SavedFile());

            Assert.DoesNotContain("ContinueBtn", game.Do("wait 5"));
        }
    }

    [Fact]
    public void RestartStartsTheLevelAgainFromNothing()
    {
        using (Game game = new Game(1))
        {
            game.Pass(2);
            int best = Game.Score(game.Fail());
            // Clicking RestartBtn restarts the level inside the same process, unlike Game.Restart,
            // which starts a new one.
            string restarted = game.Do("click RestartBtn");
            Assert.DoesNotContain("  DeadUI", restarted);
            Assert.Contains("GameUI label ScoreLabel: Best : " + best, restarted);
            Assert.Contains("tower: platforms at 0 -15 -30", restarted);
            Assert.Contains("event: Level_A Level_Restart=1", restarted);
            Assert.Contains("GameUI label ScoreLabel: 0", game.Do("drag 10"));
        }
    }

    [Fact]
    public void ContinueRevivesAboveANewStartPlatformOnlyOnceALevel()
    {
        using (Game game = new Game(1))
        {
            game.Pass(2);
            int score = Game.Score(game.Fail());
            string revived = game.Do("click ContinueBtn");
            Assert.Contains("ad: rewarded video played", revived);
            Assert.DoesNotContain("  DeadUI", revived);
            Assert.Contains("GameUI label ScoreLabel: " + score, revived);
            Assert.Contains("platform under ball: key | round: key", revived);

            // A second death in the same level offers no continue, and clicking where it was
            // neither plays an ad nor closes the dead window.
            string again = game.Fail();
            Assert.Contains("DeadUI button RestartBtn", again);
            Assert.DoesNotContain("ContinueBtn", again);
            string tapped = game.Do("click ContinueBtn");
            Assert.Contains("click: ContinueBtn is not on the screen", tapped);
            Assert.DoesNotContain("ad: rewarded video", tapped);
            Assert.Contains("  DeadUI label Score: " + Game.Score(again), tapped);
        }
    }

    [Fact]
    public void TheSuccessPlatformPassesTheLevelAndTheNextOneCarriesTheScore()
    {
        using (Game game = new Game(1))
        {
            // Pass stops at the success screen; the win sound and the saved next level are already
            // there.
            game.Pass(20);
            Assert.Contains("sound: Win", game.Log.ToString());
            Assert.Contains("int PlayerPrefs_CurrLevel 2", game.SavedFile());
            string pass = game.Do("wait 0.5");
            int score = Game.Score(pass);
            Assert.Contains("SuccessUI label PassLevel01: LEVEL 1 PASS", pass);
            Assert.Contains("SuccessUI label Score: " + score, pass);
            Assert.Contains("SuccessUI label Best: Best : ", pass);

            // 3.5 more seconds load level 2 with its own song and the score carried over.
            string next = game.Do("wait 3.5");
            Assert.DoesNotContain("  SuccessUI", next);
            Assert.Contains("GameUI label CurrLevel: 2", next);
            Assert.Contains("GameUI label SongName: Ode to Joy", next);
            Assert.Contains("GameUI label ScoreLabel: " + score, next);
        }
    }
}
