/*
 * Drives the main screen through a Game harness and checks what it shows, what PlayerPrefs hold
 * and which Singleton managers' fields change. Each fact builds a fresh Game from a PlayerPrefs
 * setup, made mostly with the Prefs and Cars string helpers. It then feeds Do text commands such
 * as click, drag and wait, and reads widgets by path with Text and Shown. Count reads the
 * achievement counters the screen writes to PlayerPrefs, and Boxes filters the CarManager slots
 * for unopened boxes of one level. The last facts call manager methods directly to pin down the
 * pricing, reward, matching and queue rules the screen uses.
 */
using System;
using System.IO;
using System.Linq;
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The main screen: buying, merging, swapping, selling and choosing cars, idle income, gift boxes, air drops, the guide.</summary>
public class MainScreenTests
{
    /// <summary>
    /// Returns a setup action rather than writing at once, so a Game can run it when it builds its
    /// PlayerPrefs. "coins" is stored as a string under GamePrefCoinBigIntegerKey, while every
    /// other key is stored as an int. For example, "coins=250,carItemLv3=1" sets the string "250"
    /// and the int 1 under carItemLv3. Each pair needs an '=', and every value except coins must
    /// parse as an integer.
    /// </summary>
    static Action Prefs(string pairs) => () =>
    {
        // Pairs are split on ',' and then on '=' with no trimming, so a space would become part of
        // the key or the value.
        foreach (var pair in pairs.Split(',').Select(p => p.Split('=')))
            if (pair[0] == "coins") PlayerPrefs.SetString("GamePrefCoinBigIntegerKey", pair[1]);
            else PlayerPrefs.SetInt(pair[0], int.Parse(pair[1]));
    };

    /// <summary>
    /// Builds one "carItemLv{i}={level}" pair per slot from 'from' to 'to' inclusive; Cars(3, 5, 1)
    /// gives "carItemLv3=1,carItemLv4=1,carItemLv5=1". With MainScene.Slots as 'to' it fills every
    /// slot from 'from' on, leaving only the slots before it empty.
    /// </summary>
    static string Cars(int from, int to, int level) => string.Join(",", Enumerable.Range(from, to - from + 1).Select(i => "carItemLv" + i + "=" + level));

    /// <summary>
    /// Reads the counter stored under "AchievementEvent" + type. A key that was never written reads
    /// as 0, the PlayerPrefs.GetInt default.
    /// </summary>
    static int Count(string type) => PlayerPrefs.GetInt("AchievementEvent" + type);

    /// <summary>
    /// Only unopened boxes of that level count; opened cars of the same level are left out.
    /// </summary>
    static CarItem[] Boxes(int level) => Singleton<CarManager>.Instance.carItems.Where(c => c.isBox && c.curLevel == level).ToArray();

    [Fact]
    public void BuyingPaysTheShownPriceIntoTheFirstEmptySlotUntilNoSlotOrTooFewCoins()
    {
        // Starts with 250 coins and slots 3 onward filled at level 1, so only slots 1 and 2 are
        // free.
        using var game = new Game(prefs: Prefs("coins=250," + Cars(3, MainScene.Slots, 1)));
        game.Do("click buyCar");
        // The first buy lands in slot 1 and costs 100: 250 - 100 = 150, and the next price rises
        // to 107.
        Assert.Equal("1", game.Text("car1/levelback/Text"));
        Assert.Equal("150", game.Text("CoinController/cur"));
        Assert.Equal("107", game.Text("mainPrice"));
        game.Do("click buyCar");
        // The second buy fills slot 2 at 107, leaving 150 - 107 = 43, and the price rises again to
        // 114.
        Assert.Equal("1", game.Text("car2/levelback/Text"));
        Assert.Equal("43", game.Text("CoinController/cur"));
        Assert.Equal("114", game.Text("mainPrice"));
        // With every slot taken, the buy is refused with a message and no coins move.
        game.Do("click buyCar");
        Assert.Equal("没有空位了", game.Text("OnShowMsg/msg(Clone)/Text"));
        // Merging car3 into car4 frees slot 3, but 43 coins are below the 114 price. The buy
        // therefore opens CoinWindows instead, and slot 3 stays empty.
        game.Do("drag car3 car4", "click buyCar");
        Assert.Equal("43", game.Text("CoinController/cur"));
        Assert.True(game.Shown("CoinWindows"));
        Assert.False(game.Shown("car3/levelback"));
        // Only the two paid buys count, both under BUY and under the daily DAY_1 counter.
        Assert.Equal(2, Count("BUY"));
        Assert.Equal(2, Count("DayDAY_1"));
    }

