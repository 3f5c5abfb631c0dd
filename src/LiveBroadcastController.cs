/*
 * Supplies a lazily created, scene-persistent broadcast controller whose platform members are all
 * stubs: support and state queries return false, setters ignore their value, and start or stop
 * report success at once.
 */
using UnityEngine;
using System;

public class LiveBroadcastController : MonoBehaviour
{
    static LiveBroadcastController _inst;
    public static LiveBroadcastController instance
    {
        get
        {
            if (_inst == null)
            {
                GameObject goHost = new GameObject("BroadcastCallbackReceiver");
                _inst = goHost.AddComponent<LiveBroadcastController>();

                // Keeps the receiver alive across scene loads so the single instance survives.
                DontDestroyOnLoad(goHost);
            }
            return _inst;
        }
    }

    #region Platform
    public bool IsSuppoortBroadcast()
    {
        return false;
    }

    Action<string> handlerStartBroadcast;
    Action<string> handlerStopBroadcast;

    public bool isBroadcasting { get { return false; } }

    /// <summary>
    /// Calls back immediately with an empty string, which
    /// LiveFloatingBarController.RequestStartLive reads as success; a null callback is ignored.
    /// </summary>
    public void StartBroadcast(Action<string> callback)
    {
        if (callback != null)
            callback(string.Empty);
    }

    public void StartBroadcastCallback(string error)
    {
        if (handlerStartBroadcast != null)
        {
            handlerStartBroadcast(error);
        }
    }

    public void StopBroadcast(Action<string> callback)
    {
        if (callback != null)
            callback(string.Empty);
    }

    public void StopBroadcastCallback(string error)
    {
        if (handlerStartBroadcast != null)
        {
            handlerStartBroadcast(error);
        }
    }

    public void PauseBroadcast()
    {

    }

    public bool isCameraEnabled {
        get { return false; }
        set {  }
    }

    public bool isMicrophoneEnabled { get { return false; }
        set {  }
    }
    #endregion
}
