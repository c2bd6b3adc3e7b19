using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The Unity player's part: registers the scenes, resources and layers, loads the loading scene, runs frames
/// and turns typed lines into touches.
/// </summary>
public static class Launcher
{
    /// <summary>Where the start keeps the PlayerPrefs between runs.</summary>
    public const string PrefsFile = "playerprefs.json";

    /// <summary>A fresh player: scenes, resources and layers registered, PlayerPrefs read from prefsPath (memory only when null).</summary>
    public static void Setup(string prefsPath)
    {
        Engine.Reset();
        if (prefsPath != null) PlayerPrefs.Load(prefsPath);
        Engine.RegisterScene("LoadingScene", LoadingScene.Build);
        Engine.RegisterScene("MainScene", MainScene.Build);
        Engine.RegisterScene("GameScene", GameScene.Build);
        MainScene.RegisterResources();
        GameScene.DefineLayers();
    }

    /// <summary>Loads the loading scene and runs frames until it has brought up the main screen and the game scene,
    /// and the windows that opened at launch have started.</summary>
    public static void Boot(TextWriter progress = null)
    {
        bool gameLoaded = false;
        // Engine.Reset clears sceneLoaded, so this handler lasts until the next Setup. The flag
        // records the load whenever it happens, whichever frame that is.
        SceneManager.sceneLoaded += (scene, mode) => gameLoaded |= scene.name == "GameScene";
        Engine.Launch();
        string shown = null, printed = null;
        OnSceneLoad loading = null;
        // 60 * 30 frames is 30 s at 60 frames a second; after that the loop ends without a
        // message.
        for (int frame = 0; frame < 60 * 30; frame++)
        {
            // The last one found is kept after its scene is gone, so its final text can still be
            // printed after the loop.
            loading = UnityEngine.Object.FindObjectOfType<OnSceneLoad>() ?? loading;
            if (loading != null && progress != null && loading.loadingDetail.text != shown)
            {
                shown = loading.loadingDetail.text;
                // An empty detail is not printed. printed remembers the last line written, so the
                // same line is not written again after the loop.
                if (shown != "") progress.WriteLine(printed = loading.loadingSlider.text + " " + shown);
            }
            Engine.Step();
            // Checked after the step, so the frame that finishes the loading still runs.
            if (SceneManager.GetActiveScene().name == "MainScene" && gameLoaded) break;
        }
        var last = loading is null ? null : loading.loadingSlider.text + " " + loading.loadingDetail.text;
        if (last != null && progress != null && last != printed) progress.WriteLine(last);
        // a window shown from a Start starts on the frame after
        Engine.Step();
        Engine.Step();
    }

