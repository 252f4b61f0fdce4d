// Stand-in for UnityEngine.Events' UnityEvent family (engine absent): a list of listeners called in order on Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Listeners are kept in a plain list of [Serializable] entries so that Instantiate copies them.
    /// Each entry also remembers the engine object its delegate is bound to (a component's method, or a
    /// lambda that only uses that component); Instantiate remaps that field to the clone, and the
    /// delegate is rebound to it before the call, so a cloned button calls its own clone's methods.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        private class Listener
        {
            public Delegate call;
            public Object target;
        }

        private List<Listener> listeners = new List<Listener>();

        protected void AddCall(Delegate call)
        {
            if (call == null)
            {
                return;
            }
            Listener listener = new Listener();
            listener.call = call;
            if (call.GetInvocationList().Length == 1)
            {
                listener.target = call.Target as Object;
            }
            listeners.Add(listener);
        }

        protected void RemoveCall(Delegate call)
        {
            if (call == null)
            {
                return;
            }
            listeners.RemoveAll(l => Bound(l).Equals(call));
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        /// <summary>
        /// The listeners' delegates as they stand now; a snapshot, so a listener may add or remove
        /// listeners while the event is being invoked.
        /// </summary>
        protected Delegate[] Calls()
        {
            Delegate[] calls = new Delegate[listeners.Count];
            for (int i = 0; i < calls.Length; i++)
            {
                calls[i] = Bound(listeners[i]);
            }
            return calls;
        }

        private static Delegate Bound(Listener listener)
        {
            if (!ReferenceEquals(listener.target, null) && !ReferenceEquals(listener.call.Target, listener.target))
            {
                listener.call = Delegate.CreateDelegate(listener.call.GetType(), listener.target, listener.call.Method);
            }
            return listener.call;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0, T1>)call)(arg0, arg1);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0, T1, T2> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0, T1, T2>)call)(arg0, arg1, arg2);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0, T1, T2, T3> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            foreach (Delegate call in Calls())
            {
                ((UnityAction<T0, T1, T2, T3>)call)(arg0, arg1, arg2, arg3);
            }
        }
    }
}
