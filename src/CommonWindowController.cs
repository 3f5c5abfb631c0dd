/*
 * Base for singleton windows where each subclass T gets its own static instance and window object,
 * because static fields are separate per closed generic type. Open instantiates a prefab from
 * Resources and points its Canvas at the main camera. Instance is filled by the constructor when a
 * T component is created, for example one carried on the prefab. Show, Hide and Close act on the
 * stored window object, and Close clears both statics so isExist and Instance report a closed
 * window.
 */
using UnityEngine;

public class CommonWindowController<T> : MonoBehaviour where T : CommonWindowController<T> 
{

    /// <summary>
    /// Runs when Unity creates the component, so the most recently created T becomes Instance.
    /// </summary>
    public CommonWindowController()
    {
        CommonWindowController<T>.msInstance = this as T;
    }

    static T msInstance = null;
    public static T Instance
    {
        get
        {
            return msInstance;
        }
        private set
        {
            msInstance = value;
        }
    }

    static GameObject mWndObject = null;

    public static bool isExist
    {
        get
        {
            return mWndObject != null;
        }
    }

    public virtual void InitExTextElement()
    {
        if (mWndObject == null)
        {
            return;
        }
        // Passing true includes inactive children, so hidden text elements are initialised too.
        ExText[] texts = mWndObject.GetComponentsInChildren<ExText>(true);
        if (texts != null)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                if (texts[i] != null)
                {
                    texts[i].InitTextData();
                }
                else
                {
                    Debug.LogWarning("The component ExText you want to Init was not exist!");
                }

            }
        }
        else
        {
            Debug.LogWarning("The scnen was not contain ExText component !");
        }
    }

    public static void Open(string PrefabName)
    {
        // Opening twice destroys the earlier window rather than reusing it, after logging an
        // error.
        if (mWndObject != null)
        {
            NDebug.LogError("Window:" + PrefabName + "The window already opened!!!!");
            Destroy(mWndObject);
        }
        NDebug.Log("Wnd Open: " + PrefabName);
        mWndObject = GameObject.Instantiate(Resources.Load(PrefabName)) as GameObject;
        Canvas canvas = mWndObject.transform.GetComponent<Canvas>();
        if (canvas != null)
        {
            canvas.worldCamera = Camera.main;
        }
        mWndObject.SetActive(true);
    }

    public virtual void Close()
    {

        mWndObject.SetActive(false);
        Utility.Destroy(mWndObject);
        mWndObject = null;
        msInstance = null;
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

    /// <summary>
    /// Searches the whole window, then sets the found object's active state, which defaults to
    /// visible.
    /// </summary>
    public GameObject FindChild(string name, bool setActive = true)
    {
        if (msInstance == null)
        {
            return null;
        }
        GameObject go = FindChild(name, mWndObject);
        go.SetActive(setActive);
        return go;
    }

    public GameObject FindChild(string name, GameObject parent)
    {
        if (msInstance == null)
        {
            return null;
        }
        // Includes the parent itself and inactive descendants; the first match in hierarchy order
        // wins, so duplicate names return the earliest one.
        Transform[] transforms = parent.GetComponentsInChildren<Transform>(true);
        foreach (Transform t in transforms)
        {
            if (t.name == name)
            {
                return t.gameObject;
            }
        }
        return null;
    }

}
