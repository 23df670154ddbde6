// Stand-in for the Unity engine: UnityEngine.Events, the delegates and persistent-less events that UI and scripts invoke.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        public void RemoveAllListeners() { ClearListeners(); }
        internal abstract void ClearListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        /// <summary>
        /// When the same delegate was added more than once, this stub removes only its first copy,
        /// unlike Unity, which removes every matching listener.
        /// </summary>
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
        internal override void ClearListeners() { listeners.Clear(); }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
        internal override void ClearListeners() { listeners.Clear(); }
    }
}
