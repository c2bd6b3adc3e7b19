// Stand-in for iTween (the tween library the game calls as GarnoNo.iTween): Hash, ValueTo, ScaleTo, MoveTo, Stop, StopByName; eases as iTween's.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// Each tween is one record here (iTween adds one component per tween): it waits for its delay, then moves its value
    /// each frame, sends onupdate / oncomplete by name, and pauses while its object is inactive.
    /// </summary>
    public class iTween
    {
        /// <summary>iTween's eases that the game uses, with iTween's numbers (0, an unset field, is easeInQuad).</summary>
        public enum EaseType
        {
            easeInQuad = 0, easeInOutCubic = 5, easeInOutQuart = 8, easeInSine = 12, easeOutSine = 13,
            easeInOutSine = 14, easeOutExpo = 16, easeInCirc = 18, easeOutCirc = 19, linear = 21, easeOutBack = 27, easeOutElastic = 30,
        }

        /// <summary>
        /// iTween also has LoopType.loop, which restarts each leg from its start. Here a "loop"
        /// string is not found, so ParseEnum warns and falls back to none, and the tween runs once
        /// where iTween would repeat it.
        /// </summary>
        public enum LoopType { none, pingPong }

        enum Kind { Value, Scale, Move }

        static readonly List<iTween> tweens = new List<iTween>();

        static iTween()
        {
            Engine.FrameUpdated += UpdateAll;
            Engine.Resetting += () => tweens.Clear();
        }

        readonly GameObject go;
        readonly Kind kind;
        readonly Hashtable args;
        readonly string name;
        readonly float time, delay;
        readonly EaseType easeType;
        readonly LoopType loopType;
        readonly bool useRealTime, isLocal;
        readonly int createdFrame;
        bool begun, waiting, isRunning, loop, reverse, disposed;
        float delayLeft, runningTime, percentage;
        object[] values; // from, to (ValueTo); start, end Vector3 (ScaleTo, MoveTo)

        iTween(GameObject go, Kind kind, Hashtable args, EaseType defaultEase)
        {
            this.go = go;
            this.kind = kind;
            this.args = args;
            name = args["name"] as string;
            time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
            delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
            easeType = ParseEnum(args["easetype"], defaultEase, "easeType");
            loopType = ParseEnum(args["looptype"], LoopType.none, "loopType");
            useRealTime = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
            isLocal = args.Contains("islocal") && (bool)args["islocal"];
            createdFrame = Time.frameCount;
        }

        static T ParseEnum<T>(object value, T fallback, string what) where T : struct
        {
            if (value == null) return fallback;
            if (value is T t) return t;
            if (value is string s && Enum.TryParse(s, true, out T parsed)) return parsed;
            Debug.LogWarning("iTween: Unsupported " + what + " supplied! Default will be used.");
            return fallback;
        }

        #region the calls the game makes
        /// <summary>A Hashtable of key, value pairs.</summary>
        public static Hashtable Hash(params object[] args)
        {
            if (args.Length % 2 != 0) { Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return null; }
            var table = new Hashtable(args.Length / 2);
            for (int i = 0; i < args.Length - 1; i += 2) table.Add(args[i], args[i + 1]);
            return table;
        }

        /// <summary>Sends onupdate with a float, Vector2 or Color going from "from" to "to" (linear unless an easetype is given).</summary>
        public static void ValueTo(GameObject target, Hashtable args)
        {
            args = CleanArgs(args);
            if (!args.Contains("onupdate") || !args.Contains("from") || !args.Contains("to"))
            {
                Debug.LogError("iTween Error: ValueTo() requires an 'onupdate' callback function and a 'from' and 'to' property.  The supplied 'onupdate' callback must accept a single argument that is the same type as the supplied 'from' and 'to' properties!");
                return;
            }
            var from = args["from"];
            // Only float, Vector2 and Color get past this check, with ints and doubles already
            // turned into floats by CleanArgs. iTween's ValueTo also interpolates Vector3 and
            // Rect, which here log this error and start no tween.
            if (!(from is float || from is Vector2 || from is Color))
            {
                Debug.LogError("iTween Error: ValueTo() only works with interpolating Vector3s, Vector2s, floats, ints, Rects and Colors!");
                return;
            }
            Launch(new iTween(target, Kind.Value, args, EaseType.linear));
        }

        /// <summary>Tweens localScale to "scale" (a Vector3) or to x, y, z (missing axes keep their value).</summary>
        public static void ScaleTo(GameObject target, Hashtable args) => Launch(new iTween(target, Kind.Scale, CleanArgs(args), EaseType.easeOutExpo));

        /// <summary>Tweens position (localPosition with islocal) to x, y, z (missing axes keep their value).</summary>
        public static void MoveTo(GameObject target, Hashtable args) => Launch(new iTween(target, Kind.Move, CleanArgs(args), EaseType.easeOutExpo));

        /// <summary>Ends every tween on the object, without callbacks.</summary>
        public static void Stop(GameObject target)
        {
            foreach (var t in tweens) if (ReferenceEquals(t.go, target)) t.disposed = true;
        }

        /// <summary>Ends the object's tweens of that name, without callbacks.</summary>
        public static void StopByName(GameObject target, string name)
        {
            foreach (var t in tweens) if (ReferenceEquals(t.go, target) && t.name == name) t.disposed = true;
        }
        #endregion

        /// <summary>As iTween: ints and doubles become floats, keys lower case.</summary>
        static Hashtable CleanArgs(Hashtable args)
        {
            var clean = new Hashtable(args.Count);
            foreach (DictionaryEntry e in args)
            {
                object v = e.Value;
                if (v is int i) v = (float)i;
                else if (v is double d) v = (float)d;
                clean[e.Key.ToString().ToLowerInvariant()] = v;
            }
            return clean;
        }

        static void Launch(iTween t)
        {
            if (ReferenceEquals(t.go, null)) throw new NullReferenceException("iTween: the target GameObject is null");
            tweens.Add(t);
        }

        #region running
        static void UpdateAll()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.disposed) continue;
                if (t.go == null) { t.disposed = true; continue; }
                if (!t.go.activeInHierarchy || t.go.sceneData == null || t.createdFrame == Time.frameCount) continue;
                try { t.Tick(); }
                catch (Exception e) { Debug.LogException(e); t.disposed = true; }
            }
            tweens.RemoveAll(t => t.disposed);
        }

        float DeltaTime => useRealTime ? Time.unscaledDeltaTime : Time.deltaTime;

        /// <summary>One frame of iTween's Start (delay, then start) and Update.</summary>
        void Tick()
        {
            if (!begun)
            {
                begun = true;
                if (delay > 0f) { waiting = true; delayLeft = delay; return; }
                TweenStart();
            }
            else if (waiting)
            {
                delayLeft -= DeltaTime;
                if (delayLeft <= 1e-5f) { waiting = false; TweenStart(); }
                return;
            }
            if (disposed || !isRunning) return;
            if (!reverse ? percentage < 1f : percentage > 0f) TweenUpdate();
            else TweenComplete();
        }

        void TweenStart()
        {
            if (!loop)
            {
                ConflictCheck();
                if (disposed) return;
                GenerateTargets();
            }
            // iTween sends an "onstart" callback when a tween starts, but this stub never does,
            // and only onupdate and oncomplete ever reach CallBack.
            isRunning = true;
        }

        /// <summary>A new ScaleTo or MoveTo replaces a running one of the same kind on the object; an identical one is dropped instead.</summary>
        void ConflictCheck()
        {
            if (kind == Kind.Value) return;
            foreach (var other in tweens)
            {
                if (other == this || other.disposed || !ReferenceEquals(other.go, go) || other.kind != kind || !other.isRunning) continue;
                if (SameArgs(other.args, args)) disposed = true;
                else other.disposed = true;
                return;
            }
        }

        static bool SameArgs(Hashtable a, Hashtable b)
        {
            if (a.Count != b.Count) return false;
            foreach (DictionaryEntry e in b)
                if (!a.Contains(e.Key) || !Equals(a[e.Key], e.Value)) return false;
            return true;
        }

        void GenerateTargets()
        {
            var tr = go.transform;
            switch (kind)
            {
                case Kind.Value:
                    values = new[] { args["from"], args["to"] };
                    break;
                case Kind.Scale:
                {
                    Vector3 start = tr.localScale, end = start;
                    if (args.Contains("scale"))
                    {
                        // iTween's ScaleTo also takes a Transform as "scale" and uses its
                        // localScale. Here any value that is not a Vector3 leaves end equal to
                        // start, so the tween runs but the scale does not change.
                        if (args["scale"] is Vector3 sv) end = sv;
                    }
                    else ReadAxes(ref end);
                    values = new object[] { start, end };
                    break;
                }
                case Kind.Move:
                {
                    Vector3 start = isLocal ? tr.localPosition : tr.position, end = start;
                    // Only x, y and z are read. iTween's MoveTo also takes "position" (a Vector3
                    // or Transform), "path" and "speed", which this stub ignores, so the tween
                    // always lasts "time" and, given only those keys, ends where it started.
                    ReadAxes(ref end);
                    values = new object[] { start, end };
                    break;
                }
            }
        }

        void ReadAxes(ref Vector3 v)
        {
            if (args.Contains("x")) v.x = Convert.ToSingle(args["x"]);
            if (args.Contains("y")) v.y = Convert.ToSingle(args["y"]);
            if (args.Contains("z")) v.z = Convert.ToSingle(args["z"]);
        }

        void TweenUpdate()
        {
            Apply();
            CallBack("onupdate");
            runningTime += DeltaTime;
            percentage = reverse ? 1f - runningTime / time : runningTime / time;
        }

        void TweenComplete()
        {
            isRunning = false;
            percentage = percentage > 0.5f ? 1f : 0f;
            Apply();
            if (kind == Kind.Value) CallBack("onupdate");
            if (loopType == LoopType.none) disposed = true;
            else TweenLoop();
            CallBack("oncomplete");
        }

        /// <summary>pingPong: turn round. Each leg ends with oncomplete, as iTween does; the tween never ends.</summary>
        void TweenLoop()
        {
            reverse = !reverse;
            runningTime = 0f;
            loop = true;
            if (delay > 0f) { waiting = true; delayLeft = delay; }
            else isRunning = true;
        }

        object updateValue;

        void Apply()
        {
            var tr = go.transform;
            float p = percentage;
            switch (kind)
            {
                case Kind.Value:
                    updateValue = p == 1f ? values[1] : Interpolate(values[0], values[1], p);
                    break;
                case Kind.Scale:
                    tr.localScale = p == 1f ? (Vector3)values[1] : Lerp((Vector3)values[0], (Vector3)values[1], p);
                    break;
                case Kind.Move:
                    var v = p == 1f ? (Vector3)values[1] : Lerp((Vector3)values[0], (Vector3)values[1], p);
                    if (isLocal) tr.localPosition = v; else tr.position = v;
                    break;
            }
        }

        Vector3 Lerp(Vector3 a, Vector3 b, float p) => new Vector3(Ease(a.x, b.x, p), Ease(a.y, b.y, p), Ease(a.z, b.z, p));

        object Interpolate(object from, object to, float p)
        {
            switch (from)
            {
                case float f: return Ease(f, Convert.ToSingle(to), p);
                case Vector2 a: { var b = (Vector2)to; return new Vector2(Ease(a.x, b.x, p), Ease(a.y, b.y, p)); }
                case Color a: { var b = (Color)to; return new Color(Ease(a.r, b.r, p), Ease(a.g, b.g, p), Ease(a.b, b.b, p), Ease(a.a, b.a, p)); }
            }
            return to;
        }

        /// <summary>By method name on the scripts of the callback's target (…target key) or of the tweened object.</summary>
        void CallBack(string type)
        {
            if (!(args[type] is string method)) return;
            var target = args[type + "target"] as GameObject ?? go;
            if (target == null) return;
            object param = type == "onupdate" && kind == Kind.Value ? updateValue : args[type + "params"];
            Engine.SendMessage(target, method, param);
        }
        #endregion

        #region eases (iTween's, after Robert Penner)
        float Ease(float start, float end, float value)
        {
            switch (easeType)
            {
                case EaseType.easeInQuad: end -= start; return end * value * value + start;
                case EaseType.easeInOutCubic:
                    value /= .5f; end -= start;
                    if (value < 1) return end * 0.5f * value * value * value + start;
                    value -= 2;
                    return end * 0.5f * (value * value * value + 2) + start;
                case EaseType.easeInOutQuart:
                    value /= .5f; end -= start;
                    if (value < 1) return end * 0.5f * value * value * value * value + start;
                    value -= 2;
                    return -end * 0.5f * (value * value * value * value - 2) + start;
                case EaseType.easeInSine: end -= start; return -end * Mathf.Cos(value * (Mathf.PI * 0.5f)) + end + start;
                case EaseType.easeOutSine: end -= start; return end * Mathf.Sin(value * (Mathf.PI * 0.5f)) + start;
                case EaseType.easeInOutSine: end -= start; return -end * 0.5f * (Mathf.Cos(Mathf.PI * value) - 1) + start;
                case EaseType.easeOutExpo: end -= start; return end * (-Mathf.Pow(2, -10 * value) + 1) + start;
                case EaseType.easeInCirc: end -= start; return -end * (Mathf.Sqrt(1 - value * value) - 1) + start;
                case EaseType.easeOutCirc: value--; end -= start; return end * Mathf.Sqrt(1 - value * value) + start;
                case EaseType.easeOutBack:
                {
                    float s = 1.70158f;
                    end -= start;
                    value = value - 1;
                    return end * (value * value * ((s + 1) * value + s) + 1) + start;
                }
                case EaseType.easeOutElastic:
                {
                    end -= start;
                    float d = 1f, p = d * .3f, s = p * 0.25f, a = end;
                    if (value == 0) return start;
                    if ((value /= d) == 1) return start + end;
                    return a * Mathf.Pow(2, -10 * value) * Mathf.Sin((value * d - s) * (2 * Mathf.PI) / p) + end + start;
                }
                default: return Mathf.Lerp(start, end, value); // linear
            }
        }
        #endregion
    }
}
