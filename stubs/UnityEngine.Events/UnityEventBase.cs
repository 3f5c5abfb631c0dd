// Stand-in for UnityEngine.Events.UnityEventBase (Unity engine): the listener list shared by the UnityEvent types, and the calls the editor saved with the object.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        // A call wired in the editor and saved with the object: a method of the target with no argument. Instantiate
        // copies it with the target followed into the copy.
        [Serializable]
        internal sealed class PersistentCall
        {
            public Object target;
            public string method;
        }

        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();

        /// <summary>The editor's wiring of the event to a public method (no argument) of target.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            persistentCalls.Add(new PersistentCall { target = target, method = methodName });
        }

        internal void InvokePersistent()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (call.target)
                {
                    call.target.GetType().GetMethod(call.method, Type.EmptyTypes).Invoke(call.target, null);
                }
            }
        }

        internal void AddCall(Delegate call)
        {
            if (call != null)
            {
                listeners.Add(call);
            }
        }

        internal void RemoveCall(Delegate call)
        {
            listeners.RemoveAll(d => d.Equals(call));
        }

        // A copy, so listeners added or removed while the event runs take effect from the next call.
        internal Delegate[] Calls()
        {
            return listeners.ToArray();
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }
    }
}