    [Fact]
    public void MergingRaisesTheTargetAndANewLevelShowsItsCarAndPaysItsDiamonds()
    {
        // maxItemId=2 marks levels up to 2 as already reached; slots 5 and 6 hold two cars at
        // level 20.
        using var game = new Game(prefs: Prefs("maxItemId=2,carItemLv1=1,carItemLv2=1,carItemLv3=2,carItemLv4=2,carItemLv5=20,carItemLv6=20"));
        // Two level 1 cars merge into the slot they are dropped on, which becomes level 2, and the
        // dragged slot empties.
        Assert.Contains("sound: COMBINE", game.Do("drag car1 car2"));
        Assert.Equal("2", game.Text("car2/levelback/Text"));
        Assert.False(game.Shown("car1/levelback"));
        Assert.True(game.Shown("CarManager/onCombineSpark(Clone)"));
        // Two level 20 cars are refused with a message, and both keep their level, so 20 is the
        // top level.
        game.Do("drag car5 car6");
        Assert.Equal("当前已是最大等级", game.Text("OnShowMsg/msg(Clone)/Text"));
        Assert.Equal("20", game.Text("car5/levelback/Text"));
        Assert.Equal("20", game.Text("car6/levelback/Text"));
        // The spark spawned by the merge is playing its effect 0.1 seconds later and has removed
        // itself by 0.7.
        game.Do("wait 0.1");
        Assert.True(game.Find<OnCombine>("CarManager/onCombineSpark(Clone)").effect.isPlaying);
        game.Do("wait 0.6");
        Assert.Null(Engine.Find("CarManager/onCombineSpark(Clone)"));
        // Reaching level 2 opens no window, because maxItemId was already 2.
        Assert.False(game.Shown("NewCarWindows"));
        // The level 2 pair makes level 3, which is above the recorded maximum, so maxId becomes 3
        // at once. NewCarWindows is still hidden 0.4 seconds after the merge and is shown by 0.6.
        game.Do("drag car3 car4", "wait 0.4");
        Assert.Equal(3, Singleton<CarManager>.Instance.maxId);
        Assert.False(game.Shown("NewCarWindows"));
        game.Do("wait 0.2");
        // The window names the new car and shows a 15 diamond reward; after it is closed, the
        // diamond total reads 65.
        Assert.Equal("小皮卡", game.Text("NewCarWindows/onNewCarText"));
        Assert.Equal("+ 15", game.Text("NewCarWindows/onNewCarRewardText"));
        game.Do("click NewCarWindows/close", "click NewCarWindows/close", "wait 0.3");
        Assert.Equal("65", game.Text("DiamoundController/text"));
        // The refused level 20 drag is not counted, so COMBINE and the daily DAY_3 counter both
        // stand at 2.
        Assert.Equal(2, Count("COMBINE"));
        Assert.Equal(2, Count("DayDAY_3"));
    }

    [Fact]
    public void DroppingOnAnotherLevelSwapsAndOnNothingItselfOrABoxPutsTheCarBack()
    {
        // Slot 1 holds level 3, slot 2 holds level 5, and slot 3 holds an unopened level 2 box.
        using var game = new Game(prefs: Prefs("maxItemId=5,carItemLv1=3,carItemLv2=5,carItemLv3=2,carItemBox3=1"));
        // Cars of different levels swap instead of merging: levels 3 and 5 trade slots.
        game.Do("drag car1 car2");
        Assert.Equal("5", game.Text("car1/levelback/Text"));
        Assert.Equal("3", game.Text("car2/levelback/Text"));
        // Dropped on nothing ("-"), on itself, on its own back image or on a box, the car returns
        // unchanged and the box stays closed.
        game.Do("drag car1 -", "drag car1 car1", "drag car1 car1/back", "drag car1 car3/GiftBox");
        Assert.Equal("5", game.Text("car1/levelback/Text"));
        Assert.True(game.Shown("car3/GiftBox"));
        // The dragged car image ends up back under its own slot in the hierarchy instead of
        // staying where it was dropped.
        Assert.Equal("Canvas/MainScence/CarManager/car1", Engine.PathOf(game.Find<Image>("car1/car").transform.parent));
    }

