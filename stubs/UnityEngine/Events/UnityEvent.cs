// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): a list of listeners called in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// The listeners of an event. Those added while a scene or prefab is built stand for the calls
    /// the editor stores: Instantiate copies them, pointing a listener on an object of the copied
    /// hierarchy at the copy. Those added by the running game are its own, as in Unity: not copied,
    /// and the only ones RemoveListener and RemoveAllListeners remove.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        private List<Delegate> _persistent;
        [NonSerialized] private List<Delegate> _runtime;

        private List<Delegate> Persistent
        {
            get { return _persistent ?? (_persistent = new List<Delegate>()); }
        }

        private List<Delegate> Runtime
        {
            get { return _runtime ?? (_runtime = new List<Delegate>()); }
        }

        public void RemoveAllListeners()
        {
            Runtime.Clear();
        }

        internal void Add(Delegate call)
        {
            if (call != null)
            {
                (PlayerLoop.IsBuilding ? Persistent : Runtime).Add(call);
            }
        }

        internal void Remove(Delegate call)
        {
            int i = Runtime.LastIndexOf(call);
            if (i >= 0)
            {
                Runtime.RemoveAt(i);
            }
        }

        /// <summary>The listeners to call now, the stored ones first: a copy, so a listener may add or
        /// remove others.</summary>
        internal Delegate[] Snapshot()
        {
            var all = new List<Delegate>(Persistent);
            all.AddRange(Runtime);
            return all.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Remove(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0, T1> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction<T0, T1>)call)(arg0, arg1);
            }
        }
    }
}
