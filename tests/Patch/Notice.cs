// A screen of the patch, opened by LSUIMgr on a root object (GF.LSharp.UI.<name>: Init, then Uinit when closed).
using CLRSharp;
using UnityEngine;
using UnityEngine.UI;

namespace GF.LSharp.UI
{
    public class Notice
    {
        GameObject root;

        public void Init(ICLRType type, GameObject uiRoot)
        {
            root = uiRoot;
            root.AddComponent<Text>().text = "patched " + type.Name;
        }

        public void Uinit()
        {
            Object.Destroy(root);
        }
    }
}
