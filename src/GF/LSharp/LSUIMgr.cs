/*
 * Opens, shows, hides and closes script-driven UIs by short name. It keeps one LSUIInfo per name,
 * created on first open and never removed, so closing only resets it and a later OpenUI
 * initializes the same entry again. Calls into a UI go through InvokeUIMethod, which forwards to
 * LSScriptsMgr with the stored type and instance.
 */
using System.Collections.Generic;
using CLRSharp;
using UnityEngine;

namespace GF.LSharp
{
    public class LSUIMgr
    {
        /// <summary>
        /// Prefixed to the short name to form the full script class name, e.g. OpenUI("Bag", root)
        /// initializes the class GF.LSharp.UI.Bag.
        /// </summary>
        private const string cLSUIPack = "GF.LSharp.UI.";
        private Dictionary<string, LSUIInfo> mDicUIs = new Dictionary<string, LSUIInfo>();
 
        private static LSUIMgr _inst = null;
        public static LSUIMgr Instance
        {
            get
            {
                if (_inst == null)
                {
                    _inst = new LSUIMgr();
                }
                return _inst;
            }
        }

        private LSUIMgr() {
        }

        public void OpenUI(string name, GameObject uiRoot) {
            LSUIInfo uiInfo = null;
            if (mDicUIs.ContainsKey(name))
            {
                uiInfo = mDicUIs[name];
            }
            else
            {
                uiInfo = new LSUIInfo();
                mDicUIs.Add(name, uiInfo);
            }
            // An already open UI is only shown again through its Show method, and uiRoot is
            // ignored in that case.
            if (uiInfo.IsOpen()) {
                ShowUI(name, true);
                return;
            }
            uiInfo.Init(cLSUIPack + name, uiRoot);

        }

        public void CloseUI(string name) {
            if (!mDicUIs.ContainsKey(name)) {
                return;
            }
            LSUIInfo uiInfo = mDicUIs[name];
            uiInfo.Uinit();
        }
        
        public object InvokeUIMethod(string name, string methodName, CLRSharp.MethodParamList paramList = null, object[] paramObjs = null) {
            if (!mDicUIs.ContainsKey(name))
            {
                return null;
            }
            LSUIInfo uiInfo = mDicUIs[name];
            // For a known but closed UI classThis is null, so the method is called with no
            // instance.
            return LSScriptsMgr.Instance.Invoke(uiInfo.classType, methodName, uiInfo.classThis, paramList, paramObjs);
        }

        public void ShowUI(string name, bool show) {
            if (!mDicUIs.ContainsKey(name))
            {
                return;
            }
            LSUIInfo uiInfo = mDicUIs[name];
            uiInfo = mDicUIs[name];
            if (!uiInfo.IsOpen())
            {                
                return;
            }
            InvokeUIMethod(name, show ? "Show" : "Hide");
        }

        public void CloseAllUI()
        {
            foreach (KeyValuePair<string, LSUIInfo> kv in mDicUIs)
            {
                // Uinit skips closed entries itself, and every entry stays in the dictionary.
                kv.Value.Uinit();
            }
        }

        public object GetClassThis(string name) {
            if (!mDicUIs.ContainsKey(name))
            {
                return null;
            }
            return mDicUIs[name].classThis;
        }

    }
}
