// Stand-in for UnityEngine.Events.UnityEvent: a list of listeners called in order by Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> m_listeners = new List<Delegate>();

        internal void AddDelegate(Delegate _call)
        {
            if (_call != null)
                m_listeners.Add(_call);
        }

        internal void RemoveDelegate(Delegate _call)
        {
            int index = m_listeners.IndexOf(_call);
            if (index >= 0)
                m_listeners.RemoveAt(index);
        }

        // A copy, so listeners added or removed during Invoke take effect on the next call.
        internal Delegate[] Listeners() { return m_listeners.ToArray(); }

        public void RemoveAllListeners() { m_listeners.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction _call) { AddDelegate(_call); }
        public void RemoveListener(UnityAction _call) { RemoveDelegate(_call); }

        public void Invoke()
        {
            foreach (Delegate call in Listeners())
                ((UnityAction)call)();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> _call) { AddDelegate(_call); }
        public void RemoveListener(UnityAction<T0> _call) { RemoveDelegate(_call); }

        public void Invoke(T0 _arg0)
        {
            foreach (Delegate call in Listeners())
                ((UnityAction<T0>)call)(_arg0);
        }
    }
}
