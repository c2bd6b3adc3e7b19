/*
 * Exercises each window reached from the main screen by clicking through a running game and then
 * reading labels, visibility, the ad log and PlayerPrefs counters. `Start` seeds a day that has
 * already begun, with sign-in done and daily counts dated today, so that no window pops up by
 * itself. Tests that need a new day seed past dates instead. `Says` checks the toast message, and
 * `Count` reads an achievement counter. Payments are traced in three ways: coins or diamonds are
 * spent, a rewarded video grants the reward, and closing a window logs an interstitial or
 * full-screen ad.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main screen's windows: shop, sign-in, achievements, exchange, free coins and diamonds, power, speed-up, offline rewards.</summary>
public class WindowTests
{
    /// <summary>
    /// Date in the same format the sign-in and achievement prefs use, so a seeded day counts as
    /// today.
    /// </summary>
    static string Today => DateTime.Now.ToString("yyyy-MM-dd");

    /// <summary>
    /// Timestamp in the past, used to make the offline manager see an absence of the given length.
    /// </summary>
    static string Ago(double seconds) => DateTime.Now.AddSeconds(-seconds).ToString("yyyy-MM-dd HH:mm:ss");

    /// <summary>A start with a level 1 car, on a day already begun (signed in, daily counts kept), with more PlayerPrefs.</summary>
    static Game Start(Action prefs = null) => new Game(prefs: () =>
    {
        PlayerPrefs.SetInt("carItemLv1", 1);
        PlayerPrefs.SetString("SignManagerlastTime", Today);
        PlayerPrefs.SetInt("SignManagerSigned", 1);
        PlayerPrefs.SetString("AchievementEventTimeKey", Today);
        prefs?.Invoke();
    });

    /// <summary>
    /// A toast is a cloned message object, so its text is found through the rendered screen rather
    /// than a fixed path.
    /// </summary>
    static bool Says(string message) => Launcher.Show().Contains("OnShowMsg/msg(Clone)/Text: " + message);

    static int Count(string key) => PlayerPrefs.GetInt("AchievementEvent" + key, 0);

    [Fact]
    public void ShopBuysByCoinsDiamondsAndVideoIntoEmptySlotsAndSendsShortfallsToTheirWindows()
    {
        using (var game = Start(() =>
        {
            // Highest car 8 unlocks shop items up to index 5 and leaves item 7 locked at level 9;
            // there are 250 coins and 60 diamonds.
            PlayerPrefs.SetInt("maxItemId", 8);
            PlayerPrefs.SetString("GamePrefCoinBigIntegerKey", "250");
            PlayerPrefs.SetInt("GamePrefDiamondKey", 60);
        }))
        {
            game.Do("click openShop");
            // The shop pops in by scaling its background up from near zero, reaching full size
            // within a second.
            Assert.InRange(game.Find<Transform>("ShopWindows/bg").localScale.x, 0.01f, 0.5f);
            game.Do("wait 1");
            Assert.Equal(1f, game.Find<Transform>("ShopWindows/bg").localScale.x);
            var items = game.Find<ShopWindows>("ShopWindows").shopItems;
            Assert.Equal(20, items.Length);
            Assert.Equal(new[] { "迷你车", "lv.1", "100" }, new[] { items[0].carName.text, items[0].curLvlText.text, items[0].coinBuy.GetComponentInChildren<Text>().text });
            Assert.Equal("lv.9 解锁", items[6].cantBuy.GetComponentInChildren<Text>().text);

            game.Do("click ShopItem(Clone)/coinBuy");
            Assert.True(Says("购买成功"));
            // Paying 100 leaves 150 coins, and the next price rises to 107.
            Assert.Equal("107", items[0].coinBuy.GetComponentInChildren<Text>().text);
            // The second buy leaves 43 coins, which is short of the third price, so the coin
            // window opens. riseTimeCoin1 records the two successful coin purchases.
            game.Do("click ShopItem(Clone)/coinBuy", "click ShopItem(Clone)/coinBuy");
            Assert.True(Says("金币不足"));
            Assert.True(game.Shown("CoinWindows"));
            Assert.Equal(2, PlayerPrefs.GetInt("riseTimeCoin1"));

            // The first diamond buy succeeds and raises item 5's price to 52; what is left cannot
            // cover it.
            game.Do("click ShopItem(Clone)/diaBuy", "click ShopItem(Clone)/diaBuy");
            Assert.Equal("52", items[4].diaBuy.GetComponentInChildren<Text>().text);
            Assert.True(Says("钻石不足"));
            Assert.True(game.Shown("DiamoundWindows"));
            Assert.Contains("ad: rewarded video", game.Do("click ShopItem(Clone)/videoBuy", "click ShopItem(Clone)/cantBuy"));
            Assert.True(Says("未达到购买等级"));
            // Each purchase fills the next empty slot: slots 2 and 3 get the coin-bought level 1
            // cars, slot 4 the diamond level 5 car and slot 5 the video level 6 car.
            Assert.Equal(new[] { "1", "1", "1", "5", "6" }, Enumerable.Range(1, 5).Select(i => game.Text("car" + i + "/levelback/Text")));
            // Four purchases by any payment count toward both the total and the daily buy
            // counters, while only the video buy counts as a video.
            Assert.Equal((4, 4, 1), (Count("BUY"), Count("DayDAY_1"), Count("VIDEO")));
            Assert.Contains("ad: interstitial 1", game.Do("click ShopWindows/close", "wait 1"));
            Assert.False(game.Shown("ShopWindows"));
        }
        // With every slot filled, buying is refused before any coins are spent.
        using (var full = Start(() => { for (int i = 1; i <= MainScene.Slots; i++) PlayerPrefs.SetInt("carItemLv" + i, 1); }))
        {
            full.Do("click openShop", "wait 1", "click ShopItem(Clone)/coinBuy");
            Assert.True(Says("没有空位了"));
        }
    }

    [Fact]
    public void ShopButtonsFollowTheHighestCar()
    {
        using var game = Start();
        // One letter per item, for the buttons shown: C for coins, D for diamonds, V for video, X
        // for locked. With highest car 8 the first four items sell for coins, item 5 for diamonds,
        // item 6 by video and the rest are locked; with 20 the coin range runs to item 16.
        foreach (var (maxId, states) in new[] { (1, "CXXXXXXXXXXXXXXXXXXX"), (4, "CVXXXXXXXXXXXXXXXXXX"), (8, "CCCCDVXXXXXXXXXXXXXX"), (20, "CCCCCCCCCCCCCCCCDVXX") })
        {
            PlayerPrefs.SetInt("maxItemId", maxId);
            game.Do("click openShop", "wait 1");
            var items = game.Find<ShopWindows>("ShopWindows").shopItems;
            Assert.Equal(states, string.Concat(items.Select(i => string.Concat(new[] { i.coinBuy, i.diaBuy, i.videoBuy, i.cantBuy }
                .Select((b, n) => b.gameObject.activeSelf ? "CDVX"[n].ToString() : "")))));
        }
    }

    [Fact]
    public void SignInOpensByItselfOnANewDayTicksTheDaysBeforeAndClaimsOnce()
    {
        using var game = new Game(prefs: () =>
        {
            // A past date makes this a new day, so the sign window opens by itself at day 4, the
            // one after the last signed day.
            PlayerPrefs.SetString("SignManagerlastTime", "2020-01-01");
            PlayerPrefs.SetInt("SignManagercurSignDay", 3);
            PlayerPrefs.SetInt("SignManagerSigned", 1);
        });
        Assert.Equal("x40", game.Text("SignWindows/items/day4/curValueText"));
        Assert.Equal(new[] { true, true, true, false, false, false, false },
            Enumerable.Range(1, 7).Select(d => game.Shown("SignWindows/items/day" + d + "/checkMask")));
        // Claiming day 4 adds 40 to the starting 50, giving 90.
        game.Do("click SignWindows/getButton", "wait 0.1");
        Assert.True(Says("钻石 +40"));
        Assert.Equal("90", game.Text("DiamoundController/text"));
        // Reopening sign-in on the same day leaves the claim button disabled and shows the
        // already-signed message, so the diamonds stay at 90.
        var again = game.Do("wait 1", "click MainScence/sign", "wait 1", "click SignWindows/getButton", "click SignWindows/close", "wait 1");
        Assert.Contains("can't click SignWindows/getButton: not interactable", again);
        Assert.Contains("今日已签到", again);
        Assert.Equal("90", game.Text("DiamoundController/text"));
    }

    [Theory]
    [InlineData(7, "confirm", 1, 20)]
    [InlineData(6, "close", 7, 100)]
    public void SignInMovesToTheNextDayAfterSevenBackToOneAndDoublesThroughAVideo(int lastDay, string button, int day, int diamonds)
    {
        using var game = new Game(prefs: () =>
        {
            PlayerPrefs.SetString("SignManagerlastTime", "2020-01-01");
            PlayerPrefs.SetInt("SignManagercurSignDay", lastDay);
        });
        Assert.Contains(button == "confirm" ? "ad: rewarded video" : "ad: interstitial 1", game.Do("wait 1", "click SignWindows/" + button, "wait 1"));
        Assert.Equal(day, PlayerPrefs.GetInt("SignManagercurSignDay"));
        Assert.Equal((50 + diamonds).ToString(), game.Text("DiamoundController/text"));
        Assert.Equal(Today, PlayerPrefs.GetString("SignManagerlastTime"));
    }

    [Fact]
    public void AchievementsShowProgressAndClaimOnceThenMoveToTheNextTarget()
    {
        using var game = Start(() =>
        {
            // Buy totals 5 and buy today 2, so the daily buy target of 1 shows as capped at (1/1).
            PlayerPrefs.SetInt("AchievementEventBUY", 5);
            PlayerPrefs.SetInt("AchievementEventDayDAY_1", 2);
            PlayerPrefs.SetInt("AchievementEventDayDAY_6", 1);
        });
        game.Do("click archivement", "wait 1");
        Assert.Equal(("购买1次汽车", "(1/1)"), (game.Text("DAY_1/reachText"), game.Text("DAY_1/progress/Text")));
        Assert.Equal(("观看3次视频广告", "(1/3)"), (game.Text("DAY_6/reachText"), game.Text("DAY_6/progress/Text")));
        // The last daily item counts how many of the six other dailies are reached; only the buy
        // daily is.
        Assert.Equal(("完成全部每日任务", "(1/6)"), (game.Text("DAY_7/reachText"), game.Text("DAY_7/progress/Text")));
        Assert.Null(game.Text("contentAchi/BUY/reachText"));
        // A daily that is not reached cannot be claimed, and a claimed one becomes disabled.
        Assert.Contains("can't click contentDay/DAY_2/claim: not interactable", game.Do("click contentDay/DAY_2/claim"));
        game.Do("click contentDay/DAY_1/claim");
        Assert.True(Says("钻石 +10"));
        Assert.Contains("not interactable", game.Do("click contentDay/DAY_1/claim"));

        // Switching tabs hides the daily list and shows the cumulative achievements.
        game.Do("click achiButton");
        Assert.Null(game.Text("DAY_1/reachText"));
        Assert.Equal(("累计购买5辆汽车", "(5/5)"), (game.Text("BUY/reachText"), game.Text("BUY/progress/Text")));
        Assert.Equal("(0/9)", game.Text("COMBINE/progress/Text"));
        // Claiming BUY moves it to its next target of 9 and adds 5 diamonds, so 60 becomes 65.
        game.Do("click contentAchi/BUY/claim");
        Assert.Equal(("累计购买9辆汽车", "(5/9)"), (game.Text("BUY/reachText"), game.Text("BUY/progress/Text")));
        Assert.Equal("65", game.Text("DiamoundController/text"));
        Assert.Contains("ad: full-screen video 1001", game.Do("click AchievementWindows/close", "wait 1"));
    }

    [Theory]
    [InlineData(AchievementType.BUY, 3, 15)]
    [InlineData(AchievementType.COMBINE, 2, 15)]
    [InlineData(AchievementType.SALE, 2, 8)]
    [InlineData(AchievementType.PERFECT_WANDER, 2, 9)]
    [InlineData(AchievementType.POWER, 3, 30)]
    [InlineData(AchievementType.WANDER_SCORE, 1, 7)]
    [InlineData(AchievementType.VIDEO, 3, 15)]
    [InlineData(AchievementType.DEFAULT_DROP, 2, 20)]
    [InlineData(AchievementType.AIRDROP, 1, 5)]
    [InlineData(AchievementType.DAY_3, 4, 4)]
    [InlineData(AchievementType.DAY_7, 2, 6)]
    public void AchievementTargetsGrowWithTheirLevelAndDailyOnesStay(AchievementType type, int level, int target)
    {
        // Clearing all prefs first keeps earlier tests' counters and levels out of the target
        // calculation.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("AchievementItemLevel" + type, level);
        var item = new AchievementItem(type);
        item.UpdateState();
        Assert.Equal(target, item.reachCount);
        // The target number appears in each item's name, except for the all-dailies item.
        if (type != AchievementType.DAY_7) Assert.Contains(target.ToString(), item.itemName);
    }

    [Fact]
    public void AchievementEventCountsTotalsAndDailyCountsAndANewDayResetsTheDailyOnes()
    {
        using var game = Start(() =>
        {
            PlayerPrefs.SetString("AchievementEventTimeKey", "2020-01-01");
            PlayerPrefs.SetInt("AchievementEventDayDAY_1", 3);
            PlayerPrefs.SetInt("AchievementEventDayDAY_6", 3);
            PlayerPrefs.SetInt("AchievementItemIsClaimedDAY_1", 1);
            PlayerPrefs.SetInt("AchievementEventBUY", 4);
        });
        // A past date resets the daily counts and claimed flags on start, while totals such as BUY
        // keep their value of 4.
        Assert.Equal((0, 0, 0, 4), (Count("DayDAY_1"), Count("DayDAY_6"), PlayerPrefs.GetInt("AchievementItemIsClaimedDAY_1"), Count("BUY")));
        Assert.Equal(Today, PlayerPrefs.GetString("AchievementEventTimeKey"));
        // COMBINE is reported as 3 to the total only; the daily DAY_3 gets 4, and DAY_1 gets the
        // default of 1.
        Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.COMBINE, 3);
        Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.DAY_3, 4);
        Singleton<AchievementEvent>.Instance.OnEventReport(AchievementType.DAY_1);
        Assert.Equal((3, 0, 4, 1), (Count("COMBINE"), Count("DayCOMBINE"), Count("DayDAY_3"), Count("DayDAY_1")));
        game.Do("click archivement", "wait 1");
        // DAY_1 and DAY_3 are now both reached, so the all-dailies item shows 2 of 6.
        Assert.Equal(("(1/1)", "(4/4)", "(2/6)"), (game.Text("DAY_1/progress/Text"), game.Text("DAY_3/progress/Text"), game.Text("DAY_7/progress/Text")));
    }

    [Fact]
    public void ExchangePaysDiamondsForCoinsFromTheIncome()
    {
        using var game = Start(() => PlayerPrefs.SetInt("GamePrefDiamondKey", 1200));
        game.Do("click exchange", "wait 1");
        Assert.Equal(new[] { "3.60 k", "7.20 k", "14.40 k" }, new[] { "4h", "1d", "2d" }.Select(o => game.Text("ExchangeWindows/exchange" + o + "Text")));
        var coins = Singleton<CoinController>.Instance.Coin;
        // 7.20 k plus 3.60 k adds 10800 coins, with a little slack for income earned during the
        // clicks. The two exchanges take diamonds from 1200 down to 50.
        game.Do("click ExchangeWindows/exchange1d", "click ExchangeWindows/exchange4h");
        Assert.InRange(Singleton<CoinController>.Instance.Coin - coins, 10800, 10810);
        Assert.Equal("50", game.Text("DiamoundController/text"));
        // What is left cannot pay for the 2d exchange, so the diamond window opens and no diamonds
        // are taken.
        game.Do("click ExchangeWindows/exchange2d");
        Assert.True(Says("钻石不足"));
        Assert.True(game.Shown("DiamoundWindows"));
        Assert.Equal("50", game.Text("DiamoundController/text"));
    }

    [Theory]
    [InlineData(8, 1, "+5.40 k", 5400)]
    [InlineData(1, 7, "+32.50 k", 32500)]
    public void FreeCoinsGiveTheLargerOfAHundredTimesTheIncomeAndTwiceACarPriceThroughAVideo(int maxId, int secondCar, string shown, int gift)
    {
        using var game = Start(() => { PlayerPrefs.SetInt("maxItemId", maxId); PlayerPrefs.SetInt("carItemLv2", secondCar); });
        game.Do("click CoinController", "wait 1");
        Assert.Equal(shown, game.Text("CoinWindows/text"));
        var coins = Singleton<CoinController>.Instance.Coin;
        game.Do("click CoinWindows/confirm", "wait 1");
        Assert.True(Says("金币 " + shown));
        // The 700 slack covers income earned during the one-second wait.
        Assert.InRange(Singleton<CoinController>.Instance.Coin - coins, gift, gift + 700);
        Assert.Equal((1, 1), (Count("VIDEO"), Count("DayDAY_6")));
        coins = Singleton<CoinController>.Instance.Coin;
        // Closing gives only an interstitial; any coin rise comes from income alone.
        Assert.Contains("ad: interstitial 1", game.Do("click CoinController", "wait 1", "click CoinWindows/close", "wait 1"));
        Assert.InRange(Singleton<CoinController>.Instance.Coin - coins, 0, 700);
    }

    [Fact]
    public void FreeDiamondsComeAfterAVideoAndClosingGivesNone()
    {
        using var game = Start();
        game.Do("click DiamoundController", "wait 1");
        Assert.Equal("+20钻石", game.Text("DiamoundWindows/text"));
        Assert.Contains("ad: interstitial 1", game.Do("click DiamoundWindows/close", "wait 1"));
        Assert.Equal("50", game.Text("DiamoundController/text"));
        int shown = 0, closed = 0;
        // A full-screen video calls its show and close callbacks once each even though no reward
        // callback is given.
        Singleton<SDKManager>.Instance.RequestAds(AdType.ShowFullScreenVideo, 1001, () => shown++, null, () => closed++);
        Assert.Equal((1, 1), (shown, closed));
        Assert.Contains("ad: rewarded video", game.Do("click DiamoundController", "wait 1", "click DiamoundWindows/confirm", "wait 1"));
        Assert.Equal("70", game.Text("DiamoundController/text"));
        Assert.True(Says("钻石 +20"));
        Assert.Equal((1, 1), (Count("VIDEO"), Count("DayDAY_6")));
    }

    [Fact]
    public void PowerWindowSellsFivePowerForDiamondsOrAVideoUntilFull()
    {
        using var game = Start(() => { PlayerPrefs.SetInt("GamePrefPowerKey", 0); PlayerPrefs.SetInt("GamePrefDiamondKey", 30); });
        // Starting a level with zero power opens the power window instead.
        game.Do("click startLevel", "wait 1");
        Assert.True(game.Shown("PowerWindows"));
        Assert.Equal("20", game.Text("PowerWindows/diamoundButton/Text"));
        // 20 diamonds buy 5 power, taking 30 down to 10.
        game.Do("click PowerWindows/diamoundButton");
        Assert.Equal(("5/10", "10"), (game.Text("PowerManager/text"), game.Text("DiamoundController/text")));
        game.Do("click PowerWindows/diamoundButton");
        Assert.True(Says("钻石不足"));
        Assert.True(game.Shown("DiamoundWindows"));
        Assert.Contains("ad: rewarded video", game.Do("click PowerWindows/confirm", "wait 1"));
        Assert.Equal("10/10", game.Text("PowerManager/text"));
        Assert.False(game.Shown("PowerWindows"));
        // At full power the video button plays no ad and only shows the full message.
        Assert.DoesNotContain("ad:", game.Do("click addPower", "wait 1", "click PowerWindows/confirm", "wait 0.1"));
        Assert.True(Says("体力已满"));
        Assert.Equal("10/10", game.Text("PowerManager/text"));
    }

    [Fact]
    public void SpeedUpDoublesIncomeForTwoHundredSecondsAVideoAndCountsDown()
    {
        using var game = Start();
        game.Do("click openSpeed", "wait 1");
        Assert.Equal(("5", "10", "持续时间: 00:00"), (game.Text("curRewardText"), game.Text("nextRewardText"), game.Text("lastTimeText")));
        // Each video adds 200 seconds, so two give about 400 seconds, or 06:4x counting down, and
        // double the speed.
        game.Do("click SpeedRiseWindows/confirm", "wait 1", "click SpeedRiseWindows/confirm", "wait 1");
        Assert.Equal(2, Singleton<CarManager>.Instance.curSpeed);
        Assert.Equal(("10", "10/秒"), (game.Text("curRewardText"), game.Text("CoinController/reward")));
        Assert.StartsWith("持续时间: 06:3", game.Text("lastTimeText"));
        var coins = GamePref.Instance.bigCoin;
        // At doubled speed, 20 seconds adds 40 to the coin total, and later at normal speed the
        // same wait adds 20.
        game.Do("wait 20");
        Assert.Equal(coins + 40, GamePref.Instance.bigCoin);
        // Setting the stored remaining time to 2 seconds makes the boost run out during the next
        // 4-second wait.
        PlayerPrefs.SetString("SpeedRiseLastTime", "2");
        game.Do("wait 4");
        Assert.Equal(("持续时间: 00:00", "5/秒"), (game.Text("lastTimeText"), game.Text("CoinController/reward")));
        Assert.Equal(1, Singleton<CarManager>.Instance.curSpeed);
        coins = GamePref.Instance.bigCoin;
        game.Do("wait 20");
        Assert.Equal(coins + 20, GamePref.Instance.bigCoin);
    }

    [Fact]
    public void OfflineRewardsComeOnResumeAndTripleThroughAVideo()
    {
        using var game = Start(() => PlayerPrefs.SetInt("carItemLv2", 3));
        // Pausing, then back-dating the stored time, fakes an absence of about ten minutes before
        // resuming.
        game.Do("pause");
        PlayerPrefs.SetString("OfflineManagerlastTime", Ago(605));
        game.Do("resume", "wait 1");
        Assert.Equal("250", game.Text("OfflineRewardWindows/text"));
        var coins = Singleton<CoinController>.Instance.Coin;
        // A second click on x1 pays nothing more, so the rise is 250 plus income only.
        game.Do("click OfflineRewardWindows/x1Button", "click OfflineRewardWindows/x1Button", "wait 1");
        Assert.True(Says("金币 +250"));
        Assert.InRange(Singleton<CoinController>.Instance.Coin - coins, 250, 300);
        game.Do("pause");
        PlayerPrefs.SetString("OfflineManagerlastTime", Ago(605));
        // The video triples the offline reward, so 250 becomes 750.
        Assert.Contains("ad: rewarded video", game.Do("resume", "wait 1", "click OfflineRewardWindows/confirm", "wait 1"));
        Assert.True(Says("金币 +750"));
    }

    [Theory]
    [InlineData(30, null, 0, 2)]
    [InlineData(605, "250", 1, 7)]
    [InlineData(7500, "3.12 k", 10, 10)]
    [InlineData(32400, "12.00 k", 10, 10)]
    public void OfflineCoinsCountEachMinuteUpToEightHoursBoxesEachTenMinutesAndPowerEachTwoOncePerAbsence(int away, string coins, int boxes, int power)
    {
        using var game = Start(() =>
        {
            PlayerPrefs.SetInt("carItemLv2", 3);
            PlayerPrefs.SetInt("GamePrefPowerKey", 2);
            PlayerPrefs.SetString("OfflineManagerlastTime", Ago(away));
        });
        game.Do("resume", "wait 1");
        Assert.Equal(coins, game.Text("OfflineRewardWindows/text"));
        // Slots 1 and 2 hold cars, so boxes can land only in slots 3 to 12.
        Assert.Equal(boxes, Enumerable.Range(3, 10).Count(i => game.Shown("car" + i + "/GiftBox")));
        Assert.Equal(power + "/10", game.Text("PowerManager/text"));
    }
}
