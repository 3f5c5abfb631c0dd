/*
 * Under the scene's "Canvas" and "EventCanvas" objects, AddCanvas switches on every inactive
 * object and enables every disabled Image after a level loads, and records what it changed so
 * Start can put those states back. AddCanvas must therefore run before Start, or the restore lists
 * are empty. On destruction the component clears the sprites of every recorded Image and unloads
 * selected asset bundles held in ResManager.abpath_AB. It also nulls the cached objects in
 * ResManager's other dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class CleanUGUIRes : MonoBehaviour 
{

    /// <summary>
    /// Overwritten by each AddCanvas call, so after both calls it holds the transforms of the last
    /// canvas that was found.
    /// </summary>
    public RectTransform[] renders; //所有UI控件
    public List<GameObject> inactiveObjects = new List<GameObject>(); //未激活的UI控件
    public List<Image> disabledImages = new List<Image>(); //禁止的image控件
    /// <summary>
    /// Like disabledImages, this list is not cleared between loads, so it grows with each AddCanvas
    /// call; OnDestroy walks it to drop sprite references.
    /// </summary>
    List<Image> allImages = new List<Image>(); //所有Image控件
    /// <summary>
    /// 场景加载完成，进行UI资源的清理设置
    /// </summary>
    void OnLevelWasLoaded()
    {
        inactiveObjects = new List<GameObject>();
        AddCanvas("Canvas");
        AddCanvas("EventCanvas");
    }
    public void AddCanvas(string name)
    {
        // GameObject.Find only returns active objects, so an inactive or missing canvas makes this
        // call do nothing.
        GameObject goCanvas = GameObject.Find(name);
        if(goCanvas == null)
        {
            return;
        }
        //获取所有canvas：包括未显示出来的UI对象；
        renders = goCanvas.GetComponentsInChildren<RectTransform>(true);
        //设置UI控件可见，方便SetActive控制物体。UGUI控件激活，并忽略UI控件的影响
        for (int i = 0; i < renders.Length; i++)
        {
            // The search above passed true, so inactive children are included; each object
            // switched on here is remembered so Start can switch it off again.
            if (renders[i].gameObject.activeSelf == false)
            {
                renders[i].gameObject.SetActive(true);
                //添加到列表中，用于后续的隐藏处理
                inactiveObjects.Add(renders[i].gameObject);
            }
        }
        //启用被禁用的Image
        Image[] imgs = goCanvas.GetComponentsInChildren<Image>(true);
        for (int i = 0; i < imgs.Length; i++)
        {
            if (imgs[i].enabled == false)
            {
                imgs[i].enabled = true;
                // Only Images that were disabled are recorded, so Start disables exactly these
                // again and leaves already enabled ones alone.
                disabledImages.Add(imgs[i]);
            }
        }
        allImages.AddRange(imgs);
    }

	// Use this for initialization
	void Start () 
    {
        //将在其他场景之前激活的UGUI控件进行禁用
        for (int i = 0, cnt = inactiveObjects.Count; i < cnt; i++)
        {
            // Reverses the activation done in AddCanvas.
            inactiveObjects[i].SetActive(false);
        }

        //禁用Image
        for (int i = 0, cnt = disabledImages.Count; i < cnt; i++)
        {
            disabledImages[i].enabled = false;
        }
	}

    /// <summary>
    /// 场景销毁的时候释放
    /// </summary>
    void OnDestroy()
    {
        //释放所有Image对象
        for (int i = 0, cnt = allImages.Count; i < cnt; i++)
        {
            // Unity reports destroyed components as equal to null, so Images removed since
            // AddCanvas are skipped.
            if (allImages[i] != null)
            {
                allImages[i].sprite = null;
            }
        }

        foreach(string item in ResManager.abpath_AB.Keys)
        {
            if (ResManager.abpath_AB[item] != null)
            {
                // Only these four exact names are unloaded, plus names that start with
                // "character_" and do not end in "_jpvoice": "character_x" is unloaded but
                // "character_x_jpvoice" is kept. Unload(true) also destroys objects already loaded
                // from the bundle, while the dictionary entry itself stays.
                if (item == "resource_spine" || item == "resource_spine_he" ||
                    item == "resource_pic_he" ||
                    item == "resource_pic")
                {
                    NDebug.Log("卸载资源包" + item, string.Empty);
                    ResManager.abpath_AB[item].Unload(true);
                }
                else if (item.StartsWith("character_") && !item.EndsWith("_jpvoice"))
                {
                    NDebug.Log("卸载资源包" + item, string.Empty);
                    ResManager.abpath_AB[item].Unload(true);
                }
            }

        }

        NDebug.Log("清理Prefab遗留数据", string.Empty);
        {
            List<string> xkeys = new List<string>(ResManager.path_ResData.Keys);
            foreach (string key in xkeys)
            {

                if (ResManager.path_ResData[key].obj != null)
                {
                    // Only the cached object reference is cleared; the entry stays in the
                    // dictionary.
                    ResManager.path_ResData[key].obj = null;
                }

            }
        }

        {
            // The keys are copied first so entries can be set to null inside the loop, because
            // writing through the indexer while enumerating Keys can invalidate that enumerator.
            List<string> xkeys = new List<string>(ResManager.ugui_ResData.Keys);
            foreach (string key in xkeys)
            {

                if (ResManager.ugui_ResData[key] != null)
                {
                    UnityEngine.Object xobj = ResManager.ugui_ResData[key];
                    ResManager.ugui_ResData[key] = null;
                }

            }
        }

        {
            List<string> xkeys = new List<string>(ResManager.resourceObj.Keys);
            foreach (string key in xkeys)
            {

                if (ResManager.resourceObj[key] != null)
                {
                    UnityEngine.Object xobj = ResManager.resourceObj[key];
                    ResManager.resourceObj[key] = null;
                }

            }
        }


    }
    void UnLoadObject(GameObject obj)
    {
        // Inactive children are included, and each Image's sprite is passed to
        // Resources.UnloadAsset.
        Image[] imgs = obj.GetComponentsInChildren<Image>(true);
        for (int i = 0; i < imgs.Length; i++ )
        {
            Resources.UnloadAsset(imgs[i].sprite);
        }
    }
}
