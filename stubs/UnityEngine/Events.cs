// Stand-in for the Unity engine (UnityEngine.Events): UnityAction delegates, UnityEvent and UnityEvent<T0> with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Runtime listeners only (what AddListener adds); a copy made by Instantiate starts with none, as in Unity.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> calls = new List<Delegate>();

        internal void Add(Delegate call) { if (call != null) (calls ??= new List<Delegate>()).Add(call); }

        /// <summary>The listeners to call now (added during Invoke: next time); those on a destroyed object are skipped, as Unity does.</summary>
        internal IEnumerable<T> Prepare<T>() where T : Delegate
        {
            if (calls == null) yield break;
            foreach (var c in calls.ToArray())
            {
                if (c.Target is Object o && o == null) continue;
                yield return (T)c;
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Unlike Unity, this stub has no RemoveListener, so a listener once added stays.
        /// </summary>
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { foreach (var c in Prepare<UnityAction>()) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (var c in Prepare<UnityAction<T0>>()) c(arg0); }
    }
}
