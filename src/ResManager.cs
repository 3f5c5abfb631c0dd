using System;
using System.Collections.Generic;
using UnityEngine;
using AssetBundles;

/// <summary>
/// Loads the game's resources by path ("UGUIPrefabs/Common/CharacterList" + ".prefab"). A path
/// listed in the resource index comes from its asset bundle once that bundle is loaded; a bundle
/// not loaded yet is fetched in the background and the call returns null, running the callback
/// when it arrives. A path the index does not list comes from the resources built into the game.
/// Loaded objects are cached until ResClean (scene change) or DataClear (index dropped).
/// </summary>
public class ResManager
{
    /// <summary>
    /// Every bundle name of the index.
    /// </summary>
    public static List<string> allABNames = new List<string>();

    /// <summary>
    /// Loaded bundles by bundle name.
    /// </summary>
    public static Dictionary<string, AssetBundle> abpath_AB = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// The index: path key (path + extension) to its bundle entry and loaded object.
    /// </summary>
    public static Dictionary<string, ResObject> path_ResData = new Dictionary<string, ResObject>();

    /// <summary>
    /// Sprites cut from atlases, by path key.
    /// </summary>
    public static Dictionary<string, UnityEngine.Object> ugui_ResData = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// Objects loaded from the built-in resources, by path key.
    /// </summary>
    public static Dictionary<string, UnityEngine.Object> resourceObj = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// Build time of the index, and the addresses it names for bundles and for the app.
    /// </summary>
    public static string dabaoTime = string.Empty;
    public static string resUrl = string.Empty;
    public static string appUrl = string.Empty;

    /// <summary>
    /// Loading-screen tips.
    /// </summary>
    public static List<string> tips = new List<string>();

    /// <summary>
    /// The index marks a build whose resources have toned-down ("_he") variants; they are used
    /// until ResCenter.NORMAL is switched on.
    /// </summary>
    public static bool hexie = false;

    private const string HEXIE_SUFFIX = "_he";

    public static UnityEngine.Object GetObjectByPath(string path, string type = ".prefab", Action callbackIfDownloaded = null)
    {
        return Load(path, type, AssetType(type), callbackIfDownloaded);
    }

    public static T GetObjectByPath<T>(string path, string type = ".prefab", Action callbackIfDownloaded = null) where T : UnityEngine.Object
    {
        return Load(path, type, typeof(T), callbackIfDownloaded) as T;
    }

    /// <summary>
    /// A Spine prefab; when its bundle has to be fetched first, the container's team creation is
    /// run once it arrives.
    /// </summary>
    public static UnityEngine.Object GetSpineObjectByPath4WebPlayer(string path, string type, ResGetSpineActionContainer callbackActionContainer)
    {
        Action callback = null;
        if (callbackActionContainer != null && callbackActionContainer.callback != null)
        {
            callback = () => callbackActionContainer.callback(callbackActionContainer.selectedSpot, callbackActionContainer.teamId, callbackActionContainer.belong, callbackActionContainer.grow);
        }
        return Load(path, type, typeof(GameObject), callback);
    }

    /// <summary>
    /// A sprite of an atlas, kept in ugui_ResData.
    /// </summary>
    public static UnityEngine.Object GetAtlasClipsByPath4WebPlayer(string path, string type, Action callbackIfDownloaded = null)
    {
        string key = path + type;
        UnityEngine.Object obj;
        if (ugui_ResData.TryGetValue(key, out obj) && obj != null)
        {
            return obj;
        }
        obj = Load(path, type, typeof(Sprite), callbackIfDownloaded);
        if (obj != null)
        {
            ugui_ResData[key] = obj;
        }
        return obj;
    }

    /// <summary>
    /// The bundle holding a path, or null when the index does not list it.
    /// </summary>
    public static string GetAssetbundleNameByPath(string path, string type)
    {
        ResObject ro;
        if (path_ResData.TryGetValue(IndexKey(path + type), out ro))
        {
            return ro.resData.abName;
        }
        return null;
    }

    /// <summary>
    /// Rebuilds the index from a resource index: base bundles first, then the Japanese and Chinese
    /// voice bundles; the first bundle to list a path keeps it.
    /// </summary>
    public static void ReadResData(AssetBundleDataObject data)
    {
        allABNames.Clear();
        path_ResData.Clear();
        if (data == null)
        {
            return;
        }
        dabaoTime = data.daBaoTime;
        resUrl = data.resUrl;
        appUrl = data.appUrl;
        hexie = data.hexie;
        if (data.tips != null && data.tips.Count > 0)
        {
            tips = new List<string>(data.tips);
        }
        AddBundles(data.BaseAssetBundles);
        AddBundles(data.JPVoiceAssetBundles);
        AddBundles(data.CNVoiceAssetBundles);
    }

