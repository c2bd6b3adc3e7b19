/*
 * Drives the game end to end through its launcher and a test game host to check startup: what the
 * main screen shows, the first-run guide, which values survive a quit, power regeneration, the
 * settings toggles, the level field and the config tables. Each test builds a fresh `Game`,
 * seeding PlayerPrefs through a callback or a JSON prefs file before the scene loads, then sends
 * text commands and reads back labels and visibility. Tests that share a prefs file run two games
 * in turn, so the second one reads only what the first saved on quit.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The start: loading, the first-run guide, what is kept between runs, power, settings, the level field.</summary>
public class StartTests
{
    [Fact]
    public void LaunchLoadsUpToTheMainScreenWithTheConfiguredStartAndTheGameSceneBehind()
    {
        using var game = new Game();
        var screen = Launcher.Show();
        Assert.Contains("MainScence/CoinController/cur: 1.00 k", screen);
        Assert.Contains("MainScence/DiamoundController/text: 50", screen);
        Assert.Contains("MainScence/PowerManager/text: 10/10", screen);
        Assert.Contains("MainScence/mainPrice: 100", screen);
        Assert.Contains("MainScence/startLevel/Text: 当前关卡 :1", screen);
        Assert.Contains("startLine/text: START", screen);
        // A non-numeric wait and one too large to count as a time span are both refused with the
        // usage text rather than advancing the game.
        Assert.Contains("usage: ", game.Do("wait abc", "wait 1e40"));
    }

    [Fact]
    public void FirstRunsRunTheGuideWithACarAndNoDropsUntilItEnds()
    {
        // On a first run the saved coin string "5" is ignored, so coins still show the configured
        // 1.00 k.
        using (var game = new Game(guideDone: false, prefs: () => PlayerPrefs.SetString("GamePrefCoinBigIntegerKey", "5")))
        {
            Assert.True(game.Shown("GuidMgr"));
            Assert.Equal("1", game.Text("car1/levelback/Text"));
            Assert.Equal("1.00 k", game.Text("CoinController/cur"));
            // Eleven seconds is long enough that a normal run could drop a gift box onto the empty
            // second slot; the guide keeps that slot clear.
            game.Do("wait 11");
            Assert.False(game.Shown("car2/GiftBox"));
        }
        using (var game = new Game(guideDone: true))
            Assert.False(game.Shown("GuidMgr"));
    }

    [Fact]
    public void QuittingKeepsCoinsDiamondsPowerCarsAndLevelForTheNextStart()
    {
        var file = Path.GetTempFileName();
        File.WriteAllText(file, "{\"GamePrefGuidKey\": 1, \"GamePrefDiamondKey\": 12, \"GamePrefPowerKey\": 7}");
        try
        {
            // Coins start at the configured 1000: the first car costs 100 and the second 107,
            // leaving 793. The merge turns two level 1 cars into one level 2 car in slot 1.
            using (var game = new Game(prefsFile: file))
                game.Do("click buyCar", "click buyCar", "drag car2 car1", "type levelInput 9", "quit");
            using (var game = new Game(prefsFile: file))
            {
                Assert.Equal("793", game.Text("CoinController/cur"));
                Assert.Equal("12", game.Text("DiamoundController/text"));
                // Power 7 comes from the file and stays below ten, so it is shown unchanged rather
                // than refilled.
                Assert.Equal("7/10", game.Text("PowerManager/text"));
                Assert.Equal("2", game.Text("car1/levelback/Text"));
                Assert.False(game.Shown("car2/levelback"));
                Assert.Equal("当前关卡 :9", game.Text("startLevel/Text"));
            }
        }
        finally { File.Delete(file); }
    }

    [Fact]
    public void PowerBelowTenCountsDownAndComesBackOneEveryTwoMinutes()
    {
        using var game = new Game(prefs: () => PlayerPrefs.SetInt("GamePrefPowerKey", 8));
        Assert.Equal("8/10", game.Text("PowerManager/text"));
        // At 8 of 10 the two-minute timer starts: after about 30 of its 120 seconds, 90 remain,
        // shown as 01:30.
        game.Do("wait 31.5");
        Assert.Equal("01:30", game.Text("PowerManager/lastCount"));
        // 31.5 + 92 = 123.5 seconds passes the 120-second mark, so exactly one point comes back.
        game.Do("wait 92");
        Assert.Equal("9/10", game.Text("PowerManager/text"));
    }

    [Fact]
    public void SoundAndVibrationTogglesFlipTheirImagesAndAreKept()
    {
        var file = Path.GetTempFileName();
        File.WriteAllText(file, "{\"GamePrefGuidKey\": 1}");
        try
        {
            using (var game = new Game(prefsFile: file))
            {
                game.Do("click setting", "wait 0.5", "click SettingWindows/soundButton", "click SettingWindows/vibrateButton");
                Assert.True(game.Shown("SettingWindows/soundOff"));
                Assert.False(game.Shown("SettingWindows/vibrateOn"));
                // Closing settings and waiting six seconds must not log any sound output, since
                // sound was just switched off.
                Assert.DoesNotContain("sound:", game.Do("click setting/close", "wait 6"));
                game.Do("quit");
            }
            using (var game = new Game(prefsFile: file))
            {
                game.Do("click setting", "wait 0.5");
                Assert.True(game.Shown("SettingWindows/soundOff"));
                Assert.True(game.Shown("SettingWindows/vibrateOff"));
            }
        }
        finally { File.Delete(file); }
    }

    [Fact]
    public void TheLevelFieldTakesLevelsOneToHundredTwentyOnly()
    {
        using var game = new Game();
        // Text that is not a number is dropped, and 120 is the highest level accepted.
        game.Do("type levelInput abc", "type levelInput 120");
        Assert.Equal(120, Singleton<GamePref>.Instance.level);
        // 121 is above the range and 0 below it, so both leave the level at 120.
        game.Do("type levelInput 121", "type levelInput 0");
        Assert.Equal(120, Singleton<GamePref>.Instance.level);
    }

    [Fact]
    public void ConfigMgrReadsTheGeneralConfigCarsAndLevels()
    {
        using var game = new Game();
        var config = Singleton<ConfigMgr>.Instance;
        Assert.Equal("100", config.getConfigData(ConfigKey.signDay7));
        // An unknown key falls back to "default" and logs an error instead of throwing.
        Assert.Equal("default", config.getConfigData("noSuchKey"));
        Assert.Contains("error: cur key is not exist", game.Log);
        Assert.Equal(20, config.carAttributes.Count);
        Assert.Equal("300", config.carAttributes[1].priceBuyCoin);
        var level1 = config.levelDatas[0];
        // Level 1 has 11 entries, matching its count, and a score of 3.
        Assert.Equal(new[] { 1, 1, 1, 1, 4, 1, 4, 1, 5, 1, 1 }, level1.datas);
        Assert.Equal(3, level1.score);
        Assert.Equal(11, level1.count);
        Assert.Equal(120, config.levelDatas.Count);
        // Level 21 has no entries but still carries a score of 15.
        Assert.Empty(config.levelDatas[20].datas);
        Assert.Equal(15, config.levelDatas[20].score);
    }

    [Fact]
    public void GamePrefTakesTheConfigOnAFirstRunAndTheSavedValuesAfter()
    {
        // Without the guide done, saved values are replaced by the config, so the saved 3 diamonds
        // become 50.
        using (var game = new Game(guideDone: false, prefs: () => PlayerPrefs.SetInt("GamePrefDiamondKey", 3)))
            Assert.Equal(50, Singleton<GamePref>.Instance.diamond);
        using (var game = new Game(prefs: () => { PlayerPrefs.SetInt("GamePrefDiamondKey", 3); PlayerPrefs.SetString("GamePrefCoinBigIntegerKey", "123456789"); }))
        {
            Assert.Equal(3, Singleton<GamePref>.Instance.diamond);
            // 123456789 coins read as 123.456789 m, and the figure is cut rather than rounded,
            // giving 123.45 m.
            Assert.Equal("123.45 m", game.Text("CoinController/cur"));
            Assert.Equal(10, Singleton<GamePref>.Instance.power);
        }
    }
}
