/*
 * Generic base for UI elements, where T is the concrete subclass. Awake runs the setup once: the
 * subclass's InitUIElements, then InitTextData on every ExText under the holder's root. uiHolder
 * creates a CommonUIElemHolder for this GameObject on first access, and OnDestroy clears it if one
 * was created.
 */
using GF.LSharp;
using UnityEngine;

public abstract class _tBaseUIElement<T> : MonoBehaviour where T : _tBaseUIElement<T>
{
    public virtual void OnDestroy()
    {
        if (mUiHolder != null)
        {
            mUiHolder.Clear();
        }
    }
    /// <summary>
    /// Subclasses that override Awake must call this base version, or InitUIElements and the ExText
    /// setup never run.
    /// </summary>
    public virtual void Awake()
    {
        // The inited flag keeps a repeated Awake call from running the setup twice.
        if (inited)
        {
            return;
        }

        inited = true;
        InitUIElements();
        InitExTextElement();
    }

    public virtual void InitExTextElement()
    {
        // Reading uiHolder here creates the holder if it is missing. The method then returns early
        // only when the holder has no root.
        if (uiHolder == null || uiHolder.mRoot == null)
        {
            return;
        }

        var uiTexts = mUiHolder.mRoot.GetComponentsInChildren<ExText>(true);
        if (uiTexts != null)
        {
            for (int i = 0; i < uiTexts.Length; i++)
            {
                if (uiTexts[i] != null)
                {
                    uiTexts[i].InitTextData();
                }
                else
                {
                    Debug.LogWarning("The component ExText you want to Init was not exist! Name was =====>" + uiTexts[i].name);
                }
            }
        }
        else
        {
            Debug.LogWarning("The scnen was not contain ExText component !");
        }
    }

    public RectTransform rectTransform
    {
        get
        {
            return this.transform as RectTransform;
        }
    }

    protected abstract void InitUIElements();

    public LsDelegate RegisterDelegate(string method, bool hasUserData = false)
    {
        // Registers the named method on this instance with LSDelegateMgr.Instance and returns the
        // result.
        return LSDelegateMgr.Instance.RegisterDelegate(this, method, hasUserData);
    }

    public CommonUIElemHolder uiHolder
    {
        get
        {
            if (mUiHolder == null)
            {
                mUiHolder = new CommonUIElemHolder(gameObject);
            }
            return mUiHolder;
        }
    }
    private CommonUIElemHolder mUiHolder;

    private bool inited = false;
}
