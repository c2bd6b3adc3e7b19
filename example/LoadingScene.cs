/*
 * Builds the loading scene: five managers flagged DontDes and a canvas holding OnSceneLoad.
 * ConfigMgr gets three XML texts read from a Config folder under the app's base directory.
 * SoundMgr gets clips built from names, in enum order for the two enum-indexed arrays.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The loading scene: the loading texts and the singletons that outlive scene loads.
/// </summary>
public static class LoadingScene
{
    public static void Build()
    {
        var pref = Kit.Node<GamePref>("GamePref", null);
        pref.DontDes = true;
        pref.DefaultMaxCarLevel = 20;
        pref.alreadyConfigLevel = 20;

        var config = Kit.Node<ConfigMgr>("ConfigMgr", null);
        config.DontDes = true;
        config.Set("carAttribute", Config("CarAttribute.xml"))
              .Set("config", Config("ConfigData.xml"))
              .Set("levelData", Config("LevelConfig.xml"));

        var sound = Kit.Node<SoundMgr>("SoundMgr", null).Fill();
        sound.DontDes = true;
        sound.bg.loop = true;
        // Clips are built from the enum's names in declaration order, so a SoundType or AudioTypes
        // value matches its clip's index.
        sound.audioClips = Clips(Enum.GetNames(typeof(SoundType)));
        sound.audioClipsGame = Clips(Enum.GetNames(typeof(AudioTypes)));
        // Nine tire clips, named Tire1 through Tire9.
        sound.audioClipsTire = Clips(Enumerable.Range(1, 9).Select(i => "Tire" + i).ToArray());
        sound.mainbg = AudioClip.Create("mainbg");
        sound.gamebg = AudioClip.Create("gamebg");

        var sdk = Kit.Node<SDKManager>("SDKManager", null);
        sdk.DontDes = true;
        sdk.channel = "default";

        Kit.Node<LoadingMgr>("LoadingMgr", null).DontDes = true;

        var canvas = Kit.Go("Canvas", null, true);
        Kit.Node<OnSceneLoad>("OnSceneLoad", canvas.transform, true).Fill();
    }

    /// <summary>
    /// The file is read at build time, so a missing file throws from File.ReadAllText and stops
    /// Build.
    /// </summary>
    static TextAsset Config(string file) => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Config", file)));

    static AudioClip[] Clips(string[] names) => names.Select(n => AudioClip.Create(n)).ToArray();
}
