// Stand-in for Unity's UnityEvent classes (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>Listener list shared by the UnityEvent classes; listeners run in the order added.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();
        protected Delegate[] Snapshot() { return listeners.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke() { foreach (Delegate d in Snapshot()) { ((UnityAction)d)(); } }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) { foreach (Delegate d in Snapshot()) { ((UnityAction<T0>)d)(arg0); } }
    }
}
