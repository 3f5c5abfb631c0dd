/*
 * Loads sprites by relative path, caching them in memory and on disk under persistentDataPath.
 * GetSprite answers from the memory cache at once. Otherwise it records the callback, then either
 * reads the local file or downloads the image, writes it to disk and reads it back. Both routes
 * finish in ReadLocalSprite, which caches the sprite, then invokes and clears the pending
 * callback. The component is created on demand through instance.
 */
using System.IO;
using System.Collections;
using System;
using UnityEngine;
using System.Collections.Generic;


public class CommonPictureFileController : MonoBehaviour {
    private static CommonPictureFileController _inst;
    public static CommonPictureFileController instance{
        get{
            if(_inst == null){
                GameObject obj = new GameObject("PictureFileLoader");
                _inst = obj.AddComponent<CommonPictureFileController>();
            }
            return _inst;
        }
    }
    /// <summary>
    /// File URL form for WWW reads. savePathDirect is the plain path for System.IO calls.
    /// </summary>
    private static readonly string savePath = string.Format("file:///{0}/", Application.persistentDataPath);
    private static readonly string savePathDirect = Application.persistentDataPath + "/";
    private Dictionary<string, Sprite> dictBannerImage = new Dictionary<string, Sprite>();
    /// <summary>
    /// Holds one pending callback per path.
    /// </summary>
    private Dictionary<string, Action<Sprite>> dictCallbacks = new Dictionary<string, Action<Sprite>>();

    /// <summary>
    /// 图片加载都用此方法
    /// </summary>
    public void GetSprite(string path, Action<Sprite> callback)
    {
        if (dictBannerImage.ContainsKey(path))
        {
            callback(dictBannerImage[path]);
            return;
        }
        if (dictCallbacks.ContainsKey(path))
        {
            // A repeat request replaces the stored callback and still starts its own load.
            // Whichever load finishes first calls the latest callback and removes it.
            dictCallbacks[path] = callback;
        }
        else
        {
            dictCallbacks.Add(path, callback);
        }

        if (!File.Exists(savePathDirect + path))
        {
            string savePick = "http://cdn.example/{0}?t={1}";
            // Appends a random query value from 1 to 999 to each download URL.
            WWW www = new WWW(string.Format(savePick, path, UnityEngine.Random.Range(1, 1000)));
            StartCoroutine(WaitForRequestBanner(www, path));
        }
        else
        {
            StartCoroutine(ReadLocalSprite(path));
        }
    }

    /// <summary>
    /// 下载图片并保存
    /// </summary>
    private IEnumerator WaitForRequestBanner(WWW www, string name)
    {
        yield return www;
        // On error, the pending callback receives null and nothing is written.
        if (!string.IsNullOrEmpty(www.error))
        {
            if (dictCallbacks.ContainsKey(name))
            {
                dictCallbacks[name](null);
                dictCallbacks.Remove(name);
            }
            yield break;
        }
        //创建文件夹
        CreateFolder(Path.GetDirectoryName(savePathDirect + name));
        // Skips writing when the file already exists, for example when another download of the
        // same path saved it first.
        if (!File.Exists(savePathDirect + name))
        {
            FileStream fs = new FileStream(savePathDirect + name, FileMode.Create);
            fs.Write(www.bytes, 0, www.bytes.Length);
            fs.Flush();
            fs.Close();
        }
        www.Dispose();
        StartCoroutine(ReadLocalSprite(name));
    }

    /// <summary>
    /// 读取本地图片并显示
    /// </summary>
    private IEnumerator ReadLocalSprite(string name)
    {
        NDebug.Log("加载图片：" + name );
        WWW www = new WWW(savePath + name);
        yield return www;
        // The sprite covers the whole decoded texture with a centered pivot.
        Texture2D tex2d = www.texture;
        Sprite sprtBanner = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(0.5f, 0.5f));
        // The first sprite created for a path stays cached; later loads of the same path are not
        // stored.
        if (!dictBannerImage.ContainsKey(name))
        {
            dictBannerImage.Add(name, sprtBanner);
        }
        if (dictCallbacks.ContainsKey(name))
        {
            dictCallbacks[name](sprtBanner);
            dictCallbacks.Remove(name);
        }
        www.Dispose();
    }

    void CreateFolder(string path)
    {
        // Builds missing parent folders first, recursing until it reaches an existing ancestor.
        if (Directory.Exists(path)) return;

        //递归创建父路径文件夹
        string directory = Path.GetDirectoryName(path.TrimEnd('/'));
        if (!Directory.Exists(directory))
        {
            CreateFolder(directory);
        }

        //创建文件夹
        Directory.CreateDirectory(path);
    }

    void OnDestroy()
    {
        // Clears the caches and the singleton, so the next instance access creates a fresh loader.
        dictBannerImage = null;
        dictCallbacks = null;
        _inst = null;
    }
}
