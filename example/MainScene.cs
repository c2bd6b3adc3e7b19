/*
 * Registers the main screen's resources and builds its scene. RegisterResources puts the car
 * sprites and three prefabs where Resources.Load finds them. Build puts a Canvas at the root, with
 * MainScence, its controllers, the car slots, the windows and the message prefab under it. The
 * managers for achievements, signing and offline time are separate scene roots. The windows are
 * built before the achievement data and the sign manager, because both look up their windows by
 * WindowType index.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main screen: buttons, car slots, coins, diamonds, power, the windows, and the prefabs and sprites it loads.
/// </summary>
public static class MainScene
{
    public const int Slots = 12;

    /// <summary>What Resources.Load finds: car sprites and the AirDrop, ShopItem and onCombineSpark prefabs.</summary>
    public static void RegisterResources()
    {
        // Each of the 20 numbers is padded to two digits ("01" to "20") and registered once under
        // the CarL path and once under the CarG path, which gives 40 sprites.
        for (int i = 1; i <= 20; i++)
        {
            Resources.Register(CommonResources.PathCarL + i.ToString("00"), Sprite.Create(CommonResources.PathCarL + i.ToString("00")));
            Resources.Register(CommonResources.PathCarG + i.ToString("00"), Sprite.Create(CommonResources.PathCarG + i.ToString("00")));
        }
        Resources.Register("AirDrop", Engine.BuildAsset(AirDrop));
        Resources.Register("ShopItem", Engine.BuildAsset(ShopItem));
        Resources.Register("onCombineSpark", Engine.BuildAsset(CombineSpark));
    }

    static GameObject AirDrop()
    {
        var drop = Kit.Node<AirDrop>("AirDrop", null, true);
        Kit.Button("button", drop.transform);
        // Adds an event on the "TransOut" clip at time 1 that calls OnTransOutCallBack on the
        // drop.
        drop.gameObject.AddComponent<Animator>().AddEvent("TransOut", 1f, nameof(global::AirDrop.OnTransOutCallBack));
        return drop.gameObject;
    }

    static GameObject ShopItem()
    {
        var item = Kit.Node<ShopItem>("ShopItem", null, true);
        item.gameObject.AddComponent<Image>();
        // The four buy buttons are set before Fill runs, so Fill finds them already holding an
        // object and skips them. The empty label still gives each one a child "Text".
        foreach (var name in new[] { "coinBuy", "diaBuy", "videoBuy", "cantBuy" }) item.Set(name, Kit.Button(name, item.transform, ""));
        return item.Fill().gameObject;
    }

    static GameObject CombineSpark()
    {
        var spark = Kit.Node<OnCombine>("onCombineSpark", null, true).Fill();
        var animator = spark.gameObject.AddComponent<Animator>();
        // Adds two events with an empty clip name: onCombinePar at 0.1 and onCombineCallBack at
        // 0.6.
        animator.AddEvent("", 0.1f, nameof(OnCombine.onCombinePar));
        animator.AddEvent("", 0.6f, nameof(OnCombine.onCombineCallBack));
        return spark.gameObject;
    }

    public static void Build()
    {
        var canvas = Kit.Go("Canvas", null, true);
        canvas.AddComponent<Canvas>();

        // Canvas was made as a UI object, so Kit.Go gives this child a RectTransform without the
        // ui flag.
        var main = Kit.Node<MainScence>("MainScence", canvas.transform);
        main.gameObject.AddComponent<CanvasGroup>();
        main.startLevel = Kit.Button("startLevel", main.transform, "");
        main.startEndless = Kit.Button("startEndless", main.transform, "无尽模式");
        main.selectCar = Kit.Button("selectCar", main.transform);
        main.selectCar.tag = "SelectCar";
        main.archivement = Kit.Button("archivement", main.transform);
        Kit.Go("red", main.archivement.transform).SetActive(false);
        // curAirDrop is left empty. Fill then creates a child for each other serialized field that
        // is still unset, and that includes onTrash, which is tagged and given a child on the next
        // lines.
        main.Fill("curAirDrop");
        main.onTrash.tag = "Trash";
        Kit.Node<ParticleSystem>("spark", Kit.Go("car_onTrash", main.onTrash).transform);
        var level = Kit.Node<InputField>("levelInput", main.transform);
        level.onEndEdit.AddListener(main.OnEndEditLevel);

        var coin = Kit.Node<CoinController>("CoinController", main.transform).Fill();
        coin.gameObject.AddComponent<Button>();
        var dia = Kit.Node<DiamoundController>("DiamoundController", main.transform);
        dia.gameObject.AddComponent<Button>();
        Kit.Node<Text>("text", dia.transform);
        var power = Kit.Node<PowerManager>("PowerManager", main.transform).Fill();
        Kit.Button("addPower", power.transform);

        var cars = Kit.Node<CarManager>("CarManager", main.transform);
        // Slots are laid out in 3 columns at x = -240, 0, 240 and 4 rows at y = 300, 100, -100,
        // -300. For example, i = 7 gives column 1 and row 2, so "car8" sits at (0, -100).
        for (int i = 0; i < Slots; i++) Slot("car" + (i + 1), cars.transform).At(-240 + 240 * (i % 3), 300 - 200 * (i / 3));

        var guide = Kit.Node<GuidMgr>("GuidMgr", main.transform);
        guide.gameObject.AddComponent<Animation>();
        Kit.Node<Text>("tip", guide.transform).text = "新手引导";

        var windows = Kit.Node<WindowsManager>("WindowsManager", canvas.transform);
        // The windows must exist before this point, since the achievement contents and the sign
        // window below are taken from this array.
        windows.windows = MainWindows.Build(windows.transform);

        var msg = Kit.Node<OnShowMsg>("OnShowMsg", canvas.transform);
        msg.prefab = Engine.BuildAsset(() =>
        {
            var m = Kit.Node<Image>("msg", null, true);
            Kit.Node<Text>("Text", m.transform);
            return m.gameObject;
        });

        var achievements = Kit.Node<AchievementEvent>("AchievementEvent", null);
        var achievementWindow = windows.windows[(int)WindowType.ACHIEVEMENT].GetComponent<AchievementWindows>();
        // Range(1, 9) gives types 1 to 9 in achievementDatas, at index type - 1. Range(10, 7)
        // gives types 10 to 16 in achievementDatasDay, at index type - 10.
        achievements.achievementDatas = Enumerable.Range(1, 9).Select(t => MainWindows.Achievement((AchievementType)t, achievementWindow.contentAchi)).ToArray();
        achievements.achievementDatasDay = Enumerable.Range(10, 7).Select(t => MainWindows.Achievement((AchievementType)t, achievementWindow.contentDay)).ToArray();

        var sign = Kit.Node<SignManager>("SignManager", null);
        // The sign window gets its reference to the root-level SignManager here.
        windows.windows[(int)WindowType.SIGN].GetComponent<SignWindows>().signManager = sign;
        Kit.Node<OfflineManager>("OfflineManager", null);
    }

    /// <summary>A car slot: its background, car, dragged car, level, coin text and gift box.</summary>
    static GameObject Slot(string name, Transform parent)
    {
        var slot = Kit.Node<CarItem>(name, parent).gameObject;
        Kit.Node<Image>("back", slot.transform).gameObject.AddComponent<Animator>();
        Kit.Node<Image>("car", slot.transform).gameObject.AddComponent<Animator>();
        Kit.Node<Image>("carOnDrag", slot.transform);
        Kit.Node<Text>("Text", Kit.Node<Image>("levelback", slot.transform).transform);
        Kit.Node<Text>("coinAdd", slot.transform).gameObject.SetActive(false);
        Kit.Button("GiftBox", slot.transform);
        return slot;
    }
}
