// Stand-in for the Unity engine (UnityEngine): Renderer, SpriteRenderer, TrailRenderer, ParticleSystem, Animator, Animation, Camera, MeshFilter, Mesh; they keep their state, nothing is drawn; an Animation clip played writes "animation: <name>" to Engine.Log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool enabledValue = true;
        string sortingLayerNameValue = "Default";

        public bool enabled { get => enabledValue; set => enabledValue = value; }
        public string sortingLayerName { get => sortingLayerNameValue; set => sortingLayerNameValue = string.IsNullOrEmpty(value) ? "Default" : value; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        Sprite spriteValue;
        Color colorValue = Color.white;
        Vector2 sizeValue = new Vector2(1f, 1f);

        public Sprite sprite { get => spriteValue; set => spriteValue = value; }
        public Color color { get => colorValue; set => colorValue = value; }
        public Vector2 size { get => sizeValue; set => sizeValue = value; }
    }

    public class TrailRenderer : Renderer
    {
        float timeValue = 5f;
        Color startColorValue = Color.white, endColorValue = Color.white;

        public float time { get => timeValue; set => timeValue = value; }
        public Color startColor { get => startColorValue; set => startColorValue = value; }
        public Color endColor { get => endColorValue; set => endColorValue = value; }
        /// <summary>Removes the trail's points (there are none to draw here).</summary>
        public void Clear() { }
    }

    public class ParticleSystemRenderer : Renderer { }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        MinMaxCurve rateOverTimeValue = new MinMaxCurve(10f);
        MinMaxCurve rateOverDistanceValue = new MinMaxCurve(0f);
        [NonSerialized] bool playing;

        public bool isPlaying => playing;

        public EmissionModule emission => new EmissionModule(this);

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var ps in Systems(withChildren)) { ps.playing = true; }
        }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        /// <summary>
        /// stopBehavior is ignored here; in Unity, StopEmittingAndClear also removes the particles
        /// already alive.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var ps in Systems(withChildren)) ps.playing = false;
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren) =>
            withChildren && gameObject != null ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        /// <summary>A view on its system's emission settings: writes go to the system, as in Unity.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public MinMaxCurve rateOverTime { get => system.rateOverTimeValue; set => system.rateOverTimeValue = value; }
            public MinMaxCurve rateOverDistance { get => system.rateOverDistanceValue; set => system.rateOverDistanceValue = value; }
        }

        public struct MinMaxCurve
        {
            float constantValue;
            public MinMaxCurve(float constant) { constantValue = constant; }
            public float constant { get => constantValue; set => constantValue = value; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }

    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// Keeps its bool parameters. The scene's animation events are wired with <see cref="AddEvent"/>;
    /// like Unity's default, disabling the Animator (or deactivating its object) resets parameters and drops pending events.
    /// </summary>
    public class Animator : Behaviour
    {
        [Serializable]
        internal sealed class WiredEvent
        {
            public string when = "";
            public float time;
            public string function = "";
        }
        sealed class Pending { internal string function; internal float time, elapsed; }

        static readonly List<Animator> ticking = new List<Animator>();
        static Animator()
        {
            Engine.FrameUpdated += TickAll;
            Engine.Resetting += () => ticking.Clear();
        }

        float speedValue = 1f;
        List<WiredEvent> events = new List<WiredEvent>();
        [NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] List<Pending> pending = new List<Pending>();

        public float speed { get => speedValue; set => speedValue = value; }

        public void SetBool(string name, bool value)
        {
            bools.TryGetValue(name, out bool old);
            bools[name] = value;
            if (value && !old) Fire(name);
        }
        public void SetTrigger(string name) { Fire(name); }
        /// <summary>
        /// This only starts the events wired for stateName; unlike Unity, no state changes and
        /// layer is ignored.
        /// </summary>
        public void Play(string stateName, int layer = -1)
        {
            Fire(stateName);
        }

        /// <summary>
        /// Not a Unity API: wires an animation event as a scene's clip would. <paramref name="when"/> is a state name (Play),
        /// a bool parameter set to true, a trigger set, or "" for the default state when the Animator is enabled on an
        /// active object; <paramref name="time"/> seconds of scaled time (divided by speed) later, <paramref name="function"/>
        /// is sent to the GameObject.
        /// </summary>
        public void AddEvent(string when, float time, string function) =>
            events.Add(new WiredEvent { when = when ?? "", time = time, function = function });

        void OnEnable() => Fire("");

        void OnDisable()
        {
            bools.Clear();
            pending.Clear();
        }

        void Fire(string when)
        {
            if (!isActiveAndEnabled || gameObject.sceneData == null) return;
            bool added = false;
            foreach (var e in events)
                if (e.when == when) { pending.Add(new Pending { function = e.function, time = e.time }); added = true; }
            if (added && !ticking.Contains(this)) ticking.Add(this);
        }

        static void TickAll()
        {
            foreach (var a in ticking.ToArray()) a.Tick();
            ticking.RemoveAll(a => a.destroyed || a.pending.Count == 0);
        }

        void Tick()
        {
            float step = Time.deltaTime * Math.Max(0f, speedValue);
            foreach (var p in pending.ToArray())
            {
                if (!pending.Contains(p)) continue;
                if (destroyed || go == null || go.destroyed || !go.activeInHierarchy || !enabledValue) { pending.Clear(); return; }
                p.elapsed += step;
                if (p.elapsed + 1e-4f < p.time) continue;
                pending.Remove(p);
                Engine.SendMessage(go, p.function, null);
            }
        }
    }

    /// <summary>The legacy Animation component: a clip played writes "animation: NAME" to Engine.Log.</summary>
    public class Animation : Behaviour
    {
        public bool Play(string animation)
        {
            Engine.Log.WriteLine("animation: " + animation);
            return true;
        }
    }

    /// <summary>An orthographic camera: keeps its settings and converts world points to viewport and screen points.</summary>
    public class Camera : Behaviour
    {
        float orthographicSizeValue = 5f;
        Color backgroundColorValue = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0.019607844f);
        Rect rectValue = new Rect(0f, 0f, 1f, 1f);

        public float orthographicSize { get => orthographicSizeValue; set => orthographicSizeValue = value; }
        public Color backgroundColor { get => backgroundColorValue; set => backgroundColorValue = value; }
        public Rect rect { get => rectValue; set => rectValue = value; }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main =>
            Engine.FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));

        Rect PixelRect => new Rect(rectValue.x * Screen.width, rectValue.y * Screen.height, rectValue.width * Screen.width, rectValue.height * Screen.height);
        float Aspect { get { var r = PixelRect; return r.height != 0f ? r.width / r.height : 1f; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = 2f * orthographicSizeValue, w = h * Aspect;
            return new Vector3(0.5f + (w != 0f ? local.x / w : 0f), 0.5f + (h != 0f ? local.y / h : 0f), local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            var r = PixelRect;
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }
    }

    public class MeshFilter : Component
    {
        Mesh meshValue;
        public Mesh mesh { get => meshValue ??= new Mesh(); set => meshValue = value; }
    }

    public class Mesh : Object
    {
        Color[] colorsValue = new Color[0];
        Vector3[] verticesValue = new Vector3[0];
        public Color[] colors { get => (Color[])colorsValue.Clone(); set => colorsValue = value != null ? (Color[])value.Clone() : new Color[0]; }
        public Vector3[] vertices { get => (Vector3[])verticesValue.Clone(); set => verticesValue = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
    }
}
