using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the game for one test, as `dotnet run --project example` makes it, with PlayerPrefs in memory unless a file is given:
/// typed commands in, printed lines out.
/// </summary>
public sealed class Game : IDisposable
{
    readonly StringWriter log = new StringWriter();

    /// <param name="guideDone">The first-run guide has ended before (GamePrefGuidKey 1), so this start skips it.</param>
    /// <param name="prefs">More PlayerPrefs set before the start.</param>
    /// <param name="seed">Random's seed, set again once the start is up, so a test's draws don't depend on how many frames the loading took.</param>
    /// <param name="prefsFile">PlayerPrefs read from and saved to this file, as the start keeps them (memory only when null).</param>
    public Game(bool guideDone = true, Action prefs = null, int seed = 1, string prefsFile = null)
    {
        // Engine output such as sound, ad and animation lines lands in this log, so Do can return
        // it and tests can search it. Dispose points it back at Console.Out.
        Engine.Log = log;
        // Setup runs first because it picks the store, file or memory, that the PlayerPrefs writes
        // below land in.
        Launcher.Setup(prefsFile);
        // Seeding before Boot as well keeps the draws made during the start the same on every run.
        UnityEngine.Random.InitState(seed);
        // The guide key is set before the test's own prefs, so a prefs action can still override
        // it.
        if (guideDone) PlayerPrefs.SetInt("GamePrefGuidKey", 1);
        prefs?.Invoke();
        Launcher.Boot();
        UnityEngine.Random.InitState(seed);
    }

    /// <summary>Types the commands; returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        // This marks where this call's output begins. If the log already holds 40 characters, only
        // the text from index 40 on is returned.
        int start = log.GetStringBuilder().Length;
        foreach (var c in commands) Launcher.Execute(c, log);
        return log.ToString().Substring(start);
    }

    /// <summary>Everything printed since the start.</summary>
    public string Log => log.ToString();

    /// <summary>The text shown at a path (the `show` line's right side), null when not shown.</summary>
    public string Text(string path)
    {
        // The '\r' is trimmed so CRLF output still matches. A short path matches at the start of a
        // line or after a "/", so "car1" cannot match inside "xcar1".
        var line = Launcher.Show().Split('\n').Select(l => l.TrimEnd('\r'))
            .FirstOrDefault(l => l.StartsWith(path + ": ") || l.Contains("/" + path + ": "));
        // The ": " is searched for only after the path, so the text after the path's own separator
        // is returned.
        return line?.Substring(line.IndexOf(": ", line.IndexOf(path, StringComparison.Ordinal), StringComparison.Ordinal) + 2);
    }

    public T Find<T>(string path) where T : Component => Engine.Find(path)?.GetComponent<T>();

    /// <summary>Whether the object at path is shown (active in the hierarchy).</summary>
    public bool Shown(string path) => Engine.Find(path)?.activeInHierarchy == true;

    public void Dispose() => Engine.Log = Console.Out;
}
