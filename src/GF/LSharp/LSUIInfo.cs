/*
 * Holds one script-side UI. Init looks up the class, constructs it, and calls its Init(ICLRType,
 * GameObject) with the type and the root object. Uinit calls the script's Uinit, unregisters every
 * delegate keyed by the type name and drops the instance, so IsOpen turns false while classType is
 * kept.
 */
using CLRSharp;
using UnityEngine;

namespace GF.LSharp
{
    class LSUIInfo
    {
        public ICLRType classType;
        public object classThis;

        public void Init(string name, GameObject uiRoot) {
            classType = LSScriptsMgr.Instance.GetClassType(name);
            classThis = LSScriptsMgr.Instance.InvokeCtor(classType);
            MethodParamList paramList = LSScriptsMgr.Instance.MakeParams<ICLRType, GameObject>();
            LSScriptsMgr.Instance.Invoke(classType, "Init", classThis, paramList, new object[] { classType, uiRoot });
        }

        public void Uinit() {
            if (!IsOpen())
            {
                return;
            }
            LSScriptsMgr.Instance.Invoke(classType, "Uinit", classThis, null, null);
            LSDelegateMgr.Instance.UnregisterDelegateByType(classType);
            classThis = null;
        }

        public bool IsOpen() {
            return !(classThis == null);
        }

    }
}
