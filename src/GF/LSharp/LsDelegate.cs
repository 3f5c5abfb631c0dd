/*
 * Wraps a callable target: either a method on an interpreted script type, called through
 * LSScriptsMgr, or a method on a MonoBehaviour, called through .NET reflection. SetDelegate binds
 * the target, and the public Delegate_Void, Delegate_Bool and Delegate_Object overloads funnel
 * into the private _Make_Delegate forms by argument count. When the user-data flag is set, each
 * form hands off to the next larger one with mUserData inserted as the first argument. Script
 * methods are resolved once, from the first call's argument types, and then cached.
 */
namespace GF.LSharp
{
    public class LsDelegate
    {
        // Type类中的方法
        private string mMethodName = string.Empty;
        /// <summary>
        /// Lets reflection find public or non-public, instance or static methods by name alone. If
        /// the MonoBehaviour's type has several methods of that name, GetMethod throws
        /// AmbiguousMatchException.
        /// </summary>
        private System.Reflection.BindingFlags mSearchFlag = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static |
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;
        private CLRSharp.ICLRType mClassType = null;
        /// <summary>
        /// Cached script method, resolved on the first call and reset by each SetDelegate so that a
        /// rebinding looks it up again.
        /// </summary>
        private CLRSharp.IMethod mMethod = null;
        private object mClassThis = null;

        // Mono类中的方法
        private UnityEngine.MonoBehaviour mMonoObj = null;

        private bool mHasUserData = false;
        private object mUserData = null;
        public object UserData
        {
            get
            {
                return mUserData;
            }
            set
            {
                mUserData = value;
            }
        }

        /// <summary>
        /// mMonoObj is left as it was, but _Make_Delegate checks the script branch first, so a set
        /// mClassType takes precedence.
        /// </summary>
        public bool SetDelegate(CLRSharp.ICLRType classType, string methodName, object classThis = null, bool hasUserData = false) {
            mClassType = classType;
            mMethodName = methodName;
            mMethod = null;
            mClassThis = classThis;
            mHasUserData = hasUserData;
            return true;
        }

        public bool SetDelegate(UnityEngine.MonoBehaviour obj, string method, bool hasUserData = false) {
            mClassType = null;
            mMethod = null;
            mClassThis = null;
            mMonoObj = obj;
            mMethodName = method;
            mHasUserData = hasUserData;
            return true;
        }

        /// <summary>
        /// Compares only the method name; this is how LSDelegateMgr finds an existing entry inside
        /// one key's bucket.
        /// </summary>
        public bool IsMethod(string method) {
            return method == mMethodName;
        }

        /// <summary>
        /// Drops the bound targets but keeps the method name and user data, so IsMethod still
        /// matches after clearing.
        /// </summary>
        public void Clear()
        {
            mClassType = null;
            mMethod = null;
            mClassThis = null;
            mMonoObj = null;
        }

        private void _CheckMonoMethod(System.Reflection.MethodInfo info)
        {
            if (info == null)
            {
                throw new System.ArgumentNullException("找不到方法" + mMethodName);
            }
        }

        /// <summary>
        /// When the lookup returned null, builds a message naming the type, the method and the
        /// expected parameter types, e.g. two listed as "System.Int32; System.String", and throws
        /// it.
        /// </summary>
        private void _CheckInvokeMethod(CLRSharp.IMethod mMethod, CLRSharp.MethodParamList paramList = null)
        {
            if (mMethod == null)
            {
                string info = mClassType.FullName + "中找不到方法" + mMethodName + ", 是否参数类型不匹配？ ";
                if (paramList != null) {
                    info += "方法共接受" + paramList.Count + "个参数[";
                    for (int i = 0; i < paramList.Count; ++i) {
                        info += paramList[i].FullName + (i != paramList.Count - 1 ?  "; " : string.Empty);
                    }
                    info += "]";
                }
                else
                {
                    info += "方法不接受任何参数!";
                }
                throw new System.Exception(info);
            }
        }

        /// <summary>
        /// Zero-argument case: with the flag set, the call becomes a one-argument call whose single
        /// argument is mUserData.
        /// </summary>
        private object _Make_Delegate(bool hasUserData)
        {
            if (!hasUserData)
            {
                if (mClassType != null)
                {
                    if (mMethod == null)
                    {
                        mMethod = LSScriptsMgr.Instance.GetMethod(mClassType, mMethodName);
                        _CheckInvokeMethod(mMethod);
                    }
                    return LSScriptsMgr.Instance.Invoke(mMethod, mClassThis);
                }
                else if (mMonoObj != null)
                {
                    // The MonoBehaviour method is looked up by reflection on every call, unlike
                    // the cached script method.
                    System.Reflection.MethodInfo info = mMonoObj.GetType().GetMethod(mMethodName, mSearchFlag);
                    _CheckMonoMethod(info);
                    return info.Invoke(mMonoObj, null);
                }
            }
            return _Make_Delegate(mUserData, false);
        }