    /// <summary>
    /// Drops the loaded objects on a scene change, so the next scene loads what it needs afresh.
    /// The index and the loaded bundles stay.
    /// </summary>
    public static void ResClean()
    {
        foreach (ResObject ro in path_ResData.Values)
        {
            ro.obj = null;
        }
        ugui_ResData.Clear();
        resourceObj.Clear();
    }

    /// <summary>
    /// Drops everything: loaded objects, bundles and the index, so the next start reads them
    /// again.
    /// </summary>
    public static void DataClear()
    {
        ResClean();
        foreach (AssetBundle ab in abpath_AB.Values)
        {
            if (ab != null)
            {
                ab.Unload(true);
            }
        }
        abpath_AB.Clear();
        AssetBundleManager.UnloadAll();
        path_ResData.Clear();
        allABNames.Clear();
    }

    private static void AddBundles(List<AssetBundleData> bundles)
    {
        if (bundles == null)
        {
            return;
        }
        foreach (AssetBundleData ab in bundles)
        {
            if (!allABNames.Contains(ab.assetBundleName))
            {
                allABNames.Add(ab.assetBundleName);
            }
            foreach (ResData d in ab.assetAllRes)
            {
                if (!path_ResData.ContainsKey(d.pathKey))
                {
                    ResObject ro = new ResObject();
                    ro.resData = d;
                    path_ResData.Add(d.pathKey, ro);
                }
            }
        }
    }

    private static UnityEngine.Object Load(string path, string type, Type assetType, Action callbackIfDownloaded)
    {
        string key = IndexKey(path + type);
        ResObject ro;
        if (path_ResData.TryGetValue(key, out ro))
        {
            if (ro.obj != null)
            {
                return ro.obj;
            }
            string abName = ro.resData.abName;
            AssetBundle ab;
            if (abpath_AB.TryGetValue(abName, out ab) && ab != null)
            {
                ro.obj = LoadFromBundle(ab, string.IsNullOrEmpty(ro.resData.resName) ? path : ro.resData.resName, assetType);
                return ro.obj;
            }
            // Not loaded yet: fetch it; the caller gets null now and its callback later.
            ResCenter.instance.DownloadBundle(abName, callbackIfDownloaded);
            return null;
        }

        UnityEngine.Object obj;
        if (resourceObj.TryGetValue(path + type, out obj) && obj != null)
        {
            return obj;
        }
        obj = Resources.Load(path, assetType);
        if (obj != null)
        {
            resourceObj[path + type] = obj;
        }
        return obj;
    }

    /// <summary>
    /// Picks the toned-down variant of a path when the index has one and the build asks for it.
    /// </summary>
    private static string IndexKey(string pathKey)
    {
        if (hexie && !ResCenter.NORMAL)
        {
            int dot = pathKey.LastIndexOf('.');
            string variant = dot < 0 ? pathKey + HEXIE_SUFFIX : pathKey.Substring(0, dot) + HEXIE_SUFFIX + pathKey.Substring(dot);
            if (path_ResData.ContainsKey(variant))
            {
                return variant;
            }
        }
        return pathKey;
    }

    private static UnityEngine.Object LoadFromBundle(AssetBundle ab, string assetName, Type assetType)
    {
        if (assetType == typeof(GameObject))
        {
            return ab.LoadAsset<GameObject>(assetName);
        }
        if (assetType == typeof(Texture2D))
        {
            return ab.LoadAsset<Texture2D>(assetName);
        }
        if (assetType == typeof(Sprite))
        {
            return ab.LoadAsset<Sprite>(assetName);
        }
        if (assetType == typeof(TextAsset))
        {
            return ab.LoadAsset<TextAsset>(assetName);
        }
        if (assetType == typeof(AnimationClip))
        {
            return ab.LoadAsset<AnimationClip>(assetName);
        }
        return ab.LoadAsset<UnityEngine.Object>(assetName);
    }

    /// <summary>
    /// The asset type an extension names. A prefab asks for any object, so a path that is really
    /// a text file (an AVG script asked for with the default extension) still loads.
    /// </summary>
    private static Type AssetType(string type)
    {
        switch (type)
        {
            case ".png":
            case ".jpg":
            case ".tga":
                return typeof(Texture2D);
            case ".txt":
            case ".csv":
            case ".bytes":
            case ".json":
            case ".xml":
                return typeof(TextAsset);
            case ".anim":
                return typeof(AnimationClip);
            default:
                return typeof(UnityEngine.Object);
        }
    }
}