    [Fact]
    public void SellingPaysBelowTheBuyLevelAtOnceAndAsksAboveIt()
    {
        // Slots hold levels 2, 6 and 7, with maxItemId=10.
        using var game = new Game(prefs: Prefs("maxItemId=10,carItemLv1=2,carItemLv2=6,carItemLv3=7"));
        // The level 2 car sells straight away: a message shows +150 and the coin total reads 1.15
        // k.
        game.Do("drag car1 onTrash");
        Assert.Equal("金币 +150", game.Text("OnShowMsg/msg(Clone)/Text"));
        Assert.Equal("1.15 k", game.Text("CoinController/cur"));
        Assert.False(game.Shown("car1/levelback"));
        // The level 6 car asks before selling, and TrashWindows shows its 12.15 k price.
        game.Do("drag car2 onTrash");
        Assert.Equal("12.15 k", game.Text("TrashWindows/onTrashCarText"));
        // Closing the window keeps the car in its slot with its image still shown.
        game.Do("click TrashWindows/close", "wait 0.3");
        Assert.Equal("6", game.Text("car2/levelback/Text"));
        Assert.True(game.Shown("car2/car"));
        // The level 7 car goes after the confirm button is clicked twice, and the total then reads
        // 37.60 k.
        game.Do("drag car3 onTrash", "click TrashWindows/confirm", "click TrashWindows/confirm", "wait 0.3");
        Assert.Equal("37.60 k", game.Text("CoinController/cur"));
        Assert.False(game.Shown("car3/levelback"));
        // SALE and DAY_2 count the two completed sales; the sale closed from the window does not
        // count.
        Assert.Equal(2, Count("SALE"));
        Assert.Equal(2, Count("DayDAY_2"));
    }

    [Fact]
    public void TheRacingCarIsDroppedOnTheSelectSlotOrPickedInItsWindowWhenReached()
    {
        // Only a level 3 car is on the board, yet the window later lets level 5, the maxItemId, be
        // chosen.
        using var game = new Game(prefs: Prefs("maxItemId=5,carItemLv1=3"));
        // Dropping a car on selectCar picks its level and sprite but leaves the car in its own
        // slot.
        game.Do("drag car1 selectCar");
        Assert.Equal(3, Singleton<MainScence>.Instance.selectedCar);
        Assert.Equal("Car/03", game.Find<Image>("selectCar").overrideSprite.name);
        Assert.True(game.Shown("car1/car"));
        // Clicking selectCar opens SelectCarWindows on the current choice, and confirming without
        // a swipe keeps level 3.
        game.Do("click selectCar", "wait 0.5");
        Assert.Equal("小皮卡", game.Text("SelectCarWindows/carName"));
        game.Do("click SelectCarWindows/confirm", "wait 0.5");
        Assert.Equal(3, Singleton<MainScence>.Instance.selectedCar);
        // Dragging one page onto another swipes the page view; the car name is read 2 seconds
        // after the swipe.
        game.Do("click selectCar", "wait 0.5", "drag pageView/content/car03 pageView/content/car01", "wait 2");
        Assert.Equal("敞篷车", game.Text("SelectCarWindows/carName"));
        // Confirming that page picks level 5 and changes the selectCar sprite to Car/05.
        game.Do("click SelectCarWindows/confirm", "wait 0.5");
        Assert.Equal(5, Singleton<MainScence>.Instance.selectedCar);
        Assert.Equal("Car/05", game.Find<Image>("selectCar").overrideSprite.name);
        // This page shows the tips and a confirm button that cannot be clicked, so the choice
        // stays at 5.
        game.Do("click selectCar", "wait 0.5", "drag pageView/content/car02 pageView/content/car01", "wait 2");
        Assert.Equal("老爷车", game.Text("SelectCarWindows/carName"));
        Assert.True(game.Shown("SelectCarWindows/tips"));
        Assert.Contains("not interactable", game.Do("click SelectCarWindows/confirm"));
        Assert.Equal(5, Singleton<MainScence>.Instance.selectedCar);
    }