        private object _Make_Delegate<T1>(T1 val1, bool hasUserData) {
            if (!hasUserData)
            {
                if (mClassType != null)
                {
                    if (mMethod == null)
                    {
                        // The parameter types come from this first call's runtime argument, and
                        // later calls reuse the cached method without checking the types again.
                        CLRSharp.MethodParamList methodParam = LSScriptsMgr.Instance.MakeParams(val1);
                        mMethod = LSScriptsMgr.Instance.GetMethod(mClassType, mMethodName, methodParam);
                        _CheckInvokeMethod(mMethod, methodParam);
                    }
                    return LSScriptsMgr.Instance.Invoke(mMethod, mClassThis, new object[] { val1 });
                }
                else if (mMonoObj != null)
                {
                    System.Reflection.MethodInfo info = mMonoObj.GetType().GetMethod(mMethodName, mSearchFlag);
                    _CheckMonoMethod(info);
                    return info.Invoke(mMonoObj, new object[] { val1 });
                }
            }
            // With the flag set, mUserData becomes the first argument and val1 the second, e.g.
            // Delegate_Void(3) calls the target with (mUserData, 3).
            return _Make_Delegate(mUserData, val1, false);
        }

        private object _Make_Delegate<T1, T2>(T1 val1, T2 val2, bool hasUserData)
        {
            if (!hasUserData)
            {
                if (mClassType != null)
                {
                    if (mMethod == null)
                    {
                        CLRSharp.MethodParamList methodParam = LSScriptsMgr.Instance.MakeParams(val1, val2);
                        mMethod = LSScriptsMgr.Instance.GetMethod(mClassType, mMethodName, methodParam);
                        _CheckInvokeMethod(mMethod, methodParam);
                    }
                    return LSScriptsMgr.Instance.Invoke(mMethod, mClassThis, new object[] { val1, val2 });
                }
                else if (mMonoObj != null)
                {
                    System.Reflection.MethodInfo info = mMonoObj.GetType().GetMethod(mMethodName, mSearchFlag);
                    _CheckMonoMethod(info);
                    return info.Invoke(mMonoObj, new object[] { val1, val2 });
                }
            }
            // Passes on to the three-argument form with mUserData first, which is why user data
            // allows at most two caller arguments.
            return _Make_Delegate(mUserData, val1, val2, false);
        }

        private object _Make_Delegate<T1, T2, T3>(T1 val1, T2 val2, T3 val3, bool hasUserData)
        {
            // The three-argument form has no larger form to pass user data on to, so a set flag
            // makes it throw.
            if (hasUserData) {
                throw new System.Exception("带有UserData的Delegate只支持最多2个参数！");
            }

            if (mClassType != null)
            {
                if (mMethod == null)
                {
                    CLRSharp.MethodParamList methodParam = LSScriptsMgr.Instance.MakeParams(val1, val2, val3);
                    mMethod = LSScriptsMgr.Instance.GetMethod(mClassType, mMethodName, methodParam);
                    _CheckInvokeMethod(mMethod, methodParam);
                }

            }
            else if (mMonoObj != null)
            {
                System.Reflection.MethodInfo info = mMonoObj.GetType().GetMethod(mMethodName, mSearchFlag);
                _CheckMonoMethod(info);
                return info.Invoke(mMonoObj, new object[] { val1, val2, val3 });
            }
            return LSScriptsMgr.Instance.Invoke(mMethod, mClassThis, new object[] { val1, val2, val3 });
        }

        public void Delegate_Void()
        {
            _Make_Delegate(mHasUserData);
        }

        public void Delegate_Void(bool val1)
        {
            _Make_Delegate(val1, mHasUserData);
        }

        public void Delegate_Void(float val1)
        {
            _Make_Delegate(val1, mHasUserData);
        }

        public void Delegate_Void(int val1)
        {
            _Make_Delegate(val1, mHasUserData);
        }

        public void Delegate_Void(string val1)
        {
            _Make_Delegate(val1, mHasUserData);
        }

        /// <summary>
        /// Overload resolution picks the typed overloads above for bool, float, int and string
        /// arguments; other values land here.
        /// </summary>
        public void Delegate_Void(object val1)
        {
            _Make_Delegate(val1, mHasUserData);
        }

        /// <summary>
        /// The result is unboxed to bool, so a target that returns null or a non-boolean value
        /// throws.
        /// </summary>
        public bool Delegate_Bool()
        {
            return (bool)_Make_Delegate(mHasUserData);
        }

        public bool Delegate_Bool(bool val1)
        {
            return (bool)_Make_Delegate(val1, mHasUserData);
        }

        public bool Delegate_Bool(float val1)
        {
            return (bool)_Make_Delegate(val1, mHasUserData);
        }

        public bool Delegate_Bool(int val1)
        {
            return (bool)_Make_Delegate(val1, mHasUserData);
        }

        public bool Delegate_Bool(string val1)
        {
            return (bool)_Make_Delegate(val1, mHasUserData);
        }

        public bool Delegate_Bool(object val1)
        {
            return (bool)_Make_Delegate(val1, mHasUserData);
        }

        public object Delegate_Object()
        {
            return _Make_Delegate(mHasUserData);
        }

        public object Delegate_Object(object val1)
        {
            return _Make_Delegate(val1, mHasUserData);
        }

        public object Delegate_Object(object val1, object val2)
        {
            return _Make_Delegate(val1, val2, mHasUserData);
        }

        public object Delegate_Object(object val1, object val2, object val3)
        {
            return _Make_Delegate(val1, val2, val3, mHasUserData);
        }
        
    }
}
