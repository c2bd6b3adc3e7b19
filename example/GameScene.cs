/*
 * Builds the race scene in code. DefineLayers names five layers from slot 8 up and sets which
 * pairs collide; Build needs it to run first, because the car prefab looks up the "Car" layer by
 * name. Build then lays out the scene in dependency order: the pool, filled by the prefab builders
 * at the bottom, then the camera rig, start line and car factory, then the canvas panels, which
 * are handed to RacingManager and GameManager. Settings and EndPanels supply GameManager's data
 * and its end-of-game panels, and Progress and Label are shared helpers.
 */
using System.Collections.Generic;
using System.Linq;
using GarnoNo;
using GarnoNo.RubyFlow;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game scene: the race's managers, the camera rig, the start line, the game's canvas with its panels, and the
/// pool with the car, road and effect prefabs.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// The layers the code names and their matrix. The car is on "Car", after a back turn's crossing on "OverCar",
    /// dead on "DeathCar" (which meets nothing); roads' own objects, with their enter colliders, are on "Road" or
    /// "OverRoad" as RoadCreator sets them, and a car meets only the roads of its level, so it doesn't enter a road
    /// it drives over. Walls stay on Default, which both car levels meet: the code never moves a wall to another
    /// layer, and the only place where the two levels overlap among the roads kept is a back turn's own crossing,
    /// where the entry's and the exit's walls have gaps (see Roads.BackTurn).
    /// </summary>
    public static void DefineLayers()
    {
        // Five names in slots 8 to 12: Car is 8, OverCar 9, DeathCar 10, Road 11 and OverRoad 12.
        string[] layers = { "Car", "OverCar", "DeathCar", "Road", "OverRoad" };
        for (int i = 0; i < layers.Length; i++) LayerMask.Define(8 + i, layers[i]);
        // A car on the lower level passes through upper roads, so it never enters a road it drives
        // under.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Car"), LayerMask.NameToLayer("OverRoad"));
        // The mirror rule: a car on the upper level passes through lower roads.
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("OverCar"), LayerMask.NameToLayer("Road"));
        // Covers all 32 layers, so a dead car collides with nothing, its own layer included.
        for (int i = 0; i < 32; i++) Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("DeathCar"), i);
    }

    public static void Build()
    {
        // The cleaner is created before the pooler it works with.
        Kit.Node<ObjectPoolerCleaner>("ObjectPoolerCleaner", null);
        // Every item may grow past its count (ShouldExpand). Only the car gets an explicit "Car"
        // key; each other item falls back to its pooled object's name.
        Kit.Node<ObjectPooler>("ObjectPooler", null).ItemsToPool = new List<ObjectPoolItem>
        {
            Item(Car, 2, "Car"), Item(Roads.Straight, 25), Item(Roads.Turn, 6), Item(Roads.FullTurn, 4), Item(Roads.BackTurn, 3),
            Item(Roads.Scaler, 2), Item(Roads.ScalerNormal, 2), Item(Roads.Finish, 1), Item(PinJoint, 2), Item(WheelTrail, 8),
            Item(RubyItem, 6), Item(Ruby, 10), Item(DriftingPoint, 2),
        };

        // The rig starts 2 up and 10 back. The camera and speed particle are its children, so they
        // move with it.
        var follow = Kit.Node<Camera2DFollow>("camera2DFollow", null);
        follow.transform.position = new Vector3(0f, 2f, -10f);
        var camera = Kit.Node<Camera>("currentCamera", follow.transform);
        camera.tag = "MainCamera";
        // An orthographic size of 8.5 shows 17 world units of height.
        camera.orthographicSize = 8.5f;
        var background = camera.gameObject.AddComponent<BackgroundHandler>();
        var shake = camera.gameObject.AddComponent<Shake>();
        camera.gameObject.AddComponent<RatioFitter>();
        var speedParticle = Kit.Node<ParticleSystem>("speedParticle", follow.transform).gameObject.AddComponent<SpeedParticle>();
        // This handler gets the camera, speed particle and background, and is later handed to
        // RacingManager and to GameManager as cameraZoom.
        var levelUI = Kit.Node<LevelChangerUIHandler>("cameraZoom", null)
            .Set("currentCamera", camera).Set("speedParticle", speedParticle).Set("camBackground", background);

        // The start line sits 0.5 below the origin. Its trigger is 2.5 wide to match the road
        // width, and 0.2 deep.
        var startLine = Kit.Node<StartLine>("startLine", null).Set("cameraFollow", follow).Fill();
        startLine.gameObject.At(0f, -0.5f);
        ((TextMeshPro)Kit.Get(startLine, "text")).text = "START";
        var line = startLine.gameObject.AddComponent<BoxCollider2D>();
        line.size = new Vector2(2.5f, 0.2f);
        line.isTrigger = true;

        var roadCreator = Kit.Node<RoadCreator>("roadCreator", null);
        // The car factory has exactly one driver, the player input, and its car starting point is
        // placed 2 below the factory itself.
        var factory = Kit.Node<CarFactory>("CarFactory", null).Set("camera2DFollow", follow)
            .Set("drivers", new BaseControlInput[] { ScriptableObject.CreateInstance<PlayerControlInput>() }).Fill();
        ((Transform)Kit.Get(factory, "carStartingPoint")).localPosition = new Vector3(0f, -2f, 0f);
        Kit.Node<CarUserDataManager>("CarUserDataManager", null);

        var canvas = Kit.Go("GameCanvas", null, true);
        canvas.AddComponent<Canvas>();
        // The same perfect text is given to RacingManager on the next line.
        var perfectText = Kit.Node<Text>("perfectText", canvas.transform).gameObject.AddComponent<PerfectText>();
        Kit.Node<RacingManager>("RacingManager", null).Set("roadCreator", roadCreator).Set("levelUIHandler", levelUI).Set("perfectText", perfectText);

        // The start button's click goes straight to onGameStart.OnClickStart, and the count text
        // starts hidden with no text.
        var onGameStart = Kit.Node<OnGameStart>("onGameStart", canvas.transform).Set("startLine", startLine);
        onGameStart.countText = Label("countText", onGameStart.transform, "", false);
        Kit.Button("start", onGameStart.transform).onClick.AddListener(onGameStart.OnClickStart);

        var tutorial = Kit.Node<Tutorial>("tutorial", canvas.transform);
        // The tutorial is invisible at alpha 0, and each of its three step panels starts inactive.
        tutorial.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
        foreach (var (field, text) in new[] { ("tapAndHold", "Tap and hold"), ("hold", "Hold"), ("release", "Release") })
        {
            var panel = Kit.Go(field, tutorial.transform);
            Label("text", panel.transform, text);
            panel.SetActive(false);
            // Each panel is stored under the field named by its tuple, so the names must match
            // Tutorial's fields.
            tutorial.Set(field, panel);
        }

        var levelProgress = Progress("levelProgress", canvas.transform);
        var comments = Kit.Node<ThrowCommentHandler>("ThrowCommentHandler", canvas.transform);
        // Both thrown comments start hidden, with placeholder text.
        comments.Set("perfectText", Label("perfectText", comments.transform, "Perfect", false)).Set("tips_10level", Label("tips_10level", comments.transform, "Tip", false));
        var tapToStart = Kit.Node<TapToStart>("TapToStart", canvas.transform);
        tapToStart.Set("text", Label("text", tapToStart.transform, "Tap to start"));
        // Includes inactive children when searching, then hides the restart text until it is
        // needed.
        var restartText = Kit.Node<TapToRestart>("TapToRestart", canvas.transform).Fill().GetComponentInChildren<TextMeshProUGUI>(true);
        restartText.text = "Tap to restart";
        restartText.gameObject.SetActive(false);

        var gameManager = Kit.Node<GameManager>("GameManager", null);
        gameManager.GameSettings = Settings();
        // Each pair is a score threshold and its coin multiplier. In this table the multiplier is
        // always the score divided by 10, for example 40 gives 4.
        gameManager.gameRewards = new[] { (10, 1), (20, 2), (40, 4), (70, 7), (100, 10) }
            .Select(r => new gameReward { rewardScores = r.Item1, rewardCoinMuls = r.Item2 }).ToList();
        gameManager.levelProgress = levelProgress;
        gameManager.diamoundText = Label("diamoundText", canvas.transform, "+1", false);
        gameManager.propTipsText = Label("propTipsText", canvas.transform, "", false);
        gameManager.cameraZoom = levelUI;
        // The continue panel is read back from the end panel, so GameManager and EndGameScript
        // hold the same instance.
        var endGame = EndPanels(canvas.transform);
        gameManager.Set("endGamePanel", endGame).Set("tutorial", tutorial).Set("continuePanel", Kit.Get(endGame, "continuePanel"))
            .Set("resumeCountdownText", Label("resumeCountdownText", canvas.transform, "", false)).Set("onGameStart", onGameStart).Set("shake", shake);

        // The ruby flow canvas is sized to the screen before Fill runs.
        var rubyFlow = Kit.Node<RubyFlowHandler>("RubyFlowHandler", null, true);
        rubyFlow.gameObject.AddComponent<Canvas>();
        ((RectTransform)rubyFlow.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        rubyFlow.Fill();
    }

    static GameSettings Settings()
    {
        var settings = ScriptableObject.CreateInstance<GameSettings>();
        settings.TireTrailMin = new Color(0.2f, 0.2f, 0.2f, 0.6f);
        settings.TireTrailMax = new Color(1f, 0.85f, 0.2f, 0.8f);
        settings.CarTrailMin = 0.2f;
        settings.PerfectDistanceThreshold = 0.5f;
        // Five road levels start at points 0, 10, 25, 45 and 70, each with its own background
        // colour and white text.
        settings.RoadLevelColors.List = new[]
        {
            (new Color(0.16f, 0.5f, 0.73f), 0), (new Color(0.56f, 0.27f, 0.68f), 10), (new Color(0.15f, 0.68f, 0.38f), 25),
            (new Color(0.9f, 0.49f, 0.13f), 45), (new Color(0.75f, 0.22f, 0.17f), 70),
        }.Select(l => new RoadLevelDetails { BackgroundColor = l.Item1, TextColor = Color.white, PointToChange = l.Item2 }).ToList();
        return settings;
    }

    /// <summary>The end panels the GameManager opens, inactive until then, their buttons wired as the scene wires them.</summary>
    static EndGameScript EndPanels(Transform canvas)
    {
        // EndGameScript owns three child panels: continue, endless over and level over. Each one,
        // and the parent, is left inactive.
        var endGame = Kit.Node<EndGameScript>("endGamePanel", canvas);

        var continuePanel = Kit.Node<ContinuePanel>("continuePanel", endGame.transform);
        continuePanel.endGameScript = endGame;
        continuePanel.confirmButton = Kit.Button("confirmButton", continuePanel.transform, "继续");
        // "No thanks" is a Text with a Button added, not a Kit.Button.
        continuePanel.noThanksButton = Kit.Node<Text>("noThanksButton", continuePanel.transform).gameObject.AddComponent<Button>();
        continuePanel.endLessLeft = Label("endLessLeft", Kit.Go("endLess", continuePanel.transform).transform, "");
        continuePanel.levelLeft = Label("levelLeft", Kit.Go("level", continuePanel.transform).transform, "");
        // The continue panel gets its own progress bar, separate from the canvas one.
        continuePanel.levelProgress = Progress("levelProgress", continuePanel.transform);
        continuePanel.gameObject.SetActive(false);

        var endless = Kit.Node<OnEndlessOver>("endlessOverPanel", endGame.transform).Fill();
        Kit.Button("home", endless.transform, "首页").onClick.AddListener(endless.OnClickHome);
        Kit.Button("retry", endless.transform, "重试").onClick.AddListener(endless.OnClickRetry);
        endless.gameObject.SetActive(false);

        var level = Kit.Node<OnLevelOver>("levelOverPanel", endGame.transform);
        // The win and defeat panels share a layout: three texts stored on OnLevelOver under the
        // listed field names, and home, retry and x3 buttons wired to the same handlers.
        foreach (var (panel, texts) in new[] { ("winPanel", new[] { "winReward", "claimedDiamoundWin", "wlevelIndex" }),
                                                ("defeatPanel", new[] { "defeatReward", "claimedDiamoundlose", "dlevelIndex" }) })
        {
            var p = Kit.Go(panel, level.transform);
            level.Set(panel, p.transform);
            foreach (var t in texts) level.Set(t, Label(t, p.transform, ""));
            Kit.Button("home", p.transform, "首页").onClick.AddListener(level.OnClickHome);
            Kit.Button("retry", p.transform, "重试").onClick.AddListener(level.OnClickRetry);
            Kit.Button("x3", p.transform, "x3").onClick.AddListener(level.OnClickCollectX3);
            p.SetActive(false);
        }
        level.gameObject.SetActive(false);

        // Each sub-panel is wired into endGame by field name before the whole panel is hidden.
        endGame.Set("continuePanel", continuePanel).Set("endlessOverPanel", endless).Set("levelOverPanel", level);
        endGame.gameObject.SetActive(false);
        return endGame;
    }

    /// <summary>
    /// Used twice, for the canvas and the continue panel. The start and end car markers are placed
    /// 400 apart, at x = -200 and x = 200.
    /// </summary>
    static LevelProgress Progress(string name, Transform parent)
    {
        var progress = Kit.Node<LevelProgress>(name, parent).Fill();
        progress.carStart.gameObject.At(-200f, 0f);
        progress.carEnd.gameObject.At(200f, 0f);
        return progress;
    }

    /// <summary>
    /// A label is active unless active is passed as false, which most in-game popups pass.
    /// </summary>
    static Text Label(string name, Transform parent, string text, bool active = true)
    {
        var label = Kit.Node<Text>(name, parent, true);
        label.text = text;
        label.gameObject.SetActive(active);
        return label;
    }

    /// <summary>
    /// Builds one prefab instance through its builder and pools its PoolableObject. The key falls
    /// back to that object's name.
    /// </summary>
    static ObjectPoolItem Item(System.Func<GameObject> prefab, int amount, string key = null)
    {
        var pooled = Engine.BuildAsset(prefab).GetComponent<PoolableObject>();
        return new ObjectPoolItem { ObjectToPool = pooled, AmountToPool = amount, Key = key ?? pooled.name, ShouldExpand = true };
    }

    /// <summary>The car: its sprite, collider and body, the rope, shadow, wheels, trail and effects Car reads.</summary>
    static GameObject Car()
    {
        // The car goes on the "Car" layer, so it starts on the lower road level. Its box is 0.8 by
        // 1.4, narrower than the 2.5 road.
        var car = Kit.Node<Car>("Car", null);
        car.tag = "Car";
        car.gameObject.layer = LayerMask.NameToLayer("Car");
        car.gameObject.AddComponent<SpriteRenderer>();
        car.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.4f);
        car.gameObject.AddComponent<Rigidbody2D>();
        car.Set("rope", Kit.Node<SpriteRenderer>("rope", car.transform).gameObject.AddComponent<Rope>().Fill());
        // Four fire effects, each a particle system with a sparks child, stored on the car under
        // its own name.
        foreach (var fire in new[] { "perfectDiftFireLeft", "perfectDiftFireRight", "TranslationFireLeft", "TranslationFireRight" })
        {
            var system = Kit.Node<ParticleSystem>(fire, car.transform);
            Kit.Node<ParticleSystem>("sparks", system.transform);
            car.Set(fire, system);
        }
        // Fill runs after the rope and fires are set, and the wheel positions are read from the
        // car only afterwards.
        car.Fill();
        ((Transform)Kit.Get(car, "leftWheelPosition")).localPosition = new Vector3(-0.35f, -0.5f, 0f);
        ((Transform)Kit.Get(car, "rightWeelPosition")).localPosition = new Vector3(0.35f, -0.5f, 0f);
        // Runs after Fill, so every renderer under the car, inactive ones included, draws on the
        // "Car" sorting layer.
        foreach (var renderer in car.GetComponentsInChildren<Renderer>(true)) renderer.sortingLayerName = "Car";
        return car.gameObject;
    }

    static GameObject PinJoint()
    {
        var joint = Kit.Node<PinJoint>("PinJoint", null);
        joint.gameObject.AddComponent<HingeJoint2D>();
        return joint.gameObject;
    }

    static GameObject WheelTrail()
    {
        var trail = Kit.Node<TrailRenderer>("WheelTrail", null);
        trail.gameObject.AddComponent<WheelTrail>().Set("trail", trail);
        return trail.gameObject;
    }

    static GameObject RubyItem()
    {
        var ruby = Kit.Node<RubyItem>("RubyItem", null).Fill();
        ruby.gameObject.AddComponent<Animator>();
        // The ruby item's circle is a trigger, so a car collects it without a physical hit.
        ruby.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        return ruby.gameObject;
    }

    static GameObject Ruby()
    {
        var ruby = Kit.Node<Ruby>("Ruby", null, true);
        ruby.gameObject.AddComponent<Image>();
        return ruby.gameObject;
    }

    static GameObject DriftingPoint() => Kit.Node<DriftingPoint>("DriftingPoint", null).Fill().gameObject;
}
