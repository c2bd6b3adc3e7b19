// Stand-in for the Unity engine's player loop: scenes, object lifecycle, messages, coroutines, Invoke, the frame.
// Not a Unity API: the start (example/) and the tests drive the game through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        internal string name;
        internal int buildIndex;
        internal Scene handle;
        internal readonly List<GameObject> roots = new List<GameObject>();
    }

    public static class Engine
    {
        sealed class SceneOp
        {
            internal string name; internal int index = -1; internal LoadSceneMode mode; internal bool unload;
            internal AsyncOperation asyncOperation;
        }
        sealed class InvokeEntry { internal MonoBehaviour owner; internal string method; internal float at, repeat; internal bool cancelled; }

        static readonly List<(string name, Action build)> sceneBuilders = new List<(string, Action)>();
        static readonly List<SceneData> scenes = new List<SceneData>();
        static SceneData dontDestroy;
        static SceneData activeScene;
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<SceneOp> sceneOps = new List<SceneOp>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, Component> findCache = new Dictionary<Type, Component>();
        static int version, findCacheVersion = -1, buildDepth;
        static SceneData buildTarget;
        static float fixedAccumulator;

        /// <summary>Where Debug.Log and the sound lines go.</summary>
        public static TextWriter Log { get; set; } = Console.Out;
        /// <summary>Called at the end of each fixed step (physics).</summary>
        internal static event Action<float> FixedStepped;
        /// <summary>Called each frame after the scripts' Update (tweens, Animator events).</summary>
        internal static event Action FrameUpdated;
        internal static event Action Resetting;

        #region set-up (what the Unity player does before and around the game)
        /// <summary>Registers a scene by name; its build index is the order of registration. The builder creates its objects.</summary>
        public static void RegisterScene(string name, Action build) => sceneBuilders.Add((name, build));

        /// <summary>Builds objects that belong to no scene (prefabs and other assets): they get no messages until instantiated.</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            var saved = buildTarget;
            buildTarget = null; buildDepth++;
            try { return build(); }
            finally { buildDepth--; buildTarget = saved; }
        }

        /// <summary>Loads the first registered scene, as the player does at launch.</summary>
        public static void Launch() => LoadNow(new SceneOp { index = 0, mode = LoadSceneMode.Single });

        /// <summary>Forgets every scene, object, clock, input, preference and registration: a fresh player.</summary>
        public static void Reset()
        {
            foreach (var sd in LoadedScenes().ToList()) foreach (var root in sd.roots) MarkDestroyed(root);
            sceneBuilders.Clear(); scenes.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
            destroyQueue.Clear(); sceneOps.Clear(); findCache.Clear();
            dontDestroy = null; activeScene = null; buildDepth = 0; buildTarget = null; fixedAccumulator = 0f;
            version++;
            Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); Resources.Reset(); LayerMask.Reset(); Physics2D.Reset();
            SceneManager.sceneLoaded = null;
            Resetting?.Invoke();
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
        }

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Step()
        {
            Time.BeginFrame();
            float fdt = Time.fixedDeltaTime;
            fixedAccumulator += Time.deltaTime;
            while (fdt > 0f && fixedAccumulator >= fdt - 1e-6f)
            {
                fixedAccumulator -= fdt;
                Time.BeginFixed();
                CallStarts();
                CallAll("FixedUpdate");
                FixedStepped?.Invoke(fdt);
                Time.EndFixed();
                fdt = Time.fixedDeltaTime;
            }
            CallStarts();
            CallAll("Update");
            RunCoroutines(false);
            RunInvokes();
            FrameUpdated?.Invoke();
            CallAll("LateUpdate");
            EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>Runs frames of 1/60 s for that many seconds (at least one frame).</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds * 60f));
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>OnApplicationFocus(focus) to every active script.</summary>
        public static void ApplicationFocus(bool focus) => Broadcast("OnApplicationFocus", focus);

        /// <summary>Quitting: focus lost, every scene destroyed, preferences saved.</summary>
        public static void Quit()
        {
            // No OnApplicationQuit message is sent here. Unity sends it to scripts before
            // quitting, so quit handlers in game scripts never run under this method.
            ApplicationFocus(false);
            foreach (var sd in scenes.ToList()) UnloadNow(sd);
            if (dontDestroy != null) foreach (var go in dontDestroy.roots.ToList()) DestroyNow(go);
            PlayerPrefs.Save();
        }

        /// <summary>The GameObject at a path of names joined by '/' from a scene root (inactive ones included);
        /// when no root has the first name, the path may start at any object of that name; of several objects at the
        /// path (clones share a name) the first shown one, else the first in hierarchy order.</summary>
        public static GameObject Find(string path)
        {
            var parts = path.Split('/');
            var found = Roots().Select(r => r.transform).Where(t => t.name == parts[0]).ToList();
            if (found.Count == 0) found = Roots().SelectMany(r => Descendants(r.transform)).Where(t => t.name == parts[0]).ToList();
            foreach (var part in parts.Skip(1)) found = found.SelectMany(t => t.children).Where(c => c.name == part).ToList();
            return (found.FirstOrDefault(t => t.gameObject.activeInHierarchy) ?? found.FirstOrDefault())?.gameObject;
        }

        /// <summary>A transform and everything under it, in hierarchy order.</summary>
        public static IEnumerable<Transform> Descendants(Transform t)
        {
            yield return t;
            foreach (var child in t.children.ToList()) foreach (var d in Descendants(child)) yield return d;
        }

        /// <summary>Names from the scene root down to the object, joined by '/'.</summary>
        public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        /// <summary>The root objects of every loaded scene, in load order (the DontDestroyOnLoad ones last).</summary>
        public static IEnumerable<GameObject> Roots() => LoadedScenes().SelectMany(sd => sd.roots.ToList()).Where(g => !g.destroyed);
        #endregion

        #region scenes
        internal static bool Building => buildDepth > 0;
        internal static SceneData TargetScene => buildDepth > 0 ? buildTarget : ActiveSceneData;
        internal static SceneData ActiveSceneData => activeScene ?? scenes.FirstOrDefault();
        internal static IEnumerable<SceneData> LoadedScenes() { foreach (var s in scenes.ToList()) yield return s; if (dontDestroy != null) yield return dontDestroy; }
        internal static Scene ActiveScene => ActiveSceneData?.handle ?? default;

        internal static AsyncOperation QueueLoad(string name, int index, LoadSceneMode mode, bool async)
        {
            var op = new SceneOp { name = name, index = index, mode = mode, asyncOperation = async ? new AsyncOperation() : null };
            sceneOps.Add(op);
            return op.asyncOperation;
        }
        internal static AsyncOperation QueueUnload(string name)
        {
            var op = new SceneOp { name = name, unload = true, asyncOperation = new AsyncOperation() };
            op.asyncOperation.progressValue = 0.9f;
            sceneOps.Add(op);
            return op.asyncOperation;
        }

        static void ProcessSceneOps()
        {
            // Async load progress rises by a fixed 0.3 at each end of frame, capped at 0.9, unlike
            // Unity, where it follows the real loading work. A load queued before a frame's end
            // therefore reads 0.3, then 0.6, then 0.9, and activates at the third end of frame if
            // allowSceneActivation is set.
            foreach (var pending in sceneOps) if (pending.asyncOperation != null && !pending.unload) pending.asyncOperation.progressValue = Math.Min(0.9f, pending.asyncOperation.progressValue + 0.3f);
            while (sceneOps.Count > 0)
            {
                var next = sceneOps[0];
                if (next.asyncOperation != null && !next.unload && (next.asyncOperation.progressValue < 0.9f || !next.asyncOperation.allowSceneActivation)) break;
                sceneOps.RemoveAt(0);
                if (next.unload)
                {
                    var sd = scenes.FirstOrDefault(s => s.name == next.name);
                    if (sd != null) UnloadNow(sd);
                    else Debug.LogError("Scene to unload is invalid: " + next.name);
                }
                else LoadNow(next);
                if (next.asyncOperation != null) next.asyncOperation.progressValue = 1f;
            }
        }

        static void LoadNow(SceneOp op)
        {
            int index = op.index >= 0 ? op.index : sceneBuilders.FindIndex(b => b.name == op.name);
            if (index < 0 || index >= sceneBuilders.Count) { Debug.LogError("Scene '" + op.name + "' couldn't be loaded: it is not registered"); return; }
            if (op.mode == LoadSceneMode.Single) foreach (var old in scenes.ToList()) UnloadNow(old);
            var sd = new SceneData { name = sceneBuilders[index].name, buildIndex = index };
            sd.handle = new Scene(sd);
            scenes.Add(sd);
            if (op.mode == LoadSceneMode.Single || activeScene == null) activeScene = sd;
            var saved = buildTarget;
            buildTarget = sd; buildDepth++;
            try { sceneBuilders[index].build(); }
            finally { buildDepth--; buildTarget = saved; }
            version++;
            foreach (var root in sd.roots.ToList()) Activate(root);
            SceneManager.sceneLoaded?.Invoke(sd.handle, op.mode);
        }

        static void UnloadNow(SceneData sd)
        {
            foreach (var root in sd.roots.ToList()) DestroyNow(root);
            scenes.Remove(sd);
            if (activeScene == sd) activeScene = scenes.FirstOrDefault();
            version++;
        }

        internal static void MoveToDontDestroy(GameObject root)
        {
            if (root.transform.parent != null) return;
            if (dontDestroy == null) { dontDestroy = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1 }; dontDestroy.handle = new Scene(dontDestroy); }
            root.sceneData?.roots.Remove(root);
            dontDestroy.roots.Add(root);
            MoveToScene(root, dontDestroy);
        }

        internal static void MoveToScene(GameObject go, SceneData sd)
        {
            go.sceneData = sd;
            foreach (var child in go.transform.children) MoveToScene(child.gameObject, sd);
            version++;
        }
        #endregion

        #region lifecycle
        internal static void Changed() => version++;
        internal static void Register(Behaviour b) => behaviours.Add(b);
        static bool Live(GameObject go) => go != null && !go.destroyed && go.sceneData != null && go.activeInHierarchy;

        internal static void Activate(GameObject go)
        {
            if (Building || !Live(go)) return;
            foreach (var c in go.components.ToList())
            {
                if (!Live(go)) return;
                if (c is Behaviour b && !b.destroyed)
                {
                    if (!b.awoken) AwakeComponent(b);
                    else if (b.enabledValue && !b.enableCalled) CallEnable(b);
                }
            }
            foreach (var child in go.transform.children.ToList()) if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        internal static void AwakeComponent(Component c)
        {
            if (!(c is Behaviour b) || b.awoken) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabledValue && Live(b.gameObject) && !b.destroyed && !b.enableCalled) CallEnable(b);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToList())
                if (c is Behaviour b && b.enableCalled) CallDisable(b);
            foreach (var co in coroutines) if (co.owner != null && co.owner.gameObject == go) co.done = true;
            foreach (var child in go.transform.children.ToList()) if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void CallEnable(Behaviour b) { b.enableCalled = true; Call(b, "OnEnable"); }
        internal static void CallDisable(Behaviour b) { b.enableCalled = false; Call(b, "OnDisable"); }

        static void CallStarts()
        {
            foreach (var b in behaviours.ToArray())
                if (!b.started && !b.destroyed && b.isActiveAndEnabled && b.go.sceneData != null) { b.started = true; Call(b, "Start"); }
        }

        static void CallAll(string message)
        {
            bool removeDead = false;
            foreach (var b in behaviours.ToArray())
            {
                if (b.destroyed) { removeDead = true; continue; }
                if (!b.started || !b.isActiveAndEnabled || b.go.sceneData == null) continue;
                if (FindMessage(b.GetType(), message) != null) Call(b, message);
            }
            if (removeDead) behaviours.RemoveAll(b => b.destroyed);
        }

        static void Broadcast(string message, object arg)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.isActiveAndEnabled && b.go.sceneData != null) Call(b, message, arg);
        }

        internal static void QueueDestroy(Object obj) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null || obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    if (Live(go)) Deactivate(go);
                    DestroyTree(go);
                    if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                    else go.sceneData?.roots.Remove(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    return;
                case Component c:
                    if (c is Behaviour b)
                    {
                        if (b.enableCalled) CallDisable(b);
                        if (b.awoken) Call(b, "OnDestroy");
                    }
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
            version++;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToList())
                if (c is Behaviour b && b.awoken && !b.destroyed) Call(b, "OnDestroy");
            foreach (var child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (var c in go.components) c.destroyed = true;
            go.destroyed = true;
        }
        #endregion

        #region messages
        internal static MethodInfo FindMessage(Type type, string name)
        {
            var key = (type, name);
            if (messages.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length <= 1);
                if (m != null) break;
            }
            return messages[key] = m;
        }

        /// <summary>Calls a message on a script; an exception is logged and the game goes on, as in Unity.</summary>
        internal static bool Call(Component target, string name, object arg = null)
        {
            var m = FindMessage(target.GetType(), name);
            if (m == null) return false;
            Invoke(target, m, arg);
            return true;
        }

        internal static object Invoke(object target, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static void SendMessage(GameObject go, string name, object arg)
        {
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour mb && !mb.destroyed) Call(mb, name, arg);
        }
        #endregion

        #region finding and copying
        internal static Object FindObjectOfType(Type type)
        {
            if (findCacheVersion != version) { findCache.Clear(); findCacheVersion = version; }
            if (findCache.TryGetValue(type, out var hit) && !hit.destroyed && Live(hit.gameObject)) return hit;
            foreach (var c in FindAll(type)) { findCache[type] = c; return c; }
            findCache.Remove(type);
            return null;
        }
        internal static IEnumerable<Object> FindObjectsOfType(Type type) => FindAll(type).ToList();

        static IEnumerable<Component> FindAll(Type type)
        {
            foreach (var sd in LoadedScenes())
                foreach (var root in sd.roots.ToList())
                    foreach (var c in root.transform.AllInChildren(type, false))
                        yield return c;
        }

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Serialization.NewInstance(so.GetType());
                foreach (var f in Serialization.CopiedFields(so.GetType())) f.SetValue(copy, Serialization.CloneValue(f.GetValue(so), null));
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null) throw new ArgumentException("Instantiate: " + original.GetType().Name + " can't be copied");
            var map = new Dictionary<Object, Object>();
            GameObject clone;
            var saved = buildTarget;
            buildTarget = null; buildDepth++;
            try
            {
                clone = CloneTree(srcRoot, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component sc)
                        foreach (var f in Serialization.CopiedFields(sc.GetType()))
                            f.SetValue(pair.Value, Serialization.CloneValue(f.GetValue(sc), map));
            }
            finally { buildDepth--; buildTarget = saved; }
            clone.name = srcRoot.name + "(Clone)";
            if (parent != null)
            {
                parent.children.Add(clone.transform);
                clone.transform.parentValue = parent;
                MoveToScene(clone, parent.gameObject.sceneData);
            }
            else
            {
                var sd = TargetScene;
                sd?.roots.Add(clone);
                MoveToScene(clone, sd);
            }
            version++;
            Activate(clone);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.activeSelfValue = src.activeSelfValue;
            if (src.transform is RectTransform) go.AddComponent<RectTransform>();
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPositionValue = src.transform.localPositionValue;
            go.transform.localRotationValue = src.transform.localRotationValue;
            go.transform.localScaleValue = src.transform.localScaleValue;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Serialization.NewInstance(c.GetType());
                copy.go = go;
                go.components.Add(copy);
                if (copy is Behaviour cb) { cb.enabledValue = ((Behaviour)c).enabledValue; Register(cb); }
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.parentValue = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }
        #endregion

        #region coroutines and Invoke
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!Live(owner.gameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in coroutines) if (co.owner == owner && co.root == routine) co.done = true;
        }
        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines) if (co.owner == owner) co.done = true;
        }

        static void Advance(Coroutine co)
        {
            co.waitingFor = null;
            co.resumeAt = 0f;
            co.lastFrame = Time.frameCount;
            bool moved;
            try { moved = co.root.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); co.done = true; return; }
            if (co.done) return;
            if (!moved) { co.done = true; return; }
            // Any other yielded value, such as null, a nested IEnumerator, a Coroutine or an
            // AsyncOperation, only makes the routine resume on the next frame here. Unity instead
            // runs a yielded IEnumerator as a nested routine and holds the caller until a yielded
            // Coroutine or AsyncOperation has finished.
            switch (co.root.Current)
            {
                case WaitForSeconds w: co.resumeAt = Time.time + w.seconds; return;
                case WaitForEndOfFrame _: co.waitingFor = co.root.Current; return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner == null || !Live(co.owner.gameObject)) { co.done = true; continue; }
                if (endOfFrame != (co.waitingFor is WaitForEndOfFrame)) continue;
                if (!endOfFrame)
                {
                    if (co.lastFrame == Time.frameCount) continue;
                    if (co.resumeAt > Time.time) continue;
                }
                Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void InvokeRepeating(MonoBehaviour owner, string method, float time, float repeat) =>
            invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner)
        {
            foreach (var i in invokes) if (i.owner == owner) i.cancelled = true;
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.cancelled) continue;
                if (i.owner == null) { i.cancelled = true; continue; }
                if (Time.time < i.at) continue;
                if (i.repeat > 0f) i.at += i.repeat; else i.cancelled = true;
                if (!Call(i.owner, i.method)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
            invokes.RemoveAll(i => i.cancelled);
        }
        #endregion

        static void EndOfFrame()
        {
            RunCoroutines(true);
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            ProcessSceneOps();
        }
    }
}
