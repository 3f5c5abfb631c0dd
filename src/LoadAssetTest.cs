/*
 * Loads asset bundles from StreamingAssets: Start opens a scene bundle, loads the "Factory" level
 * and logs how many assets the bundle holds. LoadData downloads a bundle and reads configuration
 * data from its main asset, and LoadRes loads every GameObject from a resources bundle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class LoadAssetTest : MonoBehaviour
{
    void Start()
    {

        AssetBundle bundle = AssetBundle.CreateFromFile(Application.streamingAssetsPath + "/Android/scene_factory.ab");
        Application.LoadLevel("Factory");
        Object[] objs = bundle.LoadAllAssets(typeof(Object));
        Debug.Log("共含有" + objs.Length + "个物体");
        for (int i = 0; i < objs.Length; i++)
        {
        }
    }
    IEnumerator LoadData(string url)
    {
        WWW www = new WWW(url);
        // Yielding the WWW resumes the coroutine once the download has finished.
        yield return www;
        AssetBundle bundle = www.assetBundle;
        AssetBundleDataObject newResData = (bundle.mainAsset as AssetBundleDataObject);
        // Unload(false) releases the bundle but keeps the already loaded data object usable for
        // the log below.
        bundle.Unload(false);
        Debug.Log("获取配置数据" + newResData.BaseAssetBundles.Count);
    }
    public static IEnumerator LoadRes()
    {

        string assetMainPath = Application.streamingAssetsPath + "/asset_resources";
        AssetBundle manifestBundle = AssetBundle.CreateFromFile(assetMainPath);

        Debug.Log(assetMainPath);
        GameObject[] cubes;
        cubes = manifestBundle.LoadAllAssets<GameObject>();
        Debug.Log(cubes.Length);

        yield return 0;
    }
}
