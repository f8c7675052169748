// Stand-in for Unity's UnityEngine.Events (UnityAction delegates and UnityEvent, runtime listeners only; engine not rebuilt).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listener list shared by the UnityEvent types. Listeners added from code are not serialized
    /// (as in Unity), so a copy made by Instantiate starts with none.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> m_Calls;

        private List<Delegate> Calls { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }

        protected void AddCall(Delegate call)
        {
            if (call != null) Calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        /// <summary>The listeners at the moment of the call: changes made while invoking apply to the next Invoke.
        /// As Unity does, a listener whose target is a destroyed Object is skipped.</summary>
        protected Delegate[] PrepareInvoke()
        {
            var calls = Calls.ToArray();
            for (int i = 0; i < calls.Length; i++)
            {
                var target = calls[i].Target as Object;
                if (!ReferenceEquals(target, null) && target == null) calls[i] = null;
            }
            return calls;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }

        public void Invoke()
        {
            foreach (var call in PrepareInvoke())
                if (call != null) ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in PrepareInvoke())
                if (call != null) ((UnityAction<T0>)call)(arg0);
        }
    }
}
