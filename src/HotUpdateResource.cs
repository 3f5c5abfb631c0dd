/*
 * Keeps downloaded asset bundles current and serves assets from them. RequestNeedDownload fetches
 * a JSON list from each list URL and compares each entry's stamp with the write time of the local
 * .bdl file. It fills listDownloadUrl and downloadSizeKB from that comparison. DownloadAndPrepare
 * then downloads and unzips each listed archive into persistent data, and ReloadAllBundle loads
 * every .bdl found there into dictAssetBundlePool, where the getters look up lower-cased keys.
 * Progress is shared through the three fLoadProgress fields, and RequestNeedDownload must finish
 * before DownloadAndPrepare, or nothing is downloaded.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using Ionic.Zip;
using System.Threading;
using System.Collections.Generic;
using System;
using LitJson;
using System.Text;

public class HotUpdateResource : MonoBehaviour
{
    public const int CURRENT_VER = 2;
    private const string DOWNLOAD_LIST_FILE_NAME = "dl.txt";
    private const int GUN_COUNT = 57;
    public Shader shaderMobileDiffuseAlpha;
    private static HotUpdateResource inst = null;
    /// <summary>
    /// Count of finished steps: each download and each extraction adds one, and GetProgress adds
    /// the current step's fraction before dividing by fLoadProgressTotal.
    /// </summary>
    private float fLoadProgressBase = 0;
    private float fLoadProgressCurrent = 0;
    /// <summary>
    /// Starts at 3. StartDownloadCoroutine sets it to two steps per archive plus one for loading
    /// bundles, and DownloadAssetBundles sets it to 1 when there is nothing to download.
    /// </summary>
    private float fLoadProgressTotal = 3;
    /// <summary>
    /// Maps keys (the path under persistent data, with forward slashes and without .bdl) to loaded
    /// bundles. It stays null until CollectBundlesCoroutine first runs, and until then GetBundle
    /// returns null.
    /// </summary>
    private Dictionary<string, AssetBundle> dictAssetBundlePool;
    private int resourceVersion;
    private int voiceVersion;
    /// <summary>
    /// Full .dat URLs still to fetch. RequestDownloadList rebuilds it, and DownloadAndPrepare sets
    /// it to null after downloading, so a later DownloadAndPrepare call skips the download.
    /// </summary>
    public List<string> listDownloadUrl;
    /// <summary>
    /// Sum of listed file sizes divided by 1024, so an entry of 2048 bytes adds 2.
    /// </summary>
    private float downloadSizeKB;
    private int serverResouceVersion;
    private int serverVoiceVersion;
    private static string RESOURCE_LIST_URL
    {
        get
        {
            return "http://203.0.113.10:88/gfdata/";
        }
    }
    private static string VOICE_JP_LIST_URL
    {
        get
        {
            return "http://203.0.113.10:88/gfdata/voice_jp/";
        }
    }
    /// <summary>
    /// GetBGMClip indexes this array with the AudioBGM value cast to int, so its order has to
    /// follow the enum's numeric values.
    /// </summary>
    private static readonly string[] arrBGMFileNames = new string[]
    {
        "home_formation_factory",
        "battle_select",
        "bluestar_1_0(win)",
        "bluestar_2_0(lose)",
        "0-1",
        "0-2",
        "0-3",
        "0-4",
        "BGM_Boss",
        "BGM_Battle",
        "BGM_Sad",
        "BGM_Victory",
        "BGM_Room",
        "UI_top",
        "GUN_Allyturn1_loop",
        "GUN_Allyturn2_loop",
        "GUN_bossbattledemo",
        "GUN_Enemyturn1_loop",
    };


    static string GetStreamingPath()
    {
        if (Application.platform == RuntimePlatform.Android)
            return "jar:file://" + Application.dataPath + "!/assets";
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return Application.dataPath + "/Raw";
        return "file://" + Application.streamingAssetsPath;
    }

    public static HotUpdateResource GetInstance()
    {
        return inst;
    }

    #region 更新
    public float GetProgress()
    {
        // Example: with 3 archives the total is 7. After the first archive is downloaded and
        // extracted the base is 2, so halfway through the second download this returns 2.5/7.
        return (fLoadProgressBase + fLoadProgressCurrent) / fLoadProgressTotal;
    }

    void Awake()
    {
        // Static instance returned by GetInstance; the most recent Awake sets it.
        inst = this;
        // Keeps the bundle pool and the progress state alive across scene loads.
        DontDestroyOnLoad(this);
        resourceVersion = PlayerPrefs.GetInt("RESOURCE_VERSION", 0);
        voiceVersion = PlayerPrefs.GetInt("VOICE_VERSION", 0);
    }

    void Update()
    {
    }

    public void DownloadAndPrepare(Action callback)
    {
        fLoadProgressBase = 0;
        fLoadProgressCurrent = 0;
        this.DownloadAssetBundles(() =>
        {
            // Clearing the list makes NeedDownload report false once the download has run.
            listDownloadUrl = null;
            this.ReloadAllBundle(callback);
        });
    }

    #region 下载
    public void DownloadAssetBundles(Action callback)
    {
        if (NeedDownload())
        {
            StartCoroutine(StartDownloadCoroutine(callback));
        }
        else
        {
            // With nothing to download only bundle loading remains, so fLoadProgressCurrent alone
            // carries GetProgress from 0 to 1.
            fLoadProgressTotal = 1;
            if (callback != null)
                callback();
        }
    }

    public void RequestNeedDownload(Action<bool, float> handler)
    {
        StartCoroutine(RequestDownloadList(handler));
    }

    /// <summary>
    /// The resource list is always checked, and the JP voice list only when the voice language is
    /// JP. Each list request retries until it succeeds or the player quits, so the handler runs
    /// once with whether anything is due and its size in KB.
    /// </summary>
    IEnumerator RequestDownloadList(Action<bool, float> needDlHandler)
    {
        listDownloadUrl = new List<string>();
        this.downloadSizeKB = 0;
        yield return StartCoroutine(PreRequestDownloadListClassified(RESOURCE_LIST_URL));
        if (ConfigData.voiceLanguage == VoiceLanguageType.JP)
        {
            yield return StartCoroutine(PreRequestDownloadListClassified(VOICE_JP_LIST_URL));
        }
        else if (ConfigData.voiceLanguage == VoiceLanguageType.CN)
        {

        }

        needDlHandler(listDownloadUrl.Count > 0, this.downloadSizeKB);
    }

    /// <summary>
    /// Reruns the request while it fails. On error the callback shows a retry box: retrying clears
    /// isComplete so the loop repeats, and quitting ends the app. isWaiting keeps the loop from
    /// deciding before the player answers.
    /// </summary>
    IEnumerator PreRequestDownloadListClassified(string url)
    {
        bool isComplete = true;
        do
        {
            isComplete = true;
            bool isWaiting = false;
            yield return StartCoroutine(RequestDownloadListClassified(url, () =>
            {
                isWaiting = true;
                CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.网络连接失败是否重试_53), () =>
                {
                    isComplete = false;
                    isWaiting = false;
                }, () =>
                {
                    Application.Quit();
                }, false);
            }));

            while (isWaiting)
            {
                yield return null;
            }

        } while (!isComplete);
    }

    IEnumerator RequestDownloadListClassified(string url, Action errorHandler)
    {
        WWW www = new WWW(url + DOWNLOAD_LIST_FILE_NAME);
        yield return www;

        if (!string.IsNullOrEmpty(www.error))
        {
            if (errorHandler != null)
                errorHandler();
            yield break;
        }

        // The body is read as a BinaryReader string, a length prefix followed by UTF-8 text. That
        // text is a JSON array of objects with path, stamp and size.
        MemoryStream ms = new MemoryStream(www.bytes);
        BinaryReader br = new BinaryReader(ms);
        string strDecoded = br.ReadString();
        JsonData jsonData = JsonMapper.ToObject(strDecoded);
        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData jsonDataFile = jsonData[i];
            string path = (string)jsonDataFile["path"];
            int timeStamp = (int)jsonDataFile["stamp"];
            int sizeFile = (int)jsonDataFile["size"];

            try
            {
                // Stamp is seconds since 1970 UTC. An archive is queued when the server stamp is
                // newer than the local .bdl write time, and also when reading that time throws,
                // for example because the file is missing.
                FileInfo info = new FileInfo(Application.persistentDataPath + path + ".bdl");
                int timeStampFile = Convert.ToInt32((info.LastWriteTimeUtc - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
                if (timeStamp > timeStampFile)
                {
                    // Local files end in .bdl but the server archive ends in .dat. The leading
                    // slash of path is trimmed because url already ends with one.
                    listDownloadUrl.Add(url + path.TrimStart('/') + ".dat");
                    downloadSizeKB += sizeFile / 1024.0f;
                }
            }
            catch
            {
                listDownloadUrl.Add(url + path.TrimStart('/') + ".dat");
                downloadSizeKB += sizeFile / 1024.0f;
            }
        }
    }

    public bool NeedDownload()
    {
        return listDownloadUrl != null && listDownloadUrl.Count > 0;
    }

    IEnumerator StartDownloadCoroutine(Action callback)
    {
        if (listDownloadUrl != null)
        {
            // Two progress steps per archive (download and extraction) plus one for loading
            // bundles; for example, 3 archives give 7.
            fLoadProgressTotal = listDownloadUrl.Count * 2 + 1;
            foreach (string url in listDownloadUrl)
            {
                // Archives are fetched one at a time, and each one retries until it succeeds or
                // the app quits.
                yield return StartCoroutine(DownloadOneAsset(url));
            }
        }

        if (callback != null)
            callback();

        System.GC.Collect();
    }

    IEnumerator DownloadOneAsset(string url)
    {
        bool isComplete = true;
        do
        {
            isComplete = true;
            bool isWaiting = false;
            yield return StartCoroutine(DownloadDecompressZip(url, Application.persistentDataPath, () =>
            {
                isWaiting = true;
                CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.网络连接失败是否重试_53), () =>
                {
                    isComplete = false;
                    isWaiting = false;
                }, () =>
                {
                    Application.Quit();
                }, false);
            }));

            while (isWaiting)
            {
                yield return null;
            }

        } while (!isComplete);
    }

    IEnumerator DownloadDecompressZip(string url, string output, Action errorAction = null)
    {
        string strUrl = url;
        // Spaces in the path are escaped so the request URL stays valid.
        strUrl = url.Replace(" ", "%20");

        fLoadProgressCurrent = 0;
        float timeProgressMove = Time.time;
        WWW wwwZip = new WWW(strUrl);
        // Polls once per frame. The 30-second timer restarts whenever progress changes, so only a
        // stalled download times out, not a slow one.
        while (true)
        {
            if (wwwZip.progress != fLoadProgressCurrent)
            {
                fLoadProgressCurrent = wwwZip.progress;
                timeProgressMove = Time.time;
            }
            else if (Time.time - timeProgressMove >= 30f)
            {
                MonoBehaviour.print("下载超时");
                wwwZip.Dispose();
                if (errorAction != null)
                    errorAction();
                yield break;
            }

            if (wwwZip.isDone)
                break;

            yield return null;
        }

        if (!string.IsNullOrEmpty(wwwZip.error))
        {
            MonoBehaviour.print("下载错误：" + wwwZip.error);
            if (errorAction != null)
                errorAction();
            yield break;
        }

        // A finished download counts as one whole step before extraction begins.
        fLoadProgressBase += 1;
        fLoadProgressCurrent = 0;

        MemoryStream streamZip = new MemoryStream(wwwZip.bytes);
        string strPersistentPath = Application.persistentDataPath;

        // Extraction runs on a worker thread so frames keep running. The coroutine waits for the
        // thread to end before disposing the stream the thread reads.
        Thread threadExtract = new Thread(() =>
        {
            DecompressZip(streamZip, output);
        });

        threadExtract.Start();
        while (threadExtract.IsAlive)
        {
            yield return null;
        }

        wwwZip.Dispose();
        streamZip.Dispose();
        yield return null;
    }

    /// <summary>
    /// Writes each archive entry under outputPath, skipping .meta and .manifest entries and any
    /// entry whose resolved path falls outside outputPath, such as one using '..'. Parent folders
    /// are created one level at a time from the entry name; for example, 'a/b/c.bdl' creates
    /// outputPath/a/ and then outputPath/a/b/. It adds the archive's second progress step.
    /// </summary>
    void DecompressZip(Stream input, string outputPath)
    {
        if (!outputPath.EndsWith("/"))
        {
            outputPath += '/';
        }

        ZipFile zfFileToZip = ZipFile.Read(input);
        string fullOutputPath = Path.GetFullPath(outputPath);
        // The trailing separator keeps the prefix test from accepting a sibling folder with the
        // same start, for example base '/data' and target '/data2/x'.
        if (!fullOutputPath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !fullOutputPath.EndsWith("/"))
        {
            fullOutputPath += Path.DirectorySeparatorChar;
        }

        foreach (ZipEntry e in zfFileToZip)
        {
            if (e.FileName.EndsWith(".meta") || e.FileName.EndsWith(".manifest"))
                continue;

            if (!IsInsideFolder(fullOutputPath, outputPath + e.FileName))
                continue;

            if (e.IsDirectory)
            {
                if (!Directory.Exists(outputPath + e.FileName))
                {
                    Directory.CreateDirectory(outputPath + e.FileName);
                }
                continue;
            }

            string[] paths = e.FileName.Split('/');
            for (int i = 0; i < paths.Length - 1; i++)
            {
                string path = outputPath;
                for (int j = 0; j <= i; j++)
                {
                    path += paths[j] + '/';
                }

                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
            }

            FileStream fileStreamZip = new FileStream(outputPath + e.FileName, FileMode.Create, FileAccess.Write);
            e.Extract(fileStreamZip);
            fileStreamZip.Flush();
            fileStreamZip.Close();
        }
        fLoadProgressBase += 1;
        fLoadProgressCurrent = 0;

        zfFileToZip.Dispose();
    }

    /// <summary>
    /// Resolves '.' and '..' in the target, then checks for an ordinal prefix match against the
    /// already-resolved base.
    /// </summary>
    private static bool IsInsideFolder(string fullBasePath, string targetPath)
    {
        string fullTarget = Path.GetFullPath(targetPath);
        return fullTarget.StartsWith(fullBasePath, StringComparison.Ordinal);
    }

    #endregion
    #endregion

    #region AssetBundle
    /// <summary>
    /// Unload(false) frees the bundles but keeps assets already loaded from them. The pool is then
    /// rebuilt from disk.
    /// </summary>
    public void ReloadAllBundle(Action callback)
    {
        if (dictAssetBundlePool != null)
        {
            foreach (KeyValuePair<string, AssetBundle> data in dictAssetBundlePool)
            {
                data.Value.Unload(false);
            }
        }

        StartCoroutine(CollectBundlesCoroutine(callback));
    }

    /// <summary>
    /// Starts one loader per bundle without waiting on it, yielding a frame after every fifth
    /// start, while fLoadProgressCurrent climbs to 1. With zero bundles the loop is skipped and the
    /// callback still runs.
    /// </summary>
    IEnumerator CollectBundlesCoroutine(Action callback)
    {
        dictAssetBundlePool = new Dictionary<string, AssetBundle>();
        List<string> listBundlePath = new List<string>();
        SearchBundleAtPath(Application.persistentDataPath, listBundlePath);

        for (int i = 0; i < listBundlePath.Count; i++)
        {
            // A coroutine runs synchronously up to its first yield, so the bundle is already in
            // the pool when StartCoroutine returns.
            StartCoroutine(LoadOneBundle(listBundlePath[i]));
            if (i % 5 == 4)
            {
                yield return null;
            }
            fLoadProgressCurrent = (i + 1f) / (float)listBundlePath.Count;
        }

        listBundlePath.Clear();


        MonoBehaviour.print("bundle ready");
        yield return null;

        if (callback != null)
            callback();

        System.GC.Collect();
    }


    IEnumerator LoadOneBundle(string path)
    {
        if (File.Exists(path) && !path.EndsWith(".meta"))
        {
            // Example: <persistent>/resources/audio/bgm.bdl becomes /resources/audio/bgm.
            // GetBundle lower-cases its lookup key but this key keeps the file's case, so only
            // lower-case paths can be found.
            string strDictId = path.Replace(Application.persistentDataPath, string.Empty).Replace("\\", "/").Replace(".bdl", string.Empty);
            dictAssetBundlePool.Add(strDictId, AssetBundle.CreateFromFile(path));
        }

        yield return null;
    }

    /// <summary>
    /// Recurses into subfolders first, then adds this folder's .bdl files with backslashes turned
    /// into forward slashes.
    /// </summary>
    static void SearchBundleAtPath(string path, List<string> listTarget)
    {
        if (!Directory.Exists(path))
            return;

        string[] directories = Directory.GetDirectories(path);
        foreach (string item in directories)
        {
            SearchBundleAtPath(item, listTarget);
        }

        string[] files = Directory.GetFiles(path, "*.bdl");
        foreach (string file in files)
        {
            string fullName = file.Replace("\\", "/");
            listTarget.Add(fullName);
        }
    }

    /* 获取大图Bundle */
    public GameObject GetPicBigObject(string code)
    {
        // Loads the prefab named '<code>_big' (lower-cased) from the bundle at
        // /resources/pics/guns/<code>.
        AssetBundle bundle = GetPicBigBundle(code);
        if (bundle != null)
            return bundle.LoadAsset<GameObject>(code.ToLower() + "_big");
        return null;
    }

    /* 获取小图Bundle */
    public GameObject GetPicSmallObject(string code)
    {
        // Loads the prefab named '<code>_small' (lower-cased) from the bundle at
        // /resources/pics/guns/<code>.
        AssetBundle bundle = GetPicSmallBundle(code);
        if (bundle != null)
            return bundle.LoadAsset<GameObject>(code.ToLower() + "_small");

        return null;
    }

    public GameObject GetDeploymentBackgroundObject(string code)
    {
        AssetBundle bundle = GetDeploymentBackgroundBundle(code);
        if (bundle != null)
            return bundle.LoadAsset<GameObject>(code.ToLower());

        return null;
    }

    public GameObject InstantiateBattleBackgroundObject(string code)
    {
        AssetBundle bundle = GetBattleBackgroundBundle(code);
        if (bundle != null)
        {
            // Instantiates a copy, then gives each direct child's MeshRenderer the
            // shaderMobileDiffuseAlpha shader, skipping children whose names contain 'Cube'.
            // Reading renderer.material gives each renderer its own material instance.
            GameObject obj = UnityEngine.Object.Instantiate(bundle.LoadAsset<GameObject>(code.ToLower()));
            foreach(Transform child in obj.transform)
            {
                if(child.name.Contains("Cube"))
                {
                    continue;
                }

                MeshRenderer renderer = child.GetComponent<MeshRenderer>();
                if(renderer)
                {
                    renderer.material.shader = shaderMobileDiffuseAlpha;
                }
            }

            return obj;
        }

        return null;
    }
    #endregion

    #region 获取Bundle
    /// <summary>
    /// 获取大图bundle
    /// </summary>
    public AssetBundle GetPicBigBundle(string code)
    {
        return GetBundle("/resources/pics/guns/" + code);
    }

    /// <summary>
    /// 获取小图bundle
    /// </summary>
    public AssetBundle GetPicSmallBundle(string code)
    {
        return GetBundle("/resources/pics/guns/" + code);
    }
    #endregion

    #region 声音相关
    public AssetBundle GetDeploymentBackgroundBundle(string code)
    {
        return GetBundle("/resources/deploymentbackgrounds/" + code);
    }

    public AssetBundle GetBattleBackgroundBundle(string code)
    {
        return GetBundle("/resources/battlebackground/" + code);
    }

    /// <summary>
    /// 获取角色语音
    /// </summary>
    public AudioClip GetVoiceClip(string code, VoiceType voiceType)
    {
        // The asset name is the code, the voice type name and the voice language name joined and
        // lower-cased; for example, 'M4', 'Attack' and 'JP' give 'm4attackjp'.
        StringBuilder sb = new StringBuilder();
        AssetBundle bundle = GetVoiceBundle(code);
        if (bundle != null)
        {
            sb.Append(code);
            sb.Append(voiceType.ToString());
            sb.Append(ConfigData.voiceLanguage.ToString());
            return bundle.LoadAsset<AudioClip>(sb.ToString().ToLower());
        }

        return null;
    }

    public AudioClip GetBGMClip(AudioBGM bgm)
    {
        AssetBundle bundle = GetBGMBundle();

        if (bundle != null)
        {
            // Returns null when the BGM bundle is not loaded.
            string strFileName = arrBGMFileNames[(int)bgm];
            return bundle.LoadAsset<AudioClip>(strFileName);
        }

        return null;
    }

    public AssetBundle GetVoiceBundle(string code)
    {
        return GetBundle("/audio/voice/" + code);
    }

    public AssetBundle GetBGMBundle()
    {
        return GetBundle("/resources/audio/bgm");
    }



    #endregion

    AssetBundle GetBundle(string key)
    {
        // Keys are lower-cased and spaces become underscores; for example,
        // '/resources/pics/guns/M4 A1' becomes '/resources/pics/guns/m4_a1'. Returns null when
        // bundles are not yet loaded or the key is absent.
        key = key.ToLower().Replace(' ', '_');
        if (dictAssetBundlePool == null || !dictAssetBundlePool.ContainsKey(key))
        {
            return null;
        }
        else
        {
            return dictAssetBundlePool[key];
        }
    }
}
