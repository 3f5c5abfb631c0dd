/*
 * Keeps one hidden GameObject whose OnPause and OnResume run the callbacks passed to SetListener.
 * SetListener creates it on first use and replaces both callbacks on later calls, while
 * ClearListener destroys it. On Android each call also switches the native activity listener on or
 * off through CallStatic.
 */
using UnityEngine;
using System;
using MonoGF;

public class DeviceFocusListener : MonoBehaviour
{
    static DeviceFocusListener _inst;
    Action handlerOnPause;
    Action handlerOnSResume;

    public static void SetListener(Action onPause, Action onResume)
    {
        if(_inst==null)
        {
            GameObject go = new GameObject("_ActivityListener");
            _inst = go.AddComponent<DeviceFocusListener>();
        }
        _inst.handlerOnPause = onPause;
        _inst.handlerOnSResume = onResume;

        if(Application.platform == RuntimePlatform.Android)
            TorrerioToolsAndroid.instance.mClass.CallStatic("SwitchActivityListener", new object[] { true });
    }

    public static void ClearListener()
    {
        if(_inst!=null)
        {
            Destroy(_inst.gameObject);
            // Reset so the next SetListener builds a fresh object instead of using the destroyed
            // one.
            _inst=null;
        }
        
        if(Application.platform == RuntimePlatform.Android)
            TorrerioToolsAndroid.instance.mClass.CallStatic("SwitchActivityListener", new object[] { false });
    }

    public void OnPause()
    {
        if (handlerOnPause != null)
        {
            handlerOnPause();
        }
    }

    public void OnResume()
    {
        if (handlerOnSResume != null)
        {
            handlerOnSResume();
        }
    }
}
