/*
 * Holds one instance, made by the static constructor, that gives access to the current Android
 * activity and to a Java tools class. Both handles are created on first access and cached, so
 * every later read returns the same object.
 */
using UnityEngine;

public class TorrerioToolsAndroid {
    static TorrerioToolsAndroid _inst ;
    public static TorrerioToolsAndroid instance{
        get{
            return _inst;
        }
    }

    static TorrerioToolsAndroid(){
        _inst = new TorrerioToolsAndroid();
    }

    AndroidJavaObject _mActivity ;
    public AndroidJavaObject mActivity{
        get{
            if(_mActivity == null){
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                // Reads the currentActivity static field of UnityPlayer once; later reads return
                // the cached object.
                _mActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
            return _mActivity;
        }
    }

    AndroidJavaClass _mClass;
    public AndroidJavaClass mClass{
        get{
            if(_mClass == null){
                // Created on first access and reused by each later caller.
                _mClass = new AndroidJavaClass("com.eldadex.micasdk.SDKTools");
            }
            return _mClass;
        }
    }
}