    [Fact]
    public void EachCarEarnsItsCoinsEveryRewardTimeDividedBySpeed()
    {
        // Prefs cannot write a string key other than coins, so the setup is built inline: it runs
        // a Prefs action first and then sets SpeedRiseLastTime.
        using var game = new Game(prefs: () =>
        {
            Prefs("carItemLv1=1,carItemLv2=2,curSpeed=2")();
            PlayerPrefs.SetString("SpeedRiseLastTime", "100");
        });
        // The two cars pay 5 and 10, 15 in all, and the shown 30 per second is that sum times
        // curSpeed 2. This matches getUnitReward(true) in the unit reward fact.
        Assert.Equal("30/秒", game.Text("CoinController/reward"));
        // After the first payout each car shows its own amount, and the total reads 1.01 k.
        game.Do("wait 1.1");
        Assert.Equal("+ 5", game.Text("car1/coinAdd"));
        Assert.Equal("+ 10", game.Text("car2/coinAdd"));
        Assert.Equal("1.01 k", game.Text("CoinController/cur"));
        // The coinAdd label is gone 2.1 seconds later.
        game.Do("wait 2.1");
        Assert.Null(game.Text("car1/coinAdd"));
        // At 3.7 seconds in total the coins read 1.03 k.
        game.Do("wait 0.5");
        Assert.Equal("1.03 k", game.Text("CoinController/cur"));
    }

    [Fact]
    public void EveryTenSecondsABoxDropsIntoAnEmptySlotAndOpensIntoItsCar()
    {
        // Only slot 2 is empty, and slot 1 holds a level 2 car.
        using var game = new Game(prefs: Prefs("maxItemId=7,carItemLv1=2," + Cars(3, MainScene.Slots, 1)));
        // There is no box at 9.5 seconds, and one is in slot 2 by 10.5.
        game.Do("wait 9.5");
        Assert.False(game.Shown("car2/GiftBox"));
        game.Do("wait 1");
        Assert.True(game.Shown("car2/GiftBox"));
        // A car dropped on a box does not merge with it, so car1 keeps level 2.
        game.Do("drag car1 car2");
        Assert.Equal("2", game.Text("car1/levelback/Text"));
        // With no empty slot left, ten more seconds bring no second drop, and DEFAULT_DROP stays
        // at 1.
        game.Do("wait 10");
        Assert.Equal(1, Count("DEFAULT_DROP"));
        // Clicking the box opens it within 0.4 seconds into a level 3 car.
        game.Do("click car2/GiftBox", "wait 0.4");
        Assert.Equal("3", game.Text("car2/levelback/Text"));
        Assert.False(game.Shown("car2/GiftBox"));
    }

