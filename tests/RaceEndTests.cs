/*
 * Plays races through the Game harness to their end and checks the panel that follows, with its
 * rewards, buttons and ads, and what the main screen shows afterwards. Race builds a start past
 * the guide and the tutorial with a level 2 car in slot 1. Crash uses RaceTests' Props and Drive
 * to reach a chosen score and then holds the rope until the car dies. The panel shown depends on
 * the mode, the score and GameManager.IsContinueUsed. The later facts set these fields directly to
 * check the reward thresholds, the continue rule, the revive point and the level range.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The end of a race: the continue, the revive, the win, defeat and endless panels, their rewards and buttons.</summary>
public class RaceEndTests
{
    /// <summary>
    /// Reads the PlayerCar of the current RacingManager on each use.
    /// </summary>
    static Car Car => RaceTests.Car;

    /// <summary>A start past the guide and the race tutorial, at a level, with a level 2 car earning, and more PlayerPrefs.</summary>
    static Game Race(int level = 1, Action prefs = null) => new Game(prefs: () =>
    {
        // AppearCount is static, so it is reset for each new start.
        PropsRandom.AppearCount = 0;
        PlayerPrefs.SetInt("GameDataMgr_curLevel", level);
        PlayerPrefs.SetInt("TutorialShown", 1);
        // Puts a level 2 car in slot 1.
        PlayerPrefs.SetInt("carItemLv1", 2);
        // The extra setup runs last, so it can override any key set above.
        prefs?.Invoke();
    });

    /// <summary>Starts the race without props on its roads, drives it to the score, then holds on through the next turn (which
    /// scores once more) until the car hits a wall.</summary>
    static void Crash(Game game, int score = 0, string start = "startLevel")
    {
        // The 3.1 second wait covers the countdown. A null start continues a race that is already
        // running.
        if (start != null) game.Do("click " + start, "wait 3.1");
        // With props off, no speed or camera prop changes the drive.
        RaceTests.Props();
        RaceTests.Drive(game, () => GameManager.Instance.Score == score, 60f);
        // Holding through the next turn scores once more before the crash, and release -1 makes
        // Drive never let go.
        RaceTests.Drive(game, () => Car.IsDeath, 8f, release: -1f);
        // Lifts the thumb that Drive left down.
        game.Do("release");
    }

    /// <summary>
    /// The coin total as a BigInteger, compared before and after a panel button.
    /// </summary>
    static System.Numerics.BigInteger Coins => GamePref.Instance.bigCoin;

    [Fact]
    public void AFirstCrashOffersAContinueThatRevivesTheCarAfterAVideoAndTheSecondEndsTheRace()
    {
        using var game = Race();
        // The crash comes at score 1, one turn after the drive stopped at 0.
        Crash(game);
        // Level 1 has three turns and one was scored, so 3 - 1 = 2 are left. In level mode the
        // endless count is absent.
        Assert.Equal("2", game.Text("continuePanel/level/levelLeft"));
        Assert.Null(game.Text("continuePanel/endLess/endLessLeft"));
        // No thanks starts as a 3 second countdown and cannot be clicked until it ends.
        Assert.Equal("3", game.Text("continuePanel/noThanksButton"));
        Assert.Contains("not interactable", game.Do("click noThanksButton"));
        game.Do("wait 3.1");
        Assert.Equal("不了", game.Text("continuePanel/noThanksButton"));
        // Keeps the road the car last entered, where the revive must place it.
        var road = Car.LastEnteredRoad;
        // Confirm plays a rewarded video and revives the car instead of ending the race.
        Assert.Contains("ad: rewarded video", game.Do("click confirmButton"));
        Assert.False(game.Shown("endGamePanel"));
        Assert.Equal(road.transform.position, Car.transform.position);
        // The revived car has its normal colour and layer back but stays dead through a 3 second
        // countdown.
        Assert.Equal(Color.white, Car.spriteRenderer.color);
        Assert.Equal("Car", LayerMask.LayerToName(Car.gameObject.layer));
        Assert.Equal("3", game.Text("resumeCountdownText"));
        game.Do("wait 1.05");
        Assert.Equal("2", game.Text("resumeCountdownText"));
        game.Do("wait 1");
        Assert.Equal("1", game.Text("resumeCountdownText"));
        Assert.True(Car.IsDeath);
        game.Do("wait 1");
        Assert.Null(game.Text("resumeCountdownText"));
        Assert.False(Car.IsDeath);
        // Once the car is alive the camera size is 8.5, and within 0.3 seconds the car moves
        // faster than 5.
        Assert.Equal(8.5f, Camera.main.orthographicSize, 1);
        game.Do("wait 0.3");
        Assert.True(Car.CarRigidbody2D.velocity.magnitude > 5f);
        // The continue has been used, so the second crash goes straight to the defeat panel.
        Crash(game, GameManager.Instance.Score, null);
        Assert.False(game.Shown("continuePanel"));
        Assert.Equal("第 1 关", game.Text("defeatPanel/dlevelIndex"));
    }

    [Fact]
    public void ReachingTheFinishWinsTheLevelRaisesItAndEndsAFirstRunGuide()
    {
        // The first-run guide is still on, and seed 2 is passed to the Game.
        using var game = new Game(guideDone: false, seed: 2);
        game.Do("click startLevel", "wait 0.1");
        RaceTests.Props();
        // This hold and release pattern plays through the race tutorial on the first turn.
        game.Do("wait 4.7", "hold", "wait 0.1", "release", "hold", "wait 1", "release");
        // SignWindows stays hidden until the race is won.
        Assert.False(game.Shown("SignWindows"));
        RaceTests.Drive(game, () => Car.LastEnteredRoad is RoadFinish);
        game.Do("wait 0.2");
        // Entering the finish spins the car at 180 degrees per second in either direction.
        Assert.Equal(180f, Mathf.Abs(Car.CarRigidbody2D.angularVelocity), 0);
        // The win panel waits: it is shown 1.7 seconds after the finish, with the car body made
        // Static.
        Assert.False(game.Shown("winPanel"));
        game.Do("wait 1.5");
        Assert.Equal(RigidbodyType2D.Static, Car.CarRigidbody2D.bodyType);
        Assert.Equal("第 1 关", game.Text("winPanel/wlevelIndex"));
        // A level 1 win pays 105 coins and 1 diamond, and the diamond total then reads 51.
        Assert.Equal("105", game.Text("winPanel/winReward"));
        Assert.Equal("1", game.Text("winPanel/claimedDiamoundWin"));
        Assert.Contains("sound: Victory", game.Log);
        Assert.Equal("51", game.Text("DiamoundController/text"));
        // The level rises to 2, the guide tip is gone and SignWindows opens.
        Assert.Equal("当前关卡 :2", game.Text("startLevel/Text"));
        Assert.Null(game.Text("GuidMgr/tip"));
        Assert.True(game.Shown("SignWindows"));
    }

    [Fact]
    public void NoThanksEndsALevelInDefeatWithTheSameRewards()
    {
        using var game = Race(10);
        Crash(game);
        game.Do("wait 3.1");
        // No thanks plays interstitial 1 and ends in defeat, not in the win panel.
        Assert.Contains("ad: interstitial 1", game.Do("click noThanksButton"));
        game.Do("wait 1");
        Assert.False(game.Shown("continuePanel") || game.Shown("winPanel"));
        Assert.Equal("第 10 关", game.Text("defeatPanel/dlevelIndex"));
        // Defeat at level 10 still pays 120 coins and 1 diamond, but the level does not rise.
        Assert.Equal("120", game.Text("defeatPanel/defeatReward"));
        Assert.Equal("1", game.Text("defeatPanel/claimedDiamoundlose"));
        Assert.Equal("51", game.Text("DiamoundController/text"));
        Assert.Equal("当前关卡 :10", game.Text("startLevel/Text"));
    }

    [Fact]
    public void EndlessAboveTheMinimumOffersAContinueThenShowsTheScoreTheBestAndTheReachedReward()
    {
        // Level 20 unlocks endless, and HighScore 30 is the best score shown.
        using var game = Race(20, prefs: () => PlayerPrefs.SetInt("HighScore", 30));
        // Drives to 10, and the crash comes after the next turn at 11.
        Crash(game, 10, "startEndless");
        // Score 11 is past the first threshold of 10, so a continue is offered; 20 - 11 = 9 are
        // left to the next threshold.
        Assert.Equal("9", game.Text("continuePanel/endLess/endLessLeft"));
        Assert.Null(game.Text("continuePanel/level/levelLeft"));
        game.Do("wait 3.1");
        // Pressing no thanks does not pay the 110 reward at once: the coin total grows by at most
        // 10.
        var coins = Coins;
        game.Do("click noThanksButton");
        // The panel shows the current 11, the best 30 and the 110 reward for reaching 10.
        Assert.Equal("当前:11", game.Text("endlessOverPanel/cur"));
        Assert.Equal("最好:30", game.Text("endlessOverPanel/best"));
        Assert.Equal("110", game.Text("endlessOverPanel/rewardText"));
        Assert.Equal("1", game.Text("endlessOverPanel/claimedDiamound"));
        Assert.InRange(Coins - coins, 0, 10);
        Assert.Equal("51", game.Text("DiamoundController/text"));
    }

    [Fact]
    public void HomeAndX3AddTheShownCoinsAndBringTheMainScreenBack()
    {
        using var game = Race(20);
        // The crash comes at score 1, below the endless minimum, so the endless panel comes at
        // once with the base 100 reward.
        Crash(game, 0, "startEndless");
        Assert.Equal("100", game.Text("endlessOverPanel/rewardText"));
        var coins = Coins;
        // Home pays the shown 100. Half a second later the main screen is interactable, its music
        // is back and the race is over.
        game.Do("click endlessOverPanel/home");
        Assert.Equal(coins + 100, Coins);
        game.Do("wait 0.5");
        Assert.True(MainScence.Instance.GetComponent<CanvasGroup>().interactable);
        Assert.Contains("sound: mainbg", game.Log);
        Assert.False(GameManager.Instance.IsStarted || game.Shown("endGamePanel"));

        // Then a level 20 race is crashed and ended with no thanks.
        Crash(game, 0);
        game.Do("wait 3.1", "click noThanksButton");
        coins = Coins;
        // x3 plays a rewarded video and adds 2 × 130 = 260 to the total read after no thanks.
        Assert.Contains("ad: rewarded video", game.Do("click defeatPanel/x3"));
        Assert.Equal(coins + 2 * 130, Coins);
        game.Do("wait 0.5");
        Assert.True(MainScence.Instance.GetComponent<CanvasGroup>().interactable);
        // Each of the two ends paid one diamond, giving 52.
        Assert.Equal("52", game.Text("DiamoundController/text"));
    }

    [Fact]
    public void RetrySpendsAPowerAndRestartsUntilThereIsNoneAndEveryThirdEndShowsAnAd()
    {
        // Starts with 3 power, and starting the race spends one.
        using var game = Race(prefs: () => PlayerPrefs.SetInt("GamePrefPowerKey", 3));
        Crash(game);
        for (int end = 1; end <= 3; end++)
        {
            game.Do("wait 3.1", "click noThanksButton");
            var coins = Coins;
            var scene = GameManager.Instance;
            // Each retry pays 110 coins and spends a power: 2 - end are left, so 1 after the first
            // and 0 after the second. The count stays at 0 on the third retry, when there is none
            // to spend.
            game.Do("click defeatPanel/retry", "wait 0.1");
            Assert.Equal(coins + 110, Coins);
            Assert.Equal(Math.Max(2 - end, 0) + "/10", game.Text("PowerManager/text"));
            // With no power left, the third retry starts no race.
            if (end == 3) break;
            // A retry builds a new GameManager and counts down from 3 again.
            Assert.NotSame(scene, GameManager.Instance);
            Assert.Equal("3", game.Text("countText"));
            game.Do("wait 3.1");
            Assert.True(GameManager.Instance.IsStarted);
            Crash(game, 0, null);
        }
        // Over three ends the full-screen video shows exactly once.
        Assert.Single(game.Log.Split('\n'), l => l.StartsWith("ad: full-screen video 1001"));
        // The third retry opens PowerWindows, shows the message and gives control back to the main
        // screen.
        Assert.True(game.Shown("PowerWindows"));
        Assert.Contains("体力不足", Launcher.Show());
        Assert.True(MainScence.Instance.GetComponent<CanvasGroup>().interactable);
    }

    // The rules the end of a race rests on.

    [Fact]
    public void RewardsAreTheLastThresholdReachedAndTheNextOne()
    {
        using var game = Race(20);
        var manager = GameManager.Instance;
        var endless = game.Find<OnEndlessOver>("endlessOverPanel");
        // Each row holds a score, the reached threshold (0 for none), the next threshold and the
        // endless reward text. Score 9 is below the first threshold, so 10 is next and 100 is
        // paid. Score 10 reaches it and pays 110. Past 100 the next threshold stays 100 and the
        // reward stops at 200.
        foreach (var (score, cur, next, coins) in new[] { (9, 0, 10, "100"), (10, 10, 20, "110"), (40, 40, 70, "140"), (150, 100, 100, "200") })
        {
            manager.Score = score;
            // getCurgameRewards is null below the first threshold, and the null is read here as 0.
            Assert.Equal(cur, manager.getCurgameRewards()?.rewardScores ?? 0);
            Assert.Equal(next, manager.getNextgameRewards().rewardScores);
            // Passes the score as both arguments and reads the reward text the panel sets.
            endless.onGameOver(score, score);
            Assert.Equal(coins, game.Find<UnityEngine.UI.Text>("endlessOverPanel/rewardText").text);
        }
    }

    [Fact]
    public void AContinueIsOfferedOnceAndInEndlessOnlyAboveTheMinimumScore()
    {
        // Starts a race, sets the score and the continue flag directly, kills the car and returns
        // the one panel shown. Single fails if no panel or more than one panel is shown.
        string End(string start, int score, bool used)
        {
            using var game = Race(20);
            game.Do("click " + start, "wait 0.1");
            GameManager.Instance.Score = score;
            GameManager.Instance.IsContinueUsed = used;
            Car.KillCar();
            game.Do("wait 0.1");
            return new[] { "continuePanel", "endlessOverPanel", "defeatPanel" }.Single(game.Shown);
        }
        // In level mode a continue is offered whenever it is unused and refused once used. In
        // endless it is refused at 10, offered at 11 and refused once used.
        Assert.Equal("continuePanel", End("startLevel", 0, false));
        Assert.Equal("defeatPanel", End("startLevel", 5, true));
        Assert.Equal("endlessOverPanel", End("startEndless", 10, false));
        Assert.Equal("continuePanel", End("startEndless", 11, false));
        Assert.Equal("endlessOverPanel", End("startEndless", 30, true));
    }

    [Fact]
    public void ReviveTakesTheCarToItsLastRoadOrABackTurnsStartOrEnd()
    {
        // Level 6 lays a back turn.
        using var game = Race(6);
        game.Do("click startLevel", "wait 0.1");
        var roads = RacingManager.Instance.roadCreator.ActiveRoads;
        var back = roads.OfType<RoadBackTurn>().First();
        // The car is killed first, so ReviveCar has a dead car to bring back.
        Car.KillCar();
        // A plain road revives the car at its own transform. A back turn revives it at its start
        // point before its pin is crossed and at its end point after. Both position and facing
        // must match.
        foreach (var (road, crossed, at) in new[] { (roads[3], false, roads[3].transform), (back, false, back.GetStartPoint()), (back, true, back.GetEndPoint()) })
        {
            road.isActivePin = crossed;
            Car.ReviveCar(road);
            Assert.Equal(at.position, Car.transform.position);
            Assert.Equal(at.up, Car.transform.up);
        }
    }

    [Fact]
    public void TheLevelGoesUpToOneHundredTwentyAndOpensEndlessFromTwenty()
    {
        using var game = Race(119);
        // Two raises from 119 stop at 120.
        GameManager.OnLevelChanged(true);
        GameManager.OnLevelChanged(true);
        Assert.Equal(120, GamePref.Instance.level);
        Assert.Equal("当前关卡 :120", game.Text("startLevel/Text"));
        // From level 20 the endless button is white, and at 19 it turns gray.
        Assert.Equal(Color.white, MainScence.Instance.startEndless.GetComponent<UnityEngine.UI.Image>().color);
        GamePref.Instance.level = 19;
        GameManager.OnLevelChanged(false);
        Assert.Equal(Color.gray, MainScence.Instance.startEndless.GetComponent<UnityEngine.UI.Image>().color);
    }
}
