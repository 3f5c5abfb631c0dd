/*
 * Window base that loads its prefab through ResManager, optionally under a parent, and makes sure
 * the new window carries a T component, which becomes Instance. Each T keeps its own static window
 * object, so isExist, Show, Hide and Close act on the latest window opened for that type, and
 * Close destroys it and clears the reference.
 */
using UnityEngine;

public abstract class _tBaseUIInstanceDynamic<T> : _tBaseUIInstance<T> where T : _tBaseUIInstanceDynamic<T>
{
    static GameObject mWndObject = null;

    public static bool isExist
    {
        get
        {
            return mWndObject != null;
        }
    }

    public static void Open(string PrefabName, Transform parent = null)
    {
        if (mWndObject != null)
        {
            NDebug.LogError("Window:" + PrefabName + "The window already opened!!!!");
            Utility.Destroy(mWndObject);
        }
        NDebug.Log("Wnd Open: " + PrefabName);
        mWndObject = GameObject.Instantiate(ResManager.GetObjectByPath(PrefabName)) as GameObject;
        Canvas canvas = mWndObject.transform.GetComponent<Canvas>();
        if (canvas != null)
        {
            canvas.worldCamera = Camera.main;
        }
        if (parent != null)
        {
            // Passing false keeps the prefab's local layout instead of preserving its world
            // position under the new parent.
            mWndObject.transform.SetParent(parent, false);
        }
        // T is added when the prefab lacks it, so Instance refers to a component on the new
        // window.
        T comBaseWindow = mWndObject.GetComponent<T>();
        if (comBaseWindow == null)
        {
            comBaseWindow = mWndObject.AddComponent<T>();
        }
        Instance = comBaseWindow;
        mWndObject.SetActive(true);
    }

    public virtual void Close()
    {
        if (isExist)
        {
            mWndObject.SetActive(false);
            Utility.Destroy(mWndObject);
            mWndObject = null;
        }
    }

    public virtual void Show()
    {
        if (isExist)
        {
            mWndObject.SetActive(true);
        }
    }

    public virtual void Hide()
    {
        if (isExist)
        {
            mWndObject.SetActive(false);
        }
    }
}
