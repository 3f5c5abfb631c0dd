/*
 * Swaps parts of the running scene's UI for prefabs looked up through ResManager: one element, the
 * background, or a whole canvas. A lazily created singleton does the work and survives scene
 * loads. Background and canvas loads copy their arguments into fields, then give ResManager a
 * handler that replays the last stored request, so a null lookup can be rerun later with the same
 * settings. Each new object is parented beside the one it replaces and copies its anchored
 * position; the old one is then destroyed, kept behind, or deactivated.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using GF.Battle;

public class WebplayerGUIPrefabLoader : MonoBehaviour 
{
    private static WebplayerGUIPrefabLoader _instance;
    /// <summary>
    /// Created on first access with DontDestroyOnLoad; OnDestroy clears the field, so a later
    /// access builds a fresh object.
    /// </summary>
    public static WebplayerGUIPrefabLoader instance {
        get {
            if (_instance == null) {
                GameObject go = new GameObject("WebplayerGUIPrefabLoader");
                _instance = go.AddComponent<WebplayerGUIPrefabLoader>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    void OnDestroy()
    {
        _instance = null;
    }

    void Start()
    {

    }
    public T LoadUIPrefabByPath<T>(string path, GameObject obj2BeReplaced, Action callback = null)
    {
        GameObject go = ResManager.GetObjectByPath(path, ".prefab", callback)  as GameObject;
        if (go == null) {
        } else {
            string gunCode = Path.GetFileNameWithoutExtension(path);
            GameObject obj = (GameObject) UnityEngine.Object.Instantiate(go);
            if (obj2BeReplaced == null)
            {
                return default(T);
            }
            // worldPositionStays false keeps the prefab's local layout, and copying
            // anchoredPosition puts it where the old element sat; both objects need a
            // RectTransform.
            obj.transform.SetParent(obj2BeReplaced.transform.parent, false);
            obj.GetComponent<RectTransform>().anchoredPosition = obj2BeReplaced.GetComponent<RectTransform>().anchoredPosition;
            // Destroy is deferred to the end of the frame, so the old element still exists while
            // the caller uses the returned component.
            Destroy(obj2BeReplaced);

            return obj.GetComponent<T>();

        }
        return default(T);

    }
    string m_backgroundPath = string.Empty;
    string m_backgroundReplacePath = "Canvas/Background";
    public void DisplayBackgroundWithDefaultPath(string replacePath = "Canvas/Background")
    {
        DisplayBackground("BackgroundPrefabs/" + Application.loadedLevelName + "Background", replacePath);
    }
    public void DisplayBackground(string path, string replacePath = "Canvas/Background")
    {
        // A later call overwrites these fields, so only the newest background request is replayed.
        m_backgroundPath = path;
        m_backgroundReplacePath = replacePath;
        GameObject go = ResManager.GetObjectByPath(path, ".prefab", DisplayBackgroundCallbackHandler) as GameObject;
        if (go == null)
        {
            return;
        }
        NDebug.Log("开始替换背景", string.Empty);
        GameObject obj2BeReplaced = GameObject.Find(replacePath);
        if (obj2BeReplaced == null)
        {
            obj2BeReplaced = GameObject.Find("Canvas/background");
            if (obj2BeReplaced == null)
            {
                return;
            }
        }
       
        string gunCode = Path.GetFileNameWithoutExtension(path);
        GameObject obj = (GameObject)UnityEngine.Object.Instantiate(go);
        obj.transform.SetParent(obj2BeReplaced.transform.parent, false);
        obj.GetComponent<RectTransform>().anchoredPosition = obj2BeReplaced.GetComponent<RectTransform>().anchoredPosition;
        // With children [Old, X], the first move gives [New, Old, X] and the second gives [Old,
        // New, X], so the new background follows the old one and draws over it.
        obj.transform.SetAsFirstSibling();
        obj2BeReplaced.transform.SetAsFirstSibling();
        NDebug.Log("结束替换背景", string.Empty);
        
    }
    public void DisplayBackgroundCallbackHandler()
    {
        // Retries with the replace path stored by the last call.
        DisplayBackground(m_backgroundPath, m_backgroundReplacePath);
    }
    public bool LoadDefaultCanvas(bool refreshCleanUGUI = true, GameObject objController = null)
    {
        return LoadCanvasAsync("WebPlayerUICanvas/" + Application.loadedLevelName + "/" + Application.loadedLevelName + "Canvas", "Canvas", refreshCleanUGUI, objController);
    }
    public bool LoadCanvasByName(string canvasName = "", string replacePath = "Canvas",bool refreshCleanUGUI = true, GameObject objController = null)
    {
        // An empty name falls back to the level's default prefab but keeps the given replacePath,
        // e.g. WebPlayerUICanvas/Main/MainCanvas for level Main; a null name throws here.
        if (canvasName.Equals(string.Empty))
        {
            return LoadCanvasAsync("WebPlayerUICanvas/" + Application.loadedLevelName + "/" + Application.loadedLevelName + "Canvas", replacePath, refreshCleanUGUI, objController);
        }
        return LoadCanvasAsync("WebPlayerUICanvas/" + Application.loadedLevelName + "/" + canvasName, replacePath, refreshCleanUGUI, objController);
    }
    string m_canvasPath = string.Empty;
    string m_canvasReplacePath = "Canvas";
    bool m_canvasRefreshCleanUGUI = true;
    GameObject m_canvasController = null;
    public bool LoadCanvasAsync(string path, string replacePath = "Canvas" ,bool refreshCleanUGUI = true, GameObject objController = null)
    {
        // GameObject.Find skips inactive objects, so a canvas hidden by an earlier call is not
        // found again.
        GameObject canvas = GameObject.Find(replacePath); 
        if (canvas)
        {
            canvas.tag = "Untagged";
            if (canvas.name.Contains("Clone"))
            {
                return false;
            }
        } 
        m_canvasPath = path;
        m_canvasReplacePath = replacePath;
        m_canvasRefreshCleanUGUI = refreshCleanUGUI;
        m_canvasController = objController;
        GameObject go = ResManager.GetObjectByPath(path, ".prefab", LoadCanvasAsyncCallbackHandler) as GameObject;
        if (go == null)
        {
            return false;
        }
        NDebug.Log("开始替换Canvas", string.Empty);

        string gunCode = Path.GetFileNameWithoutExtension(path);
        // A live object named after the prefab file plus (Clone) counts as already loaded, so true
        // is returned without making another copy.
        GameObject checkObj = GameObject.Find(gunCode + "(Clone)");
        if (checkObj != null) {
            return true;
        }
        GameObject obj = (GameObject)UnityEngine.Object.Instantiate(go);
        Canvas[] cans = obj.GetComponentsInChildren<Canvas>();
        foreach (Canvas can in cans)
        {
            can.worldCamera = Camera.main;
        }
        if (objController != null)
        {
            objController.SetActive(false);
        }
        // The old canvas is hidden and moved to the front of its siblings, not destroyed.
        if (canvas != null)
        {
            canvas.SetActive(false);
            canvas.transform.SetAsFirstSibling();
        }
        // The rename lets the next GameObject.Find(replacePath) locate this clone.
        obj.name = replacePath;
        NDebug.Log("结束替换Canvas", string.Empty);
        if (refreshCleanUGUI)
        {
            // An existing UGUIClean object is replaced by a new one carrying CleanUGUIRes; if none
            // exists, none is created.
            GameObject ugui = GameObject.Find("UGUIClean");
            if (ugui != null)
            {
                Destroy(ugui);
                GameObject uguiClear = new GameObject("UGUIClean");
                CleanUGUIRes cleaner = uguiClear.AddComponent<CleanUGUIRes>();
            }
        }
        return true;
    }

    public void LoadCanvasAsyncCallbackHandler()
    { 
        // Retries with the replacePath, flag and controller stored by the last call.
        LoadCanvasAsync(m_canvasPath, m_canvasReplacePath, m_canvasRefreshCleanUGUI, m_canvasController); 
    }
}
