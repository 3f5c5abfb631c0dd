using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;
using AssetBundles;

/// <summary>
/// The start's resource check and the scene loads. StartBegin fetches the server list, then takes
/// the hot-update path: the kept (or shipped) resource index names the resource server, whose
/// newest index is fetched, and the bundles not yet held are fetched, reporting progress in
/// DownLoadProcess; the handler runs when all of it is done. The index is JSON of
/// AssetBundleDataObject, named ResConfigData.txt.
/// </summary>
public class ResCenter : MonoBehaviour
{
    /// <summary>
    /// Where the resources a build uses are kept.
    /// </summary>
    public static class ResVersionControlPath
    {
        /// <summary>
        /// Downloaded into persistent data and kept up to date from the resource server.
        /// </summary>
        public const HotUpdateController.UsePath External = HotUpdateController.UsePath.UsePersistentDataPath;
    }

    /// <summary>
    /// How the resources of a build get updated.
    /// </summary>
    public static class UPDATE_WAY
    {
        /// <summary>
        /// Not updated: the resources come with the build itself.
        /// </summary>
        public const HotUpdateController.UsePath LOCAL_ASSEMBLY = HotUpdateController.UsePath.UseResourcesPath;
    }

    private const string CONFIG_FILE = "ResConfigData.txt";
    private const string PREFS_JP_VOICE = "ContineJPVoice";
    private const string PREFS_CN_VOICE = "ContineCNVoice";

    /// <summary>
    /// Switched on when the server allows the full (not toned-down) resources.
    /// </summary>
    public static bool NORMAL = false;

    /// <summary>
    /// The HotUpdate scene's showDialog; the resource check shows no dialog.
    /// </summary>
    public static bool ShowDebugDialog = false;

    /// <summary>
    /// Progress of the current resource check, 0 to 1.
    /// </summary>
    public static float DownLoadProcess = 0f;

    private static ResCenter _instance;
    public static ResCenter instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("ResCenter");
                _instance = go.AddComponent<ResCenter>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    public HotUpdateController.UsePath currentUsePath = HotUpdateController.UsePath.UseResourcesPath;

    /// <summary>
    /// The resource index in use, read by the start's resource check.
    /// </summary>
    public AssetBundleDataObject newResData;

    private Action startHandler;

    /// <summary>
    /// A Japanese voice download was started and has not finished; the next start goes on with it.
    /// </summary>
    public bool ContineJPVoice
    {
        get { return PlayerPrefs.GetInt(PREFS_JP_VOICE, 0) == 1; }
        set { PlayerPrefs.SetInt(PREFS_JP_VOICE, value ? 1 : 0); }
    }

    /// <summary>
    /// A Chinese voice download was started and has not finished.
    /// </summary>
    public bool ContineCNVoice
    {
        get { return PlayerPrefs.GetInt(PREFS_CN_VOICE, 0) == 1; }
        set { PlayerPrefs.SetInt(PREFS_CN_VOICE, value ? 1 : 0); }
    }

    private string PersistentConfigPath
    {
        get { return Application.persistentDataPath + "/" + CONFIG_FILE; }
    }

    private string StreamingConfigUrl
    {
        get { return "file://" + Application.streamingAssetsPath + "/" + CONFIG_FILE; }
    }

    #region Start

