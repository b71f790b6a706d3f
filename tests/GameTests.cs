using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Heyzap;
using UnityEngine;
using Xunit;

// The stand-in engine holds static state, so the tests run one at a time, each on a clean scene.
public class GameTests
{
    /// <summary>
    /// Lines printed by the ad stubs, such as "[ads] interstitial shown", end up here for
    /// assertions.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Engine.Clear();
        // Deleting the file makes stored level, best score and consent start from their defaults.
        PlayerPrefs.DeleteAll();
        Console.SetOut(output);
    }

    static UIManager UI
    {
        get { return UIManager.instance; }
    }

    static Chest Chest
    {
        get { return GameManager.instance.chest; }
    }

    static void Launch()
    {
        Program.LoadScene();
        // One frame runs Awake and Start on everything in the scene.
        Run(1);
    }

    static void Run(float seconds)
    {
        // Rounds to whole frames with at least one, so Run(0) advances a single frame; Run(3.6f)
        // is 216 frames.
        Engine.Run(Math.Max(1, (int)Math.Round(seconds * 60)), Program.Frame);
    }

    // The camera maps 192 pixels to a world unit, with the middle of the screen at world (0, 1).
    static void Tap(float x, float y)
    {
        Engine.Click(x, y);
        Run(0);
    }

    static void ThrowAll()
    {
        // Keeps tapping the screen middle while the chest reads "x N" and stops once that text
        // changes.
        while (Chest.ballCountText.text.StartsWith("x "))
        {
            Tap(540, 960);
        }
    }

    static void GameOver()
    {
        UI.startClicked();
        ThrowAll();
        // 3.6 s after the last throw is past the moment the end panel appears, between 3.4 and 3.6
        // s.
        Run(3.6f);
    }

    static int Budget()
    {
        // "x 7" gives 7 by dropping the first two characters.
        return int.Parse(Chest.ballCountText.text.Substring(2));
    }

    static LevelInfo Level()
    {
        // Single requires exactly one active level; the templates are inactive, so this is the
        // level being played.
        return UnityEngine.Object.FindObjectsOfType<LevelInfo>().Single();
    }

    static Rigidbody LastBall()
    {
        // Scene order follows creation, so the last active Ball is the newest throw.
        return UnityEngine.Object.FindObjectsOfType<Ball>().Last().GetComponent<Rigidbody>();
    }

    [Fact]
    public void LaunchShowsTheMainMenu()
    {
        Launch();
        Assert.True(UI.mainMenuPanel.activeSelf);
        Assert.False(UI.inGamePanel.activeSelf || UI.endGamePanel.activeSelf);
        Assert.Equal("Lvl. 1", UI.levelText.text);
        Assert.Equal("Best: 0", UI.bestScoreText.text);
        Assert.Equal("", Chest.ballCountText.text);
        Assert.False(Chest.ballImage.gameObject.activeSelf || Chest.noMoreBallText.gameObject.activeSelf);
        Assert.Equal(Level().numberOfBlockToBeDestroyed, Program.StandingBoxes().Length);
        // Before start the cannon sits at -6; after start it stands at -3.6.
        Assert.Equal(-6f, UI.cannonTransform.position.y);
    }

    [Fact]
    public void StartShowsTheLevelsAndTheBallBudget()
    {
        Launch();
        UI.startClicked();
        Run(1);
        Assert.True(UI.inGamePanel.activeSelf);
        Assert.False(UI.mainMenuPanel.activeSelf);
        Assert.Equal("1", UI.levelStartText.text);
        Assert.Equal("2", UI.levelEndText.text);
        Assert.Equal(0, Program.ProgressLit());
        // 4 to 9 covers the budgets of all three box counts checked in
        // TheBallBudgetFollowsTheBoxCount.
        Assert.InRange(Budget(), 4, 9);
        Assert.Equal(-3.6f, UI.cannonTransform.position.y);
    }

    [Fact]
    public void TapsThrowBallsAndTheLastStartsTheTimer()
    {
        Launch();
        UI.startClicked();
        int budget = Budget();
        List<float> pushes = new List<float>();
        foreach (float y in new[] { 1344f, 960f, 576f })
        {
            Tap(732, y);
            // A tap at x 732 is one world unit right of the screen middle.
            Assert.Equal(2f, LastBall().velocity.x, 3);
            // The ball has already had one frame of gravity, so adding 9.81/60 back and dividing
            // by AddForce's 0.02 recovers the vertical force: 8 units a second gives 400.
            pushes.Add((float)Math.Round((LastBall().velocity.y + 9.81f * Program.Frame) / 0.02f));
        }
        // Taps at screen y 1344, 960 and 576 are world y 3, 1 and -1.
        Assert.Equal(new[] { 400f, 300f, 50f }, pushes);
        Assert.Equal("x " + (budget - 3), Chest.ballCountText.text);
        // The timer stays empty until the last ball is thrown.
        Assert.Equal("", UI.gameOverTimerText.text);
        ThrowAll();
        Assert.Equal("00:03", UI.gameOverTimerText.text);
        Assert.True(Chest.noMoreBallText.gameObject.activeSelf);
    }

    [Fact]
    public void ABallThatLandsFreezesSinksAndIsGone()
    {
        Launch();
        UI.startClicked();
        Tap(540, 960);
        Rigidbody ball = LastBall();
        // Waits at most 300 frames, five seconds, for the ball to freeze after landing.
        for (int i = 0; i < 300 && !ball.isKinematic; i++)
        {
            Run(0);
        }
        Assert.True(ball.isKinematic);
        Assert.Equal(Vector3.zero, ball.velocity);
        float landed = ball.transform.position.y;
        Run(0.9f);
        // Over 0.9 s the frozen ball sinks more than 0.4 units, and it is gone by 1.1 s.
        Assert.True(ball.transform.position.y < landed - 0.4f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Ball>());
        Run(0.2f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Ball>());
    }

    [Fact]
    public void KnockingEveryBoxClearsTheStage()
    {
        Launch();
        UI.startClicked();
        Tap(540, 960);
        Tap(540, 960);
        LevelInfo played = Level();
        // 27 frees every standing box of any level.
        Program.Knock(27);
        Run(1.5f);
        Assert.NotSame(played, Level());
        Assert.Equal(Level().numberOfBlockToBeDestroyed, Program.StandingBoxes().Length);
        Assert.InRange(Budget(), 4, 9);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Ball>());
        // Clearing one stage lights one progress segment.
        Assert.Equal(1, Program.ProgressLit());
    }

    [Fact]
    public void WithBoxesLeftTheRunEndsWithTheOfferWhileAVideoIsAvailable()
    {
        Launch();
        UI.startClicked();
        ThrowAll();
        Run(3.4f);
        Assert.False(UI.endGamePanel.activeSelf);
        Run(0.2f);
        // The offer shows next to the end panel because a rewarded video was fetched and is
        // available.
        Assert.True(UI.endGamePanel.activeSelf && UI.extraBallPanel.activeSelf);
        Assert.False(UI.inGamePanel.activeSelf);
        // The offer closes by itself within 6.1 s more.
        Run(6.1f);
        Assert.False(UI.extraBallPanel.activeSelf);
        Assert.True(UI.endGamePanel.activeSelf);

        UI.restartClicked();
        // With no listener, Show uses up the available video without the game hearing of it, so
        // the next run ends without an offer.
        HZIncentivizedAd.SetDisplayListener(null);
        HZIncentivizedAd.Show();
        GameOver();
        Assert.True(UI.endGamePanel.activeSelf);
        Assert.False(UI.extraBallPanel.activeSelf);
    }

    [Fact]
    public void TheOfferGivesThreeBallsOnceARun()
    {
        Launch();
        GameOver();
        // A video closed early reports an incomplete result, so the offer stays up and no balls
        // are given.
        HZIncentivizedAd.closedEarly = true;
        AdManager.instance.ShowIncentivizedAdForExtraBalls();
        Run(0);
        Assert.True(UI.extraBallPanel.activeSelf);
        AdManager.instance.ShowIncentivizedAdForExtraBalls();
        Run(0);
        Assert.Equal("x 3", Chest.ballCountText.text);
        Assert.True(UI.inGamePanel.activeSelf);
        Assert.False(UI.endGamePanel.activeSelf || UI.extraBallPanel.activeSelf);
        Tap(540, 960);
        Assert.Equal("x 2", Chest.ballCountText.text);
        // A second success in the same run adds nothing: the count stays at 2.
        AdManager.instance.onIncentivizedAdSuccess();
        Assert.Equal("x 2", Chest.ballCountText.text);
        ThrowAll();
        Run(3.6f);
        Assert.True(UI.endGamePanel.activeSelf);
        Assert.False(UI.extraBallPanel.activeSelf);
    }

    [Fact]
    public void RestartGoesBackToTheMenuAndShowsAnInterstitialOnceFortyFiveSecondsHavePassed()
    {
        Launch();
        GameOver();
        LevelInfo played = Level();
        UI.restartClicked();
        Run(1);
        Assert.True(UI.mainMenuPanel.activeSelf);
        Assert.False(UI.inGamePanel.activeSelf || UI.endGamePanel.activeSelf || UI.extraBallPanel.activeSelf);
        Assert.NotSame(played, Level());
        Assert.Equal("", Chest.ballCountText.text);
        Assert.False(Chest.noMoreBallText.gameObject.activeSelf);
        // No interstitial on the first restart; after 40 more seconds plus another full run, the
        // next restart shows one.
        Assert.DoesNotContain("interstitial", output.ToString());
        Run(40);
        GameOver();
        UI.restartClicked();
        Assert.Contains("interstitial", output.ToString());
    }

    [Fact]
    public void PushNotificationsAreHandledAndShownInTheForeground()
    {
        // The stub keeps these statics across tests and Engine.Clear leaves them alone, so they
        // are reset here.
        OneSignal.notificationOpened = null;
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.None;
        Launch();
        Assert.NotNull(OneSignal.notificationOpened);
        Assert.Equal(OneSignal.OSInFocusDisplayOption.Notification, OneSignal.inFocusDisplayType);
    }

    [Fact]
    public void ProgressIsReadBackAndConsentIsGivenOnTheFirstLaunchOnly()
    {
        Launch();
        UI.LEVEL = 3;
        UI.BEST_SCORE = 7;
        Assert.Contains("GDPR consent given: True", output.ToString());
        output.GetStringBuilder().Clear();
        // The scene is cleared but the prefs file is kept, so the second launch reads level 3 and
        // best 7 back and does not ask for consent again.
        Engine.Clear();
        Launch();
        Assert.Equal("Lvl. 3", UI.levelText.text);
        Assert.Equal("Best: 7", UI.bestScoreText.text);
        Assert.DoesNotContain("GDPR", output.ToString());
    }

    [Fact]
    public void SevenStagesRaiseTheLevelOnceAndLightOneSegment()
    {
        Launch();
        UI.startClicked();
        for (int stage = 0; stage < 7; stage++)
        {
            Program.Knock(27);
            Run(1.5f);
        }
        // Seven cleared stages raise the level from 1 to 2 and light one segment.
        Assert.Equal(2, UI.LEVEL);
        Assert.Equal(1, Program.ProgressLit());
    }

    [Fact]
    public void TheBallBudgetFollowsTheBoxCount()
    {
        Launch();
        Dictionary<int, SortedSet<int>> budgets = new Dictionary<int, SortedSet<int>>();
        // 60 new levels with ten budget draws each gather every budget seen for each box count.
        for (int i = 0; i < 60; i++)
        {
            int boxes = LevelManager.instance.prepareNewLevel();
            budgets.TryAdd(boxes, new SortedSet<int>());
            for (int j = 0; j < 10; j++)
            {
                budgets[boxes].Add(LevelManager.instance.getRemainingBallCount());
            }
        }
        Assert.Equal(new[] { 4, 5 }, budgets[18]);
        Assert.Equal(new[] { 7, 8, 9 }, budgets[27]);
        Assert.Equal(new[] { 8, 9 }, budgets[10]);
    }

    [Fact]
    public void ABoxReportsItsDropOnce()
    {
        Launch();
        UI.startClicked();
        LevelInfo level = Level();
        Rigidbody[] boxes = Program.StandingBoxes();
        // The first touches the ground and is below -0.2 in the same frame; the second is below
        // -0.2 first and touches the ground afterwards.
        boxes[1].transform.position.y = -1;
        Run(0);
        foreach (Rigidbody box in boxes.Take(2))
        {
            box.transform.position.y = 0.05f;
            box.isKinematic = false;
            box.velocity = new Vector3(0, -30, 0);
        }
        Run(0.1f);
        // The two dropped boxes are no longer kinematic, so this knock leaves one box standing;
        // had either drop counted twice, the stage would already clear.
        Program.Knock(boxes.Length - 3);
        Run(1.5f);
        Assert.Same(level, Level());
        Program.Knock(1);
        Run(1.5f);
        Assert.NotSame(level, Level());
    }

    [Fact]
    public void TheTimerShowsHoursFromAnHourOn()
    {
        Launch();
        // 75.4 s shows whole minutes and seconds, 01:15; 3725 s is 1 h 2 min 5 s.
        UI.updateGameOverTimerText(75.4f);
        Assert.Equal("01:15", UI.gameOverTimerText.text);
        UI.updateGameOverTimerText(3599f);
        Assert.Equal("59:59", UI.gameOverTimerText.text);
        UI.updateGameOverTimerText(3725f);
        Assert.Equal("01:02:05", UI.gameOverTimerText.text);
    }

    [Fact]
    public void UpdateProgressLightsAsManySegmentsAsTheCount()
    {
        Launch();
        // Counting down from 6 to 0 checks that segments switch off as well as on.
        for (int count = 6; count >= 0; count--)
        {
            UI.updateProgress(count);
            Assert.Equal(count, Program.ProgressLit());
        }
    }

    [Fact]
    public void ShowAdForSureIgnoresTheWaitButStartsItAgain()
    {
        Launch();
        // The interstitial shows right after launch, yet the 45 s wait restarts, so canShowAd is
        // false until 45.1 s have run.
        AdManager.instance.showAdForSure();
        Assert.Contains("interstitial", output.ToString());
        Assert.False(AdManager.instance.canShowAd());
        Run(45.1f);
        Assert.True(AdManager.instance.canShowAd());
        AdManager.instance.showAdForSure();
        Assert.False(AdManager.instance.canShowAd());
    }
}
