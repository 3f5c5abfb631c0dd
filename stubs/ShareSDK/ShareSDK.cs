// Stand-in for cn.sharesdk.unity3d.ShareSDK (ShareSDK for Unity): answers every share as a device without the share service would: failed.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        static ShareSDK current;
        int lastRequestId;

        public EventHandler shareHandler;

        // The SDK's object, made on first use and kept across scene loads.
        public static ShareSDK instance
        {
            get
            {
                if (current == null)
                {
                    GameObject go = new GameObject("ShareSDK");
                    DontDestroyOnLoad(go);
                    current = go.AddComponent<ShareSDK>();
                }
                return current;
            }
        }

        public int ShowShareContentEditor(PlatformType platform, ShareContent content)
        {
            int reqID = ++lastRequestId;
            Hashtable data = new Hashtable();
            data["error_code"] = -1;
            data["error_msg"] = "share service not available";
            if (shareHandler != null) shareHandler(reqID, ResponseState.Fail, platform, data);
            return reqID;
        }
    }
}