    public void StartBegin(Action handler)
    {
        startHandler = handler;
        DownLoadProcess = 0f;
        NDebug.Log(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.开始检查更新_50));
        ServerInfo.Instance.RequestServerList((List<Server> list) =>
        {
            ConnectionController.listServer = list;
            StartCoroutine(CheckResource());
        });
    }

    IEnumerator CheckResource()
    {
        NDebug.Log(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.开始加载配置_51));
        yield return StartCoroutine(UpdateExternalResData());
        FinishStart();
    }

    void FinishStart()
    {
        DownLoadProcess = 1f;
        NDebug.Log(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.更新完成当前版本号是_52) + newResData.clientVison);
        if (startHandler != null)
        {
            startHandler();
        }
    }

    /// <summary>
    /// The index kept from the last start, without asking any server.
    /// </summary>
    public void LoadOldData(Action handler)
    {
        SetResData(ReadPersistentResData());
        if (handler != null)
        {
            handler();
        }
    }

    /// <summary>
    /// The index shipped in StreamingAssets.
    /// </summary>
    public void LoadSteamResData(Action handler)
    {
        StartCoroutine(LoadStreamingThen(handler));
    }

    IEnumerator LoadStreamingThen(Action handler)
    {
        yield return StartCoroutine(LoadStreamingResData());
        if (handler != null)
        {
            handler();
        }
    }

    IEnumerator LoadStreamingResData()
    {
        WWW www = new WWW(StreamingConfigUrl);
        yield return www;
        SetResData(www.text);
        www.Dispose();
    }

    /// <summary>
    /// Hot-update path: the kept index (or the shipped one on a first start) names the resource
    /// server; the newest index is fetched from it and kept, and the bundles of the build (and a
    /// voice download left unfinished) are fetched.
    /// </summary>
    IEnumerator UpdateExternalResData()
    {
        SetResData(ReadPersistentResData());
        if (newResData == null)
        {
            yield return StartCoroutine(LoadStreamingResData());
        }
        WWW www = new WWW(newResData.resUrl.TrimEnd('/') + "/" + CONFIG_FILE);
        yield return www;
        File.WriteAllText(PersistentConfigPath, www.text);
        SetResData(www.text);
        www.Dispose();

        List<AssetBundleData> bundles = new List<AssetBundleData>(newResData.BaseAssetBundles);
        if (ContineJPVoice)
        {
            bundles.AddRange(newResData.JPVoiceAssetBundles);
        }
        yield return StartCoroutine(DownloadBundles(bundles));
        ContineJPVoice = ContineJPVoice && VoiceMissing(newResData.JPVoiceAssetBundles);
    }

    #endregion

    #region Index

    string ReadPersistentResData()
    {
        if (!File.Exists(PersistentConfigPath))
        {
            return null;
        }
        return File.ReadAllText(PersistentConfigPath);
    }

    /// <summary>
    /// Takes an index text as the one in use (none when it is missing) and rebuilds ResManager's
    /// tables from it.
    /// </summary>
    void SetResData(string json)
    {
        newResData = string.IsNullOrEmpty(json) ? null : JsonMapper.ToObject<AssetBundleDataObject>(json);
        ResManager.ReadResData(newResData);
    }

    #endregion

    #region Bundles

    /// <summary>
    /// Loads the bundles (from cache, else from the resource server) and waits for all of them,
    /// updating DownLoadProcess.
    /// </summary>
    IEnumerator DownloadBundles(List<AssetBundleData> bundles)
    {
        AssetBundleManager.SetSourceAssetBundleURL(ResManager.resUrl);
        string[] names = new string[bundles.Count];
        for (int i = 0; i < bundles.Count; i++)
        {
            names[i] = bundles[i].assetBundleName;
            AssetBundleManager.LoadAssetBundle(names[i]);
        }
        AssetBundleManager.bundle2DownloadOnGameStart = names;
        while (!AssetBundleManager.isAllAssetBundleDownloaded())
        {
            DownLoadProcess = AssetBundleManager.GetProgress();
            yield return null;
        }
        DownLoadProcess = 1f;
    }

    bool VoiceMissing(List<AssetBundleData> voiceBundles)
    {
        return voiceBundles.Exists(ab => !AssetBundleManager.CheckBundleDownloaded(ab.assetBundleName));
    }

    /// <summary>
    /// Fetches one bundle a resource lives in; the handler runs when it is loaded.
    /// </summary>
    public void DownloadBundle(string assetBundleName, Action handler)
    {
        AssetBundleManager.SetSourceAssetBundleURL(ResManager.resUrl);
        AssetBundleManager.LoadAssetBundle(assetBundleName);
        StartCoroutine(WaitBundle(assetBundleName, handler));
    }

    IEnumerator WaitBundle(string assetBundleName, Action handler)
    {
        while (AssetBundleManager.m_DownloadingBundles.Contains(assetBundleName))
        {
            yield return null;
        }
        if (handler != null && AssetBundleManager.CheckBundleDownloaded(assetBundleName))
        {
            handler();
        }
    }

    /// <summary>
    /// Settings: fetches the Japanese voice bundles. The flag stays on until all of them are in, so
    /// an interrupted download goes on at the next start.
    /// </summary>
    public void DownLoadJPVoice()
    {
        ContineJPVoice = true;
        StartCoroutine(DownloadJPVoiceBundles(newResData.JPVoiceAssetBundles));
    }

    IEnumerator DownloadJPVoiceBundles(List<AssetBundleData> voiceBundles)
    {
        yield return StartCoroutine(DownloadBundles(voiceBundles));
        ContineJPVoice = VoiceMissing(voiceBundles);
    }

    /// <summary>
    /// Asks whether to delete every downloaded resource; on yes, deletes them and runs the
    /// resource check again from scratch.
    /// </summary>
    public void ShowDeleteWindows()
    {
        CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.是否删除本地所有资源文_58), new UnityAction(DeleteResAndRestart));
    }

    void DeleteResAndRestart()
    {
        ResManager.DataClear();
        if (Directory.Exists(AssetBundleManager.CachePath))
        {
            Directory.Delete(AssetBundleManager.CachePath, true);
        }
        if (File.Exists(PersistentConfigPath))
        {
            File.Delete(PersistentConfigPath);
        }
        newResData = null;
        if (HotUpdateController.instance != null)
        {
            HotUpdateController.instance.ShowTips();
        }
        StartBegin(startHandler);
    }

    #endregion

    #region Scenes

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Loads a scene in the background; additive keeps the current scene's objects.
    /// </summary>
    public AsyncOperation LoadSceneAsync(string sceneName, bool additive)
    {
        return SceneManager.LoadSceneAsync(sceneName, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
    }

    /// <summary>
    /// Shows a loose picture of the build ("Pics/" + name) on an image.
    /// </summary>
    public void SetImageTexture(Image image, string textureName)
    {
        Texture2D texture = ResManager.GetObjectByPath<Texture2D>("Pics/" + textureName, ".png");
        image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    #endregion
}
