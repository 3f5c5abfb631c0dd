/*
 * Caches lookups of GameObjects and components beneath one root object, keyed by child path plus
 * requested type, so repeated queries skip the hierarchy search. GetUIElement checks the cache and
 * calls GetElement only on a miss or when the cached Unity object has been destroyed. Clear
 * detaches Image sprites from every cached entry before dropping the cache and the root.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonUIElemHolder
{
    public GameObject mRoot;

    /// <summary>
    /// Keys look like "Panel/Button_UnityEngine.UI.Button", so the same path cached as GameObject
    /// and as Image gets two separate entries.
    /// </summary>
    private Dictionary<string, Object> dictUIElements = new Dictionary<string, Object>();

    public CommonUIElemHolder(GameObject root)
    {
        this.mRoot = root;
    }

    public void Clear()
    {
        if (dictUIElements != null)
        {
            foreach (Object val in dictUIElements.Values)
            {
                if (val != null)
                {
                    UnityEngine.UI.Image image;
                    if (val is GameObject)
                    {
                        image = (val as GameObject).GetComponent<UnityEngine.UI.Image>();
                    }
                    else
                    {
                    image = (val as Component).GetComponent<UnityEngine.UI.Image>();
                    }
                    if (image != null)
                    {
                        image.sprite = null;
                    }
                }
            }            
            dictUIElements.Clear();
        }
        mRoot = null;
    }

    /// <summary>
    /// Uses the type's full name as the child path, so asking for UnityEngine.UI.Image searches for
    /// a child with that exact name.
    /// </summary>
    public ET GetUIElement<ET>() where ET : Object
    {
        return GetUIElement<ET>(typeof(ET).ToString());
    }

    public ET GetUIElement<ET>(string pathName) where ET : Object
    {
        string key = string.Format("{0}_{1}", pathName, typeof(ET).ToString());
        if (!dictUIElements.ContainsKey(key))
        {
            dictUIElements.Add(key, GetElement<ET>(pathName));
        }
        else
        {
            // Unity's overloaded bool test is false for null and for destroyed objects, so a stale
            // entry or an earlier failed lookup is fetched again instead of returned.
            if (!dictUIElements[key])
            {
                dictUIElements[key] = GetElement<ET>(pathName);
            }
        }
        return dictUIElements[key] as ET;
    }

    private Object GetElement<ET>(string pathName) where ET : Object
    {
        Transform trans;
        // An empty path means the root itself; any other path is resolved relative to the root,
        // slash separated.
        if (pathName == string.Empty)
        {
            trans = mRoot.transform;
        }
        else
        {
            trans = mRoot.transform.FindChild(pathName);
        }
        if (trans == null)
        {
            NDebug.LogError(string.Format("未能从{0}中找到{1}", mRoot.name, pathName));
            return null;
        }

        Object val = null;
        // GameObject is not a component, so it is taken from the transform directly; every other
        // type is fetched with GetComponent, and a null result is logged and returned.
        if ( typeof(ET) != typeof(GameObject))
        {
            val = trans.GetComponent<ET>();
            if (val == null)
            {
                NDebug.LogError(string.Format("GameObject {0}/{1} 中，未找到{2}组件", mRoot.name, pathName, typeof(ET)));
                return null;
            }
        }
        else
        {
            val = trans.gameObject;
        }

        return val;
    }
}
