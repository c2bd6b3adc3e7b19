/*
 * Each test builds a fresh Game, moves time with its wait and key commands or single Engine.Step
 * frames, and reads results from shown texts, transforms and the ObjectPooler. The ruby tests
 * record every arrival through Flow, whose value and Time.time stamp let them check counts, totals
 * and timing, and look for finished rubies, inactive, under the pooler. The key tests press L, K,
 * T and U to play the throw comments, restart text and camera shake; the last test steps
 * RatioFitter cameras at two screen widths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarnoNo;
using GarnoNo.RubyFlow;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The scene's smaller parts: the ruby flow, drift points, the camera's ratio fitter, comments, tap texts and shake.</summary>
public class ComponentTests
{
    /// <summary>The game scene's ruby flow handler, found as a script finds it, with what reaches its target: value and time.</summary>
    static RubyFlowHandler Flow(List<(double value, float time)> reached) =>
        UnityEngine.Object.FindObjectOfType<RubyFlowHandler>().SetReferenceCamera(Camera.main).AddOnRubyReach(v => reached.Add((v, Time.time)));

    /// <summary>
    /// Inactive children are included, so rubies already back in the pool are still counted.
    /// </summary>
    static Ruby[] Pooled => ObjectPooler.Instance.GetComponentsInChildren<Ruby>(true);

    [Fact]
    public void RubyFlowsCarryTheirTotalToTheTargetAndGoBackToThePool()
    {
        using var game = new Game();
        var reached = new List<(double value, float time)>();
        var flow = Flow(reached);
        Transform car = RacingManager.Instance.PlayerCar.transform, target = RacingManager.Instance.roadCreator.ActiveRoads.Last().transform;
        float start = Time.time;
        flow.SpawnRubyFlowTwoStep(100, 4u, car, target);
        var ruby = flow.GetComponentInChildren<Ruby>();
        var onScreen = Camera.main.WorldToScreenPoint(car.position);
        // The first ruby starts on the car's screen point shifted to screen-centred coordinates:
        // on 1080×1920 the point (540, 960) maps to (0, 0).
        Assert.InRange(((Vector2)ruby.transform.localPosition - new Vector2(onScreen.x - Screen.width / 2f, onScreen.y - Screen.height / 2f)).magnitude, 0f, 0.01f);
        game.Do("wait 0.55");
        float spread = ((Vector2)ruby.transform.localPosition - flow.TransformToScreenPosition(car)).magnitude;
        Assert.InRange(spread, 0.5f * 25f - 1f, 0.5f * 100f + 1f);
        game.Do("wait 1.6");
        // Four rubies were asked for, so four arrivals share the 100; the first lands 1.5 to 1.6 s
        // after the spawn and the last follows within under half a second.
        Assert.Equal(4, reached.Count);
        Assert.Equal(100, reached.Sum(r => r.value));
        Assert.InRange(reached[0].time - start, 1.5f, 1.6f);
        Assert.InRange(reached[3].time - reached[0].time, 0.375f, 0.45f);
        // All four, back in the pool, rest on the target road's screen point where they arrived.
        Assert.Equal(4, Pooled.Count(r => ((Vector2)r.transform.localPosition - flow.TransformToScreenPosition(target)).magnitude < Vector3.kEpsilon));

        reached.Clear();
        // 1000 at 100 a ruby would be 10 rubies, so the maximum of 8 sets the count.
        flow.SpawnRubyFlowDistorted(1000, 100, 8, new Vector2(0f, -400f), new Vector2(0f, 400f));
        game.Do("wait 0.8");
        Assert.Empty(reached);
        // Start and end share x = 0, so a ruby off that line shows the path is bent.
        Assert.Contains(flow.GetComponentsInChildren<Ruby>(), r => Mathf.Abs(r.transform.localPosition.x) > 1f);
        game.Do("wait 1.2");
        Assert.Equal(8, reached.Count);
        Assert.Equal(1000, reached.Sum(r => r.value));
        Assert.Empty(flow.GetComponentsInChildren<Ruby>());
        Assert.Equal(8, Pooled.Count(r => (r.transform.localPosition - new Vector3(0f, 400f)).magnitude < Vector3.kEpsilon));
    }

    [Fact]
    public void ADriftingPointCountsEveryFifthFrameWhereItIsSteppedThenFadesBackToThePool()
    {
        using var game = new Game();
        var point = ObjectPooler.Instance.GetPooledObject<DriftingPoint>();
        for (int frame = 0; frame < 30; frame++)
        {
            point.Step(new Vector3(frame, 2f, 0f));
            Engine.Step();
        }
        // Thirty stepped frames counted every fifth frame give 6, shown with one decimal.
        Assert.Equal("6.0", game.Text("DriftingPoint(Clone)/text"));
        Assert.Equal(new Vector3(29f, 2f, 0f), point.transform.position);
        point.EndDrifting();
        // After EndDrifting a Step no longer moves the point, as the position check below shows.
        point.Step(Vector3.zero);
        game.Do("wait 0.25");
        var text = point.GetComponentInChildren<TMPro.TextMeshPro>();
        Assert.InRange(text.color.a, 0.1f, 0.9f);
        Assert.Equal(new Vector3(29f, 2f, 0f), point.transform.position);
        game.Do("wait 0.3");
        // About 0.55 s after EndDrifting the point is inactive and its text alpha is back at 1.
        Assert.False(point.gameObject.activeSelf);
        Assert.Equal(1f, text.color.a);
    }

    [Fact]
    public void KeysThrowTheCommentsTheRestartTextAndTheShakeWhileTapToStartPulses()
    {
        using var game = new Game();
        var comments = game.Find<ThrowCommentHandler>("GameCanvas/ThrowCommentHandler").transform;
        // L throws the Perfect comment: the holder slides to x −100, on to 100 two seconds later,
        // then hides at x −640 with zero y scale.
        game.Do("key L", "wait 0.3");
        Assert.Equal("Perfect", game.Text("ThrowCommentHandler/perfectText"));
        Assert.Equal(-100f, comments.localPosition.x, 0);
        game.Do("wait 2");
        Assert.Equal(100f, comments.localPosition.x, 0);
        game.Do("wait 0.3");
        Assert.Null(game.Text("ThrowCommentHandler/perfectText"));
        Assert.Equal(new Vector2(-640f, 0f), new Vector2(comments.localPosition.x, comments.localScale.y));
        game.Do("key K", "wait 0.3");
        Assert.Equal("Tip", game.Text("ThrowCommentHandler/tips_10level"));
        Assert.Equal(-100f, comments.localPosition.x, 0);

        var restart = game.Find<TapToRestart>("GameCanvas/TapToRestart").transform;
        Assert.False(game.Shown("GameCanvas/TapToRestart/restartText"));
        // T shows the restart text within 2.5 s, with its holder at x 8.
        game.Do("key T", "wait 2.5");
        Assert.True(game.Shown("GameCanvas/TapToRestart/restartText"));
        Assert.Equal(8f, restart.localPosition.x);

        var camera = Camera.main.transform;
        // U shakes the camera: still off centre after 2.9 s and back at zero 0.2 s later.
        game.Do("key U", "wait 2.9");
        Assert.NotEqual(Vector3.zero, camera.localPosition);
        game.Do("wait 0.2");
        Assert.Equal(Vector3.zero, camera.localPosition);

        var text = game.Find<Text>("GameCanvas/TapToStart/text");
        // 250 frames of 1/60 s, about 4.2 s, let the pulse reach both its low near 0.3 and its
        // full alpha.
        var alphas = Enumerable.Range(0, 250).Select(_ => { Engine.Step(); return text.color.a; }).ToList();
        Assert.InRange(alphas.Min(), 0.3f, 0.31f);
        Assert.InRange(alphas.Max(), 0.99f, 1f);
    }

    [Fact]
    public void PerfectSlidesInAtAColourTransitionAndTheTipAtTheStartOfLevel10()
    {
        // Level 10 opens with the tip; an endless start at level 20 shows neither text until the
        // car enters a road that begins a level change.
        using (var game = RaceTests.Started(10)) Assert.Equal("Tip", game.Text("ThrowCommentHandler/tips_10level"));
        using (var game = RaceTests.Started(20, "startEndless"))
        {
            Assert.Null(game.Text("ThrowCommentHandler/tips_10level") ?? game.Text("ThrowCommentHandler/perfectText"));
            RaceTests.Drive(game, () => RaceTests.Car.LastEnteredRoad.IsLevelChangerBegin, 60f);
            Assert.Equal("Perfect", game.Text("ThrowCommentHandler/perfectText"));
        }
    }

    // The rules the flows and the fitter rest on.

    [Fact]
    public void TheRubyValueSplitGivesTheLeftoverToTheFirstRubiesAndATwoStepFlowOfNoneWarns()
    {
        using var game = new Game();
        var reached = new List<(double value, float time)>();
        var flow = Flow(reached);
        // Each flow splits 10 over 4 rubies: 4 × 2 leaves 2, given one each to the first two, so
        // 3, 3, 2, 2; the sort below checks only the values.
        flow.SpawnRubyFlowDistorted(10, 4u, Vector2.zero, new Vector2(0f, 300f));
        flow.SpawnRubyFlowTwoStep(10, 4u, Vector2.zero, new Vector2(0f, 300f));
        game.Do("wait 2.5");
        Assert.Equal(new double[] { 2, 2, 2, 2, 3, 3, 3, 3 }, reached.Select(r => r.value).OrderBy(v => v));
        reached.Clear();
        // A count of zero logs the warning and spawns nothing, so nothing arrives later.
        flow.SpawnRubyFlowTwoStep(10, 0u, Vector2.zero, new Vector2(0f, 300f));
        Assert.EndsWith("warning: DIVISION BY ZEROOOO" + Environment.NewLine, game.Log);
        Assert.Empty(flow.GetComponentsInChildren<Ruby>());
        game.Do("wait 2.5");
        Assert.Empty(reached);
    }

    [Fact]
    public void ValuePerRubyAndAMaximumGiveTheCountAtLeastOne()
    {
        using var game = new Game();
        var reached = new List<(double value, float time)>();
        var flow = Flow(reached);
        Transform from = RacingManager.Instance.PlayerCar.transform, to = RacingManager.Instance.roadCreator.ActiveRoads[3].transform;
        // Each row is the call, the rubies expected and their total: 1000 at 100 is 10, capped to
        // 8; 5 at 10 is half a ruby, raised to 1; 50 at 10 gives 5; the uint form takes 3 as the
        // count itself.
        var sends = new (Action send, int count, double total)[]
        {
            (() => flow.SpawnRubyFlowTwoStep(1000, 100, 8, Vector2.zero, new Vector2(0f, 300f)), 8, 1000),
            (() => flow.SpawnRubyFlowTwoStep(5, 10, 8, from, to), 1, 5),
            (() => flow.SpawnRubyFlowDistorted(50, 10, 8, from, to), 5, 50),
            (() => flow.SpawnRubyFlowDistorted(30, 3u, from, to), 3, 30),
        };
        foreach (var (send, count, total) in sends)
        {
            reached.Clear();
            send();
            game.Do("wait 2.5");
            Assert.Equal((count, total), (reached.Count, reached.Sum(r => r.value)));
        }
    }

    [Fact]
    public void RatioFitterScalesOrLetterboxesOnlyScreensNarrowerThan576To1024()
    {
        using var game = new Game();
        // Screen keeps its size across Game starts, so finally puts back 1080×1920 for later
        // tests.
        try
        {
            foreach (var (width, size, rect) in new[] { (720, 6.4f, new Rect(0f, 0.1f, 1f, 0.8f)), (1080, 5.12f, new Rect(0f, 0f, 1f, 1f)) })
            {
                Screen.SetResolution(width, 1600, true);
                var scale = new GameObject("scale").AddComponent<Camera>().gameObject.AddComponent<RatioFitter>();
                scale.Method = RatioFitter.AdjustMethod.Scale;
                var letterbox = new GameObject("rect").AddComponent<Camera>();
                letterbox.gameObject.AddComponent<RatioFitter>();
                Engine.Step();
                // 720/1600 = 0.45 is narrower than 576/1024 = 0.5625, so Scale grows the size by
                // 0.5625/0.45 = 1.25, from 5.12 to 6.4; at 1080 wide (0.675) it stays 5.12.
                Assert.Equal(size, scale.GetComponent<Camera>().orthographicSize, 3);
                // The default method letterboxes: height 0.45/0.5625 = 0.8 with 0.1 above and
                // below, while the wider screen keeps the full rect; rects are compared by their
                // text.
                Assert.Equal(rect.ToString(), letterbox.rect.ToString());
            }
        }
        finally { Screen.SetResolution(1080, 1920, true); }
    }
}
