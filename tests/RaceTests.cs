/*
 * Plays drift races through the Game harness and checks the countdown, the road layout, the rope
 * and pins, perfect drifts, props, back turns, crashes, the first-race tutorial and the camera.
 * Drive is the shared thumb: each frame it holds as the car nears its pin road, lets go near that
 * road's perfect point, or otherwise steps the engine one frame. RaceEndTests uses Drive and Props
 * too. Race and Started set up a level, and Props strips or picks the props on turns so that only
 * chosen props act on a drive. The last facts set car and road state directly and call
 * RoadCreator, UpdateActivePin and the private CheckForPerfect to pin down the rules behind a
 * drive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The drift race: its start, roads, rope, perfect drifts, props, crossings, crashes, tutorial and camera.</summary>
public class RaceTests
{
    /// <summary>A start past the guide and, unless asked, past the first race's tutorial, at a level.</summary>
    static Game Race(int level = 1, bool tutorialDone = true, int seed = 1) => new Game(seed: seed, prefs: () =>
    {
        // AppearCount is static, so it is reset for each start.
        PropsRandom.AppearCount = 0;
        PlayerPrefs.SetInt("GameDataMgr_curLevel", level);
        // Without TutorialShown the first race plays its tutorial.
        if (tutorialDone) PlayerPrefs.SetInt("TutorialShown", 1);
    });

    /// <summary>
    /// Reads the PlayerCar of the current RacingManager on each use, so it follows whichever car is
    /// in play.
    /// </summary>
    internal static Car Car => RacingManager.Instance.PlayerCar;
    /// <summary>
    /// ActiveRoads in track order; the road indexes used below follow this order.
    /// </summary>
    static List<RoadObject> Roads => RacingManager.Instance.roadCreator.ActiveRoads;

    /// <summary>Plays the thumb: holds as the car reaches the road of its pin, lets go once within release of that road's
    /// perfect point or past it (never when release is negative); runs frames until done with the thumb up (with it
    /// anyhow when it never lets go) or the time is over.</summary>
    internal static void Drive(Game game, Func<bool> done, float seconds = 20f, float release = 0.3f)
    {
        // held is the pin road the thumb is down for, and driven is the last road held, so the
        // same pin is not held twice. last is the previous distance to the perfect point.
        RoadObject held = null, driven = null;
        float last = float.MaxValue;
        // The frame budget is 60 per second, so 20 seconds allow 1,200 frames. The loop ends early
        // once done is true with the thumb up, or as soon as done is true when release is
        // negative.
        for (int frame = 0; frame < seconds * 60 && !(done() && (held == null || release < 0f)); frame++)
        {
            var car = Car;
            var pin = car.LastPinRoad;
            // Holds only for a new pin, after the race has started, and only once the car is no
            // more than 0.5 behind the pin road along that road's up direction.
            if (held == null && pin != null && pin != driven && GameManager.Instance.IsStarted
                && Vector2.Dot(car.transform.position - pin.transform.position, pin.transform.up) > -0.5f)
            {
                game.Do("hold");
                held = driven = pin;
                last = float.MaxValue;
                // A hold or release takes the place of the Engine.Step call in this loop.
                continue;
            }
            if (held != null && release >= 0f)
            {
                float d = (held.GetPerfectPoint().position - car.transform.position).magnitude;
                // Lets go inside the release distance, or within 1 of the point once the distance
                // starts to grow, that is, after the car has passed it. With release 0.3,
                // distances 0.8, 0.5 and 0.6 let go at 0.6.
                if (d < release || (d < 1f && d > last)) { game.Do("release"); held = null; continue; }
                last = d;
            }
            // Advances the engine one frame.
            Engine.Step();
        }
    }

    static void DriveFor(Game game, float seconds)
    {
        // Adds 2 seconds of frames to the budget, so the budget outlasts the time asked for.
        float end = Time.time + seconds;
        Drive(game, () => Time.time >= end, seconds + 2f);
    }

    /// <summary>With no turn, takes the props off the roads laid and to be laid; with one, shows only the named props on that turn.</summary>
    internal static void Props(RoadObject turn = null, params string[] names)
    {
        var creator = RacingManager.Instance.roadCreator;
        if (turn == null)
        {
            // Hides props on the roads already laid and, through OnRoadCreated, on every road laid
            // later.
            foreach (var road in creator.ActiveRoads.Where(r => r.propsRandom != null)) road.propsRandom.gameObject.SetActive(false);
            creator.OnRoadCreated += road => road.propsRandom?.gameObject.SetActive(false);
            return;
        }
        // Shows the turn's props object and keeps only the children whose names are listed, hidden
        // children included.
        turn.propsRandom.gameObject.SetActive(true);
        foreach (var sprite in turn.propsRandom.GetComponentsInChildren<SpriteRenderer>(true)) sprite.gameObject.SetActive(names.Contains(sprite.name));
    }

    internal static Game Started(int level = 1, string button = "startLevel", int seed = 1)
    {
        var game = Race(level, seed: seed);
        // Waits past the 3 second countdown.
        game.Do("click " + button, "wait 3.1");
        return game;
    }

    [Fact]
    public void StartLevelSpendsAPowerOpensAFreshSceneAndCountsDown()
    {
        using var game = Race();
        var launched = GameManager.Instance;
        game.Do("click startLevel", "wait 0.1");
        // No GameManager exists before the click, and one exists after it.
        Assert.True(launched == null && GameManager.Instance != null);
        // The start spends one power, 10 to 9, and disables the main screen.
        Assert.Equal("9/10", game.Text("PowerManager/text"));
        Assert.False(MainScence.Instance.GetComponent<CanvasGroup>().interactable);
        Assert.Equal("3", game.Text("countText"));
        game.Do("wait 1");
        Assert.Equal("2", game.Text("countText"));
        game.Do("wait 1");
        Assert.Equal("1", game.Text("countText"));
        // At 2.1 seconds the count shows 1 and the race has not begun; by 3.6 the count is gone
        // and the car moves up faster than 7.
        Assert.False(GameManager.Instance.IsStarted);
        game.Do("wait 1.5");
        Assert.Null(game.Text("countText"));
        Assert.True(GameManager.Instance.IsStarted && Car.CarRigidbody2D.velocity.y > 7f);
        // A level start counts once under DAY_4 and once under POWER.
        Assert.Equal(1, PlayerPrefs.GetInt("AchievementEventDay" + AchievementType.DAY_4));
        Assert.Equal(1, PlayerPrefs.GetInt("AchievementEvent" + AchievementType.POWER));
    }

    [Fact]
    public void EndlessOpensFromLevel20()
    {
        using (var game = Race())
        {
            // At level 1 the endless button shows the unlock message and spends no power.
            game.Do("click startEndless");
            Assert.Contains("关卡模式达到20关解锁", Launcher.Show());
            Assert.Equal(GameMode.LEVEL, MainScence.Instance.gameMode);
            Assert.Equal("10/10", game.Text("PowerManager/text"));
        }
        // At level 20 endless starts but, unlike a level start, leaves DAY_4 at 0.
        using var twenty = Started(20, "startEndless");
        Assert.Equal(GameMode.ENDLESS, MainScence.Instance.gameMode);
        Assert.True(GameManager.Instance.IsStarted);
        Assert.Equal(0, PlayerPrefs.GetInt("AchievementEventDay" + AchievementType.DAY_4));
    }

    [Fact]
    public void LevelRoadsFollowTheLevelDigitsAndPassedRoadsGoBackToThePool()
    {
        using var game = Started();
        var types = Roads.Select(r => r.GetRoadType()).ToList();
        // Road types by enum value, 16 roads in all. The turns are at indexes 4, 6 and 8 with
        // straights between them, and the finish, value 9, is at index 10 with straights after it.
        Assert.Equal(new[] { 0, 0, 0, 0, 2, 0, 2, 0, 1, 0, 9, 0, 0, 0, 0, 0 }, types.Select(t => (int)t));
        // The turns are numbered 1 to 3.
        Assert.Equal(new[] { "1", "2", "3" }, Roads.OfType<RoadTurn>().Select(r => r.GetComponentInChildren<TMPro.TextMeshPro>().text));
        var first = Roads[0];
        // Roads driven past go back to their pool inactive, and the active list gets shorter.
        Drive(game, () => Car.LastEnteredRoad is RoadFinish);
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal(first.Pool.transform, first.transform.parent);
        Assert.True(Roads.Count < 16);
    }

    [Fact]
    public void HoldingThrowsTheRopeToTheLitPinAndTheIndexPointScores()
    {
        using var game = Started();
        // Roads[4] is the first turn.
        var turn = (RoadTurn)Roads[4];
        // By 1.2 seconds it is the pin and is lit white, while the next turn's pin is not.
        game.Do("wait 1.2");
        Assert.Same(turn, Car.LastPinRoad);
        Assert.Equal(Color.white, turn.Pin.spriteRenderer.color);
        Assert.NotEqual(Color.white, Roads[6].Pin.spriteRenderer.color);
        // 0.2 seconds into a hold the rope sprite spans the distance from car to pin, and by 0.4
        // seconds the radius is 4.575.
        game.Do("hold", "wait 0.2");
        var rope = Car.GetComponentInChildren<Rope>().spriteRenderer;
        Assert.Equal((turn.Pin.transform.position - Car.transform.position).magnitude, rope.size.y, 1);
        game.Do("wait 0.2");
        Assert.Equal(4.575f, (turn.Pin.transform.position - Car.transform.position).magnitude, 1);
        // Holding adds two wheel trails and sets the smoke rate to 2.5 per distance.
        Assert.Equal(2, Car.GetComponentsInChildren<WheelTrail>().Length);
        Assert.Equal(2.5f, ((ParticleSystem)Kit.Get(Car, "smokeParticle")).emission.rateOverDistance.constant);
        Drive(game, () => GameManager.Instance.Score == 1);
        // Scoring the turn shrinks the rope to zero length and shows the turn number fully opaque.
        Assert.Equal(0f, rope.size.y);
        Assert.Equal(1f, turn.GetComponentInChildren<TMPro.TextMeshPro>().color.a);
        Assert.Equal(1, PlayerPrefs.GetInt("AchievementEvent" + AchievementType.WANDER_SCORE));
        game.Do("wait 1");
        // One of three turns is scored, so the progress bar reads 1/3.
        Assert.Equal(1f / 3f, GameManager.Instance.levelProgress.progressImage.fillAmount, 1);
    }

    [Fact]
    public void ReleasingAtTheEndPointIsPerfectAndAnyOtherReleaseEndsTheStreak()
    {
        using var game = Started();
        // The default release of 0.3 is perfect at both turns, giving a streak of 2 and the streak
        // text.
        Drive(game, () => GameManager.Instance.Score == 2);
        Assert.Equal("完美  2", game.Text("perfectText"));
        Assert.Equal(2, Car.PerfectStreak);
        Assert.Equal(2, PlayerPrefs.GetInt("AchievementEvent" + AchievementType.PERFECT_WANDER));
        // A release 2 away is not perfect: the streak resets, but the text keeps showing the last
        // one.
        Drive(game, () => GameManager.Instance.Score == 3, release: 2f);
        Assert.Equal(0, Car.PerfectStreak);
        Assert.Equal("完美  2", game.Text("perfectText"));
    }

    [Fact]
    public void PropsOnTheTurnsChangeSpeedCameraAndFeverAndDiamondsCount()
    {
        using var game = Started(21);
        var turns = Roads.OfType<RoadTurn>().Take(3).ToArray();
        // Strips every prop first, then shows only the chosen ones on the first three turns.
        Props();
        Props(turns[0], "speedDown1", "diamound1");
        Props(turns[1], "cameraMin1");
        Props(turns[2], "feverMode2");
        int diamonds = GamePref.Instance.diamond;
        Drive(game, () => GameManager.Instance.Score == 1);
        // Speed down shows its tip, and 0.2 seconds later the velocity is 7. The diamond collected
        // on the same turn adds 1 and plays its sound.
        Assert.Equal("速度降低", game.Text("propTipsText"));
        game.Do("wait 0.2");
        Assert.Equal(7f, Car.curVelocity);
        Assert.Equal(diamonds + 1, GamePref.Instance.diamond);
        Assert.Contains("sound: RubyCollect", game.Log);
        Drive(game, () => GameManager.Instance.Score == 2);
        // Camera min shrinks the camera to 7 within 2 seconds.
        Assert.Equal("视野变小", game.Text("propTipsText"));
        DriveFor(game, 2f);
        Assert.Equal(7f, Camera.main.orthographicSize, 1);
        Drive(game, () => GameManager.Instance.Score == 3);
        // Fever mode turns on, and its dial is full after 0.6 seconds. The third turn's perfect
        // roads become opaque, and the trail takes the first road colour's background.
        Assert.Equal("混乱模式开启", game.Text("propTipsText"));
        Assert.True(RacingManager.Instance.IsFeverMode);
        DriveFor(game, 0.6f);
        Assert.Equal(1f, RacingManager.Instance.FeverDial);
        Assert.Equal(1f, ((List<SpriteRenderer>)Kit.Get(turns[2], "perfectRoads"))[0].color.a);
        Assert.Equal(GameManager.Instance.GameSettings.RoadLevelColors.List[0].BackgroundColor, Car.CurrentTrailColor);
    }

    [Fact]
    public void BackTurnsLiftTheCarOverTheRoadBelowAndTheNextOneBringsItDown()
    {
        using var game = Started(6);
        var backTurns = Roads.OfType<RoadBackTurn>().ToArray();
        // Of the first three back turns the middle one sits on OverRoad, and the others sit on
        // Road.
        Assert.Equal(new[] { "Road", "OverRoad", "Road" }, backTurns.Take(3).Select(r => LayerMask.LayerToName(r.gameObject.layer)));
        // The road after each back turn.
        var after = backTurns.Select(b => Roads[Roads.IndexOf(b) + 1]).ToArray();
        Drive(game, () => Car.LastEnteredRoad == after[0]);
        // Past the first back turn the car is on the OverCar layer and sorting layer, and that
        // turn's pin is active. Past the second turn it is back on Car and still alive.
        Assert.Equal("OverCar", LayerMask.LayerToName(Car.gameObject.layer));
        Assert.Equal("OverCar", Car.spriteRenderer.sortingLayerName);
        Assert.True(backTurns[0].isActivePin);
        Drive(game, () => Car.LastEnteredRoad == after[1]);
        Assert.Equal("Car", LayerMask.LayerToName(Car.gameObject.layer));
        Assert.False(Car.IsDeath);
    }

    [Fact]
    public void HoldingTooLongCrashesIntoTheWall()
    {
        using var game = Started();
        Drive(game, () => GameManager.Instance.Score == 1);
        // After scoring 1, holding without a release crashes into the wall at the next turn.
        Drive(game, () => Car.IsDeath, 5f, release: -1f);
        // The crash logs kill and vibrate and leaves the car on DeathCar, black, burning and
        // stopped. HighScore 2 includes the turn scored while holding.
        Assert.Contains("kill", game.Log);
        Assert.Contains("vibrate", game.Log);
        Assert.Equal("DeathCar", LayerMask.LayerToName(Car.gameObject.layer));
        Assert.Equal(Color.black, Car.spriteRenderer.color);
        Assert.True(((ParticleSystem)Kit.Get(Car, "burningParticle")).isPlaying);
        Assert.Equal(Vector2.zero, Car.CarRigidbody2D.velocity);
        Assert.Equal(2, PlayerPrefs.GetInt("HighScore"));
        // The camera is shaken 0.05 seconds after the crash and back at zero a second later.
        game.Do("wait 0.05");
        Assert.NotEqual(Vector3.zero, Camera.main.transform.localPosition);
        game.Do("wait 1");
        Assert.Equal(Vector3.zero, Camera.main.transform.localPosition);
        // Of three turns two are scored, so 1 is left.
        Assert.Equal("1", game.Text("continuePanel/level/levelLeft"));
    }

    [Fact]
    public void TheTutorialStopsTimeOnTheFirstTurnUntilTheThumbHoldsAndReleases()
    {
        using var game = Race(tutorialDone: false, seed: 2);
        // At 4.8 seconds the first turn has stopped time with the "Tap and hold" prompt.
        game.Do("click startLevel", "wait 4.8");
        Assert.Equal("Tap and hold", game.Text("tapAndHold/text"));
        Assert.Equal(0f, Time.timeScale);
        // Holding runs time, but releasing too early stops it again with the "Hold" prompt.
        game.Do("hold", "wait 0.1");
        Assert.Equal(1f, Time.timeScale);
        game.Do("release", "wait 0.1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Hold", game.Text("hold/text"));
        // Holding for a second stops time at the "Release" prompt.
        game.Do("hold", "wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Release", game.Text("release/text"));
        // Releasing runs time slowly for a moment and then at full speed, closes the tutorial and
        // records TutorialShown.
        game.Do("release", "wait 0.25");
        Assert.InRange(Time.timeScale, 0.3f, 0.7f);
        game.Do("wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(game.Text("tutorial/release/text"));
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialShown"));
    }

    [Fact]
    public void TheCameraFollowsFromTheStartLine()
    {
        using var game = Started();
        // The camera's parent is the rig that moves.
        var rig = Camera.main.transform.parent;
        var start = rig.position;
        game.Do("wait 0.1");
        // The rig has not moved at 0.1 seconds and is more than 1 higher by 0.7.
        Assert.Equal(start, rig.position);
        game.Do("wait 0.6");
        Assert.True(rig.position.y > start.y + 1f);
    }

    [Fact]
    public void EndlessRunsThroughAColourTransitionAndABackTurn()
    {
        using var game = Started(20, "startEndless", seed: 2);
        var colors = GameManager.Instance.GameSettings.RoadLevelColors.List;
        Props();
        RoadObject before = null;
        // Keeps the last road entered before the first level-changer begin.
        Drive(game, () =>
        {
            if (Car.LastEnteredRoad.IsLevelChangerBegin) return true;
            before = Car.LastEnteredRoad;
            return false;
        }, 60f);
        // The road right after it is that begin.
        Assert.True(Roads[Roads.IndexOf(before) + 1].IsLevelChangerBegin);
        DriveFor(game, 1f);
        // During the change the camera widens to 10.5. Past its end the background takes the
        // second colour and the camera returns to 8.5.
        Assert.Equal(10.5f, Camera.main.orthographicSize, 1);
        Drive(game, () => Car.LastEnteredRoad.IsLevelChangerEnd, 20f);
        DriveFor(game, 1.2f);
        Assert.Equal(colors[1].BackgroundColor.ToString(), Camera.main.backgroundColor.ToString());
        Assert.Equal(8.5f, Camera.main.orthographicSize, 1);
        var levelUI = UnityEngine.Object.FindObjectOfType<LevelChangerUIHandler>();
        // Calling TransitionMid once per colour ends on the last colour in the list.
        for (int i = 0; i < colors.Count; i++) levelUI.TransitionMid();
        Assert.Equal(colors[colors.Count - 1].BackgroundColor, levelUI.GetCurrentLevelColor());
        // Endless later lays a back turn that the car crosses on OverCar without dying, with at
        // least 20 roads laid and no finish among them.
        Drive(game, () => LayerMask.LayerToName(Car.gameObject.layer) == "OverCar", 60f);
        Assert.Equal("OverCar", LayerMask.LayerToName(Car.gameObject.layer));
        Assert.False(Car.IsDeath);
        Assert.True(Roads.Count >= 20);
        Assert.DoesNotContain(Roads, r => r is RoadFinish);
    }

    // The rules the race rests on.

    [Fact]
    public void RoadCreatorEndsUnconfiguredLevelsAfterTheirScoreAndNeverEndsEndless()
    {
        // Level 21 has no configured layout.
        var level = Spawned(21, "startLevel", 60);
        Assert.Equal(new[] { RoadTypes.Straight, RoadTypes.Straight, RoadTypes.Straight, RoadTypes.Straight }, level.Take(4).Select(r => r.type));
        Assert.Contains(level[4].type, new[] { RoadTypes.LeftFullTurn, RoadTypes.RightFullTurn });
        // There are 15 numbered turns before the finish and 5 roads after it.
        int finish = level.FindIndex(r => r.type == RoadTypes.Finish);
        Assert.Equal(15, level.Take(finish).Count(r => r.index > 0));
        Assert.Equal(finish + 6, level.Count);

        // Endless, with up to 200 more roads asked for.
        var endless = Spawned(20, "startEndless", 200);
        Assert.DoesNotContain(endless, r => r.type == RoadTypes.Finish);
        // There are 11 numbered turns before the first level-changer begin, then 10 straights, and
        // back turns appear only after the begin.
        int begin = endless.FindIndex(r => r.begin);
        Assert.Equal(11, endless.Take(begin).Count(r => r.index > 0));
        Assert.All(endless.Skip(begin).Take(10), r => Assert.Equal(RoadTypes.Straight, r.type));
        Assert.DoesNotContain(endless.Take(begin), r => r.type == RoadTypes.LeftBackTurn || r.type == RoadTypes.RightBackTurn);
        Assert.Contains(endless.Skip(begin), r => r.type == RoadTypes.LeftBackTurn || r.type == RoadTypes.RightBackTurn);
        // The first road scaled below 1 comes after 3 begins, and from then on every road has
        // scale 0.75.
        int scaler = endless.FindIndex(r => r.scale < 1f);
        Assert.Equal(3, endless.Take(scaler).Count(r => r.begin));
        Assert.All(endless.Skip(scaler), r => Assert.Equal(0.75f, r.scale));
    }

    /// <summary>The roads a race's RoadCreator lays, plus up to count more asked for, each with its type, index number, level-changer begin and scale.</summary>
    static List<(RoadTypes type, int index, bool begin, float scale)> Spawned(int level, string button, int count)
    {
        using var game = Race(level);
        game.Do("click " + button, "wait 0.1");
        var creator = RacingManager.Instance.roadCreator;
        // Records the roads already laid and then each one added.
        var roads = creator.ActiveRoads.Select(Of).ToList();
        creator.OnRoadCreated += r => roads.Add(Of(r));
        // Asks for a road after the last one, up to count times, while more than 10 roads are
        // active.
        for (int i = 0; i < count && creator.ActiveRoads.Count > 10; i++) creator.CheckToCreateNewRoad(creator.ActiveRoads.Last());
        return roads;
    }

    /// <summary>
    /// Non-turns get index 0, and a turn's number is parsed from its text, so that text must be an
    /// integer. The scale is the y scale.
    /// </summary>
    static (RoadTypes, int, bool, float) Of(RoadObject r) =>
        (r.GetRoadType(), r is RoadTurn ? int.Parse(r.GetComponentInChildren<TMPro.TextMeshPro>().text) : 0, r.IsLevelChangerBegin, r.transform.localScale.y);

    [Fact]
    public void ThePinIsTheFirstOfTheEnteredRoadAndTheNextAndMovesOnOnceBehind()
    {
        using var game = Race();
        game.Do("click startLevel", "wait 0.1");
        var racing = RacingManager.Instance;
        // Sets the entered road and recomputes the pin.
        RoadObject PinAfter(int entered)
        {
            Car.LastEnteredRoad = Roads[entered];
            racing.UpdateActivePin(Car);
            return Car.LastPinRoad;
        }
        // Entering road 2 gives no pin. Road 3 gives the next turn, 4, and road 4 keeps it. Road 5
        // moves the pin to 6, and going back to 4 keeps 6. Road 7 gives 8, and road 9, before the
        // finish, gives none.
        Assert.Null(PinAfter(2));
        Assert.Same(Roads[4], PinAfter(3));
        Assert.Same(Roads[4], PinAfter(4));
        Assert.Same(Roads[6], PinAfter(5));
        Assert.Same(Roads[6], PinAfter(4));
        Assert.Same(Roads[8], PinAfter(7));
        Assert.Null(PinAfter(9));
    }

    [Fact]
    public void APerfectNeedsTheEndPointNearAndTheRadiusInItsWindow()
    {
        using var game = Race(6);
        game.Do("click startLevel", "wait 0.1");
        var turn = Roads[4];
        var back = Roads.OfType<RoadBackTurn>().First();
        // Sets the pin and the position, then calls the private check by reflection; a perfect is
        // counted when the streak grows.
        bool Perfect(RoadObject road, Vector3 at)
        {
            Car.LastPinRoad = road;
            Car.transform.position = at;
            int streak = Car.PerfectStreak;
            typeof(Car).GetMethod("CheckForPerfect", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Car, null);
            return Car.PerfectStreak > streak;
        }
        var end = turn.GetEndPoint().position;
        var outward = (end - turn.GetPivotPoint().position).normalized;
        // A turn counts as perfect at its end point and 0.4 out from its pivot, but not 0.7 out or
        // 1.2 back along the end point's up. A back turn counts at its perfect point but not at
        // its end point.
        Assert.True(Perfect(turn, end));
        Assert.True(Perfect(turn, end + outward * 0.4f));
        Assert.False(Perfect(turn, end + outward * 0.7f));
        Assert.False(Perfect(turn, end - turn.GetEndPoint().up * 1.2f));
        Assert.True(Perfect(back, back.GetPerfectPoint().position));
        Assert.False(Perfect(back, back.GetEndPoint().position));
    }

    [Fact]
    public void PropsLastEightSeconds()
    {
        using var game = Started(21, seed: 2);
        Props();
        // Speed up, fever mode and camera max all sit on the first turn.
        Props(Roads.OfType<RoadTurn>().First(), "speedUp1", "feverMode1", "cameraMax2");
        Drive(game, () => GameManager.Instance.Score == 1);
        // After 7 more seconds the speed is 9 to 10, the camera is at 13 and fever mode is on.
        DriveFor(game, 7f);
        Assert.InRange(Car.curVelocity, 9f, 10f);
        Assert.Equal(13f, Camera.main.orthographicSize, 1);
        Assert.True(RacingManager.Instance.IsFeverMode);
        // By 10.5 seconds everything is back: speed 8, camera 8.5, fever mode off and its dial at
        // 0.
        DriveFor(game, 3.5f);
        Assert.Equal(8f, Car.curVelocity);
        Assert.Equal(8.5f, Camera.main.orthographicSize, 1);
        Assert.False(RacingManager.Instance.IsFeverMode);
        Assert.Equal(0f, RacingManager.Instance.FeverDial);
    }
}
