/*
 * Builds the main screen's fourteen windows. Each is an inactive object named after its type, with
 * mask and bg children, the window component, and the extra parts that only some types need. Build
 * keeps the list order in the returned array. Achievement builds one task entry separately, for a
 * content transform the caller passes in.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main screen's windows, in WindowType order, each closed, with its mask, bg, close, confirm and fields.
/// </summary>
public static class MainWindows
{
    /// <summary>The windows in WindowType order, each closed, with its mask, bg, close and confirm.</summary>
    public static Transform[] Build(Transform parent)
    {
        // Position in this array is the window's index, so reordering it changes which window each
        // index opens.
        var types = new[] { typeof(SpeedRiseWindows), typeof(ShopWindows), typeof(SettingWindows), typeof(AchievementWindows),
            typeof(SignWindows), typeof(ExchangeWindows), typeof(SelectCarWindows), typeof(CoinWindows), typeof(TrashWindows),
            typeof(NewCarWindows), typeof(PowerWindows), typeof(DiamoundWindows), typeof(AirDropWindows), typeof(OfflineRewardWindows) };
        return types.Select(t => Window(t, parent).transform).ToArray();
    }

    static WindowsBase Window(Type type, Transform parent)
    {
        var go = Kit.Go(type.Name, parent);
        // Each window object is made inactive before the window component is added.
        go.SetActive(false);
        Kit.Node<Image>("mask", go.transform);
        Kit.Go("bg", go.transform);
        var window = (WindowsBase)go.AddComponent(type);
        switch (window)
        {
            case SpeedRiseWindows _:
                go.AddComponent<Animator>();
                break;
            case SettingWindows setting:
                setting.soundOnOff = new[] { Kit.Node<Image>("soundOn", go.transform), Kit.Node<Image>("soundOff", go.transform) };
                setting.vibrateOnOff = new[] { Kit.Node<Image>("vibrateOn", go.transform), Kit.Node<Image>("vibrateOff", go.transform) };
                break;
            case AchievementWindows achievement:
                achievement.daySelected = new[] { Sprite.Create("daySelected"), Sprite.Create("day") };
                achievement.achiSelected = new[] { Sprite.Create("achiSelected"), Sprite.Create("achi") };
                achievement.dayButton = Kit.Button("dayButton", go.transform, "每日任务");
                achievement.achiButton = Kit.Button("achiButton", go.transform, "成就");
                break;
            case SignWindows sign:
                var items = Kit.Go("items", go.transform);
                // Seven sign-in items, one for each of days 1 to 7, with curDay set to the day.
                sign.signItems = Enumerable.Range(1, 7).Select(day =>
                {
                    var item = Kit.Node<SignItem>("day" + day, items.transform).Fill();
                    item.curDay = day;
                    item.Lable = "第" + day + "天";
                    return item;
                }).ToArray();
                break;
            case SelectCarWindows select:
                var page = Kit.Node<PageView>("pageView", go.transform);
                page.offsetAllow = 2f;
                page.onCenterSpeed = 10f;
                page.selectCarWindows = select;
                var scroll = page.GetComponent<ScrollRect>();
                scroll.vertical = false;
                scroll.content = (RectTransform)Kit.Go("content", page.transform).transform;
                scroll.content.sizeDelta = new Vector2(22 * 320f, 300f);
                // There are 22 slots, 320 apart, at x = 100 + (i - 1) * 320: slot 0 sits at -220
                // and slot 21 at 6500. Slots 0 and 21 are spacers, and slots 1 to 20 are car01 to
                // car20, within a content width of 7040.
                for (int i = 0; i < 22; i++) Kit.Node<Image>(i == 0 || i == 21 ? "space" + i : "car" + i.ToString("00"), scroll.content).gameObject.At(100 + (i - 1) * 320, 0);
                select.content = scroll.content;
                select.tips = Kit.Node<Text>("tips", go.transform);
                select.tips.text = "合成该车辆后解锁";
                select.pageView = page;
                break;
            case ExchangeWindows exchange:
                // Three exchange offers, each a button whose label is its cost, stored under the
                // offer's name.
                foreach (var (offer, cost) in new[] { ("exchange4h", "400"), ("exchange1d", "750"), ("exchange2d", "1400") }) exchange.Set(offer, Kit.Button(offer, go.transform, cost));
                break;
            case PowerWindows power:
                power.diamoundButton = Kit.Button("diamoundButton", go.transform, "");
                break;
            case AirDropWindows airDrop:
                airDrop.diamoundButton = Kit.Button("diamoundButton", go.transform, "");
                break;
        }
        return window.Fill("signManager");
    }

    /// <summary>An achievement or daily task entry of the achievements window.</summary>
    public static AchievementData Achievement(AchievementType type, Transform content)
    {
        // Each entry's object is named after its AchievementType value.
        var data = Kit.Node<AchievementData>(type.ToString(), content);
        data.type = type;
        data.rewardTypeCoin = Kit.Go("rewardTypeCoin", data.transform).transform;
        data.rewardTypeDia = Kit.Go("rewardTypeDia", data.transform).transform;
        data.rewardTextCoin = Kit.Node<Text>("rewardTextCoin", data.rewardTypeCoin);
        data.rewardTextDia = Kit.Node<Text>("rewardTextDia", data.rewardTypeDia);
        data.claim = Kit.Button("claim", data.transform, "领取");
        // Fill runs before completeText is used, and its text is set right away.
        data.Fill("item").completeText.text = "已达成";
        var progress = Kit.Go("progress", data.transform);
        Kit.Node<Image>("slider", progress.transform);
        Kit.Node<Text>("Text", progress.transform);
        return data;
    }
}
