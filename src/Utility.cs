/*
 * Helper functions for destroying an object together with its Canvas children and for initializing
 * every ExText under a root object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Utility
{
    /// <summary>
    /// 如果對象上有Canvas組件,則刪除Canvas下的所有子對象
    /// </summary>
    /// <param name="o"></param>
    public static void Destroy(UnityEngine.Object o)
    {
        Canvas c = null;
        // The checks compare exact types, so any Component subclass fails the second test. c then
        // stays null, and only o itself is destroyed.
        if (o.GetType() == typeof(GameObject))
        {
            c = (o as GameObject).GetComponent<Canvas>();
        }
        else if (o.GetType() == typeof(Component))
        {
            c = (o as Component).GetComponent<Canvas>();
        }
        if (c == null)
        {
            GameObject.Destroy(o);
            return;
        }
        // When a Canvas is found, each child of the canvas object is destroyed, then the canvas's
        // GameObject itself.
        for (int i = 0; i < c.transform.childCount; i++)
        {
            GameObject.Destroy(c.transform.GetChild(i).gameObject);
        }
        GameObject.Destroy(c.gameObject);
    }

    public static void InitExTextElement(GameObject root)
    {
        // Passing true includes inactive objects, so hidden ExText elements are initialized too.
        var uiTexts = root.GetComponentsInChildren<ExText>(true);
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
}
