/*
 * Keeps one shared registry of LsDelegate objects, grouped under a string key: the ICLRType's Name
 * for interpreted script types, or the object's name for MonoBehaviours. Both kinds of key share
 * one dictionary. Register finds a delegate with the same key and method name and rebinds it, or
 * creates a new one, so each key holds at most one delegate per method name. Unregister clears and
 * removes that one delegate. UnregisterDelegateByType drops the whole group for a key, as LSUIInfo
 * does when a script UI closes.
 */
using System.Collections.Generic;

namespace GF.LSharp
{
    public class LSDelegateMgr
    {
        private static LSDelegateMgr _inst = null;
        /// <summary>
        /// Maps each key to the delegates bound under it. A bucket is created on first registration
        /// and removed only by UnregisterDelegateByType, so single removals can leave an empty list
        /// behind.
        /// </summary>
        private Dictionary<string, List<LsDelegate>> mDicDelegates = new Dictionary<string,List<LsDelegate>>();

        public static LSDelegateMgr Instance
        {
            get
            {
                if (_inst == null)
                {
                    _inst = new LSDelegateMgr();
                }
                return _inst;
            }
        }

        private LSDelegateMgr() { }

        /// <summary>
        /// Appends a blank delegate to the key's list, creating the list when absent. methodName is
        /// not stored here, so the caller must bind it with SetDelegate before a lookup by method
        /// can match.
        /// </summary>
        private LsDelegate _NewDelegate(string name, string methodName) {
            LsDelegate curDelegate = new LsDelegate();
            if (!mDicDelegates.ContainsKey(name))
            {
                mDicDelegates.Add(name, new List<LsDelegate>());
            }
            mDicDelegates[name].Add(curDelegate);
            return curDelegate;
        }

        /// <summary>
        /// Scans the list in order and returns the first delegate whose bound method name equals
        /// methodName, or null when the key or the method is absent.
        /// </summary>
        private LsDelegate _GetDelegate(string name, string methodName)
        {
            if (!mDicDelegates.ContainsKey(name))
            {
                return null;
            }
            List<LsDelegate> list = mDicDelegates[name];
            if (list != null)
            {
                for (int i = 0; i < list.Count; ++i)
                {
                    if (list[i].IsMethod(methodName))
                    {
                        return list[i];
                    }
                }
            }
            return null;
        }

        public LsDelegate RegisterDelegate(CLRSharp.ICLRType classType, string methodName, object classThis = null, bool hasUserData = false) {
            // Because a match is reused, registering the same type and method twice rebinds one
            // object instead of adding a second, e.g. a new classThis replaces the old one.
            LsDelegate curDelegate = _GetDelegate(classType.Name, methodName);
            if (curDelegate == null) {
                curDelegate = _NewDelegate(classType.Name, methodName);
            }
            curDelegate.SetDelegate(classType, methodName, classThis, hasUserData);
            return curDelegate;
        }

        public void UnregisterDelegate(CLRSharp.ICLRType classType, string methodName)
        {
            if (!mDicDelegates.ContainsKey(classType.Name))
            {
                return;
            }
            List<LsDelegate> list = mDicDelegates[classType.Name];
            if (list != null)
            {
                for (int i = 0; i < list.Count; ++i)
                {
                    if (list[i].IsMethod(methodName))
                    {
                        list[i].Clear();
                        // Removing inside the loop is fine because the method returns right after.
                        // Only the first match is removed, and Register's reuse means there is
                        // only one.
                        list.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        public void UnregisterDelegateByType(CLRSharp.ICLRType classType)
        {
            if (!mDicDelegates.ContainsKey(classType.Name))
            {
                return;
            }
            mDicDelegates[classType.Name].Clear();
            mDicDelegates.Remove(classType.Name);
        }

        public LsDelegate RegisterDelegate(UnityEngine.MonoBehaviour obj, string method, bool hasUserData = false)
        {
            // The key is the GameObject's name, so two objects with the same name share a bucket,
            // and an object named like a script type shares that type's bucket.
            LsDelegate curDelegate = _GetDelegate(obj.name, method);
            if (curDelegate == null)
            {
                curDelegate = _NewDelegate(obj.name, method);
            }
            curDelegate.SetDelegate(obj, method, hasUserData);
            return curDelegate;
        }

        public void UnregisterDelegate(UnityEngine.MonoBehaviour obj, string methodName)
        {
            if (!mDicDelegates.ContainsKey(obj.name))
            {
                return;
            }
            List<LsDelegate> list = mDicDelegates[obj.name];
            if (list != null)
            {
                for (int i = 0; i < list.Count; ++i)
                {
                    if (list[i].IsMethod(methodName))
                    {
                        list[i].Clear();
                        list.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        public void UnregisterDelegateByType(UnityEngine.MonoBehaviour obj)
        {
            if (!mDicDelegates.ContainsKey(obj.name))
            {
                return;
            }
            mDicDelegates[obj.name].Clear();
            mDicDelegates.Remove(obj.name);
        }

    }
}