    [Fact]
    public void AnAirDropOffersCarsForDiamondsOrAVideoAndTheyDropAsBoxes()
    {
        // Passes seed 4 to the Game. The 40 diamonds pay for the first offer but leave too few for
        // the second.
        using var game = new Game(seed: 4, prefs: Prefs("maxItemId=7,GamePrefDiamondKey=40,carItemLv1=3"));
        // The first air drop appears between 19.5 and 20.5 seconds.
        game.Do("wait 19.5");
        Assert.False(game.Shown("ItemContent/AirDrop(Clone)"));
        game.Do("wait 1", "click AirDrop(Clone)/button", "wait 0.5");
        Assert.Equal("x 6", game.Text("AirDropWindows/count"));
        // Level 3 boxes already on the board are counted first, so only the new ones are measured.
        var lower = Boxes(3).Length;
        // Paying diamonds takes 30 of the 40 and drops all six cars at once as level 3 boxes. No
        // level 4 box is made and nothing is left in the itemQueen queue.
        game.Do("click AirDropWindows/diamoundButton", "wait 0.1");
        Assert.Equal("10", game.Text("DiamoundController/text"));
        Assert.Equal(6, Boxes(3).Length - lower);
        Assert.Empty(Boxes(4));
        Assert.Equal("", PlayerPrefs.GetString("itemQueen"));
        // Once bought, the air drop leaves the screen.
        game.Do("wait 1");
        Assert.False(game.Shown("ItemContent/AirDrop(Clone)"));
        // At the next air drop the 10 diamonds left are not enough, so a message shows and
        // DiamoundWindows opens.
        game.Do("wait 50", "click AirDrop(Clone)/button", "wait 0.5", "click AirDropWindows/diamoundButton");
        Assert.Equal("钻石不足", game.Text("OnShowMsg/msg(Clone)/Text"));
        Assert.True(game.Shown("DiamoundWindows"));
        // The unbought air drop is still there and reopens its window.
        game.Do("wait 0.5", "click AirDrop(Clone)/button", "wait 0.5");
        // Takes the offered count from the "x N" text by skipping its first two characters.
        var count = int.Parse(game.Text("AirDropWindows/count").Substring(2));
        var before = Boxes(4).Length;
        // The confirm plays a rewarded video instead of charging diamonds. Cars that find no slot
        // wait in itemQueen, one character each, so new level 4 boxes plus the queue length equal
        // the offer.
        Assert.Contains("ad: rewarded video", game.Do("click AirDropWindows/confirm", "wait 1"));
        Assert.Equal(count, Boxes(4).Length - before + PlayerPrefs.GetString("itemQueen").Length);
        Assert.False(game.Shown("ItemContent/AirDrop(Clone)"));
        // Both bought air drops count under AIRDROP and DAY_5.
        Assert.Equal(2, Count("AIRDROP"));
        Assert.Equal(2, Count("DayDAY_5"));
    }

    [Fact]
    public void AnAirDropStaysThirtySecondsUnlessItsWindowIsClosedTwice()
    {
        // Uses the default start with no PlayerPrefs setup.
        using var game = new Game();
        // The drop is still shown at 49.5 seconds and gone by 50.5, so one that appears at about
        // 20 seconds stays about 30.
        game.Do("wait 49.5");
        Assert.True(game.Shown("ItemContent/AirDrop(Clone)"));
        game.Do("wait 1");
        Assert.False(game.Shown("ItemContent/AirDrop(Clone)"));
        // The next drop's window is closed once and then reopened, and a single close does not
        // remove the drop.
        game.Do("wait 20", "click AirDrop(Clone)/button", "wait 0.5", "click AirDropWindows/close", "wait 0.5", "click AirDrop(Clone)/button", "wait 0.5");
        Assert.True(game.Shown("ItemContent/AirDrop(Clone)"));
        // The second close removes it.
        game.Do("click AirDropWindows/close", "wait 0.6");
        Assert.False(game.Shown("ItemContent/AirDrop(Clone)"));
    }

    [Fact]
    public void TheGuideStepsOnWithBuyingMergingAndSelecting()
    {
        // guideDone false starts the first-run guide.
        using var game = new Game(guideDone: false);
        // Each guide step plays its animation after that step's action: buying, then merging, then
        // dropping a car on selectCar.
        Assert.Contains("animation: guid2", game.Do("click buyCar"));
        Assert.Contains("animation: guid3", game.Do("drag car1 car2", "wait 0.3"));
        Assert.Contains("animation: guid4", game.Do("drag car2 selectCar"));
        // While the guide runs, 21 seconds bring neither a new car window nor an air drop.
        game.Do("wait 21");
        Assert.False(game.Shown("NewCarWindows"));
        Assert.False(game.Shown("ItemContent/AirDrop(Clone)"));
        // Splitting the whole log on "animation: " counts its entries: exactly the three guide
        // steps and no other animation.
        Assert.Equal(3, game.Log.Split("animation: ").Length - 1);
    }

