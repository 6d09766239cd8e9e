// Plain stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction): runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> m_Calls = new List<Delegate>();
        private protected void AddCall(Delegate call) { m_Calls.Add(call); }
        private protected void RemoveCall(Delegate call) { m_Calls.RemoveAll(c => c.Equals(call)); }
        private protected Delegate[] Calls { get { return m_Calls.ToArray(); } }
        public void RemoveAllListeners() { m_Calls.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (UnityAction c in Calls) c(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls) c(arg0); }
    }
}