    /// <summary>Carries out one typed command; false once it was quit.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        // At most three parts, so the text of "type PATH TEXT" keeps its spaces: "type a/b hi
        // there" gives "type", "a/b" and "hi there".
        var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        // A missing argument throws an ArgumentException, which the catch below prints as the
        // usage line.
        string Arg(int i) => parts.Length > i ? parts[i] : throw new ArgumentException("usage: " + Usage);
        try
        {
            switch (parts[0])
            {
                case "click": Click(Arg(1), output); break;
                case "drag": Drag(Arg(1), Arg(2), output); break;
                case "type": Type(Arg(1), parts.Length > 2 ? parts[2] : ""); break;
                case "hold": Input.SetTouch(true); Engine.Step(); break;
                case "release": Input.SetTouch(false); Engine.Step(); break;
                // Case is ignored. An unknown key name throws an ArgumentException, which is
                // caught below.
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), Arg(1), true)); Engine.Step(); break;
                // InvariantCulture reads "0.5" the same on every machine. NaN and infinities are
                // refused, and Run still makes one frame for 0 or a negative number.
                case "wait": Engine.Run(float.TryParse(Arg(1), System.Globalization.CultureInfo.InvariantCulture, out var seconds) && float.IsFinite(seconds) ? seconds : throw new ArgumentException("usage: " + Usage)); break;
                case "show": output.Write(Show()); break;
                case "pause": Engine.ApplicationFocus(false); Engine.Step(); break;
                case "resume": Engine.ApplicationFocus(true); Engine.Step(); break;
                case "quit": Engine.Quit(); return false;
                default: output.WriteLine("unknown command: " + parts[0] + " (" + Usage + ")"); break;
            }
        }
        catch (ArgumentException e) { output.WriteLine(e.Message); }
        return true;
    }

    const string Usage = "click PATH | drag FROM TO | type PATH TEXT | hold | release | key K | wait SECONDS | show | pause | resume | quit";

    /// <summary>The screen: each active Text and TextMeshPro as `path: text`, in hierarchy order.</summary>
    public static string Show()
    {
        var screen = new StringWriter();
        foreach (var t in Engine.Roots().SelectMany(r => Engine.Descendants(r.transform)))
        {
            if (!t.gameObject.activeInHierarchy) continue;
            var text = t.GetComponent<Text>()?.text ?? t.GetComponent<TMP_Text>()?.text;
            // Newlines are escaped, so each text stays on one output line.
            if (text != null) screen.WriteLine(Engine.PathOf(t) + ": " + text.Replace("\n", "\\n"));
        }
        return screen.ToString();
    }

    static GameObject Find(string path) => Engine.Find(path) ?? throw new ArgumentException("nothing at " + path);

    static void Click(string path, TextWriter output)
    {
        var button = Find(path).GetComponent<Button>() ?? throw new ArgumentException("no button at " + path);
        // A button that can't be pressed is reported rather than thrown, so the session goes on.
        if (!button.gameObject.activeInHierarchy || !button.IsInteractable()) { output.WriteLine("can't click " + path + ": " + (button.gameObject.activeInHierarchy ? "not interactable" : "not shown")); return; }
        Handle(button.onClick.Invoke);
        Engine.Step();
    }

    static void Drag(string from, string to, TextWriter output)
    {
        var source = Find(from);
        // "-" drops on nothing: the raycast hits no object, the end is the start and the delta is
        // zero.
        var target = to == "-" ? null : Find(to);
        var start = (Vector2)source.transform.position;
        var end = target != null ? (Vector2)target.transform.position : start;
        // OnEndDrag handlers read the drop target from pointerCurrentRaycast.
        var data = new PointerEventData { position = start, pointerCurrentRaycast = new RaycastResult { gameObject = target } };
        var begin = Handlers<IBeginDragHandler>(source);
        var drag = Handlers<IDragHandler>(source);
        var endDrag = Handlers<IEndDragHandler>(source);
        if (begin.Length + drag.Length + endDrag.Length == 0) { output.WriteLine("nothing to drag at " + from); return; }
        foreach (var h in begin) Handle(() => h.OnBeginDrag(data));
        // Each drag phase gets its own frame, so the game's Update runs between them.
        Engine.Step();
        data.delta = end - start;
        data.position = end;
        foreach (var h in drag) Handle(() => h.OnDrag(data));
        Engine.Step();
        foreach (var h in endDrag) Handle(() => h.OnEndDrag(data));
        Engine.Step();
    }

    /// <summary>Calls a game handler as the event system does: an exception it throws is logged and input goes on.</summary>
    static void Handle(Action handler)
    {
        try { handler(); }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>The handlers on the object or its nearest parent that has one, as the event system finds them.</summary>
    static T[] Handlers<T>(GameObject go) where T : class
    {
        // Only the nearest object that has any handler counts; handlers on parents further up are
        // not called.
        for (var t = go.transform; t != null; t = t.parent)
        {
            var found = t.GetComponents<Component>().OfType<T>().ToArray();
            if (found.Length > 0) return found;
        }
        return new T[0];
    }

    static void Type(string path, string text)
    {
        var field = Find(path).GetComponent<InputField>() ?? throw new ArgumentException("no input field at " + path);
        // The text is set before onEndEdit, so listeners see the same value in the field and in
        // the argument.
        field.text = text;
        Handle(() => field.onEndEdit.Invoke(text));
        Engine.Step();
    }
}