    [Fact]
    public void TheBuyButtonOffersTheHighestOfFourLevelsBelowTheTopThatCostsLessThanTheCoins()
    {
        // maxItemId=10 sets the top level the four offered levels sit below.
        using var game = new Game(prefs: Prefs("maxItemId=10,riseTimeCoin6=1"));
        var main = Singleton<MainScence>.Instance;
        // Each pair is a coin total and the price the button should show. At 26,000 coins the
        // button shows 8.10 k, not 26.00 k, so a price must be strictly below the coins. At 100
        // coins nothing is affordable, and the lowest price, 900, is shown.
        foreach (var (coins, price) in new[] { ("30000", "26.00 k"), ("26000", "8.10 k"), ("8100", "2.70 k"), ("100", "900") })
        {
            // Coins are set directly, and the button is refreshed by calling UpdateMainBuyButton
            // after each change.
            Singleton<CoinController>.Instance.Coin = BigInteger.Parse(coins);
            main.UpdateMainBuyButton();
            Assert.Equal(price, game.Text("mainPrice"));
        }
    }

    [Fact]
    public void UnitRewardAddsTheCarsButNotTheBoxesAndTimesTheSpeedWhenAsked()
    {
        // Slots 1 and 2 hold cars of level 1 and 3, and slot 3 is a level 5 box.
        using var game = new Game(prefs: Prefs("curSpeed=2,carItemLv1=1,carItemLv2=3,carItemLv3=5,carItemBox3=1"));
        var cars = Singleton<CarManager>.Instance;
        // The box adds nothing: the two cars give 25, and passing true multiplies that by curSpeed
        // 2 to give 50.
        Assert.Equal(new BigInteger(25), cars.getUnitReward());
        Assert.Equal(new BigInteger(50), cars.getUnitReward(true));
    }

    [Fact]
    public void SameLevelItemsAreTheOtherSlotsOfThatLevelBoxesIncluded()
    {
        // Slots hold levels 2, 2, 3 and 2, and slot 4 is a box.
        using var game = new Game(prefs: Prefs("carItemLv1=2,carItemLv2=2,carItemLv3=3,carItemLv4=2,carItemBox4=1"));
        var cars = Singleton<CarManager>.Instance;
        // Slot 1 matches the other level 2 slots in order. The box in slot 4 is included, but slot
        // 1 itself is not.
        Assert.Equal(new[] { "car2", "car4" }, cars.findSameLevelCarItems(cars.getCarItem(1)).Select(c => c.name));
        // The only level 3 slot has no match.
        Assert.Empty(cars.findSameLevelCarItems(cars.getCarItem(3)));
        // Slot 5 is empty and matches 7 other items.
        Assert.Equal(7, cars.findSameLevelCarItems(cars.getCarItem(5)).Count);
    }

    [Fact]
    public void QueuedDropsAreKeptAcrossARestartAndDropWhenASlotEmpties()
    {
        // A temp file holding "{}" serves as the PlayerPrefs store, so the second Game reads what
        // the first one saved.
        var file = Path.GetTempFileName();
        File.WriteAllText(file, "{}");
        try
        {
            // Every slot is full, so the queued drops cannot land yet.
            using (var game = new Game(prefs: Prefs(Cars(1, MainScene.Slots, 1)), prefsFile: file))
            {
                // Queues two level 4 drops and one level 10 drop.
                Singleton<MainScence>.Instance.addCurItemQueue(4, 2);
                Singleton<MainScence>.Instance.addCurItemQueue(10);
                game.Do("quit");
            }
            using (var game = new Game(prefsFile: file))
            {
                // After the restart itemQueen holds one character per queued drop, 3 in all.
                Assert.Equal(3, PlayerPrefs.GetString("itemQueen").Length);
                // Three merges free three slots, and the queue drops into them: two level 4 boxes
                // and one level 10 box, leaving itemQueen empty.
                game.Do("drag car1 car2", "drag car3 car4", "drag car5 car6");
                Assert.Equal(2, Boxes(4).Length);
                Assert.Single(Boxes(10));
                Assert.Equal("", PlayerPrefs.GetString("itemQueen"));
            }
        }
        finally { File.Delete(file); }
    }
}
